/*
 * Card pile kinds: pile, stock or foundation, valued 0 to 2.
 */
namespace MelriRia
{
    public enum eCardPileType
    {
        PILE,
        STOCK,
        FOUNDATION,
    }
}
