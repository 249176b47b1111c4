/*
 * Treasure outcomes SCORE, AGAIN and END, valued 0, 1 and 2 by order.
 */
namespace MelriRia.Bonuses
{
    public enum TreasureType
    {
        SCORE,
        AGAIN,
        END,
    }
}
