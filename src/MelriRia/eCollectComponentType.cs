/*
 * Collect component kinds: regular collect 0, coin store collect 1.
 */
namespace MelriRia
{
    public enum eCollectComponentType
    {
        REGULAR_COLLECT,
        COIN_STORE_COLLECT,
    }
}
