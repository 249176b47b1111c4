/*
 * Seven bunny hop cell kinds, with NONE as the zero default.
 */
namespace MelriRia
{
    public enum eBunnyHopCellType
    {
        NONE,
        GO,
        BOOST,
        SHUFFLE,
        COIN,
        MONEY_SACK,
        BUNNY,
    }
}
