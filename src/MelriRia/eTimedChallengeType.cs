/*
 * Four timed challenge kinds, valued 0 to 3 by declaration order.
 */
namespace MelriRia
{
    public enum eTimedChallengeType
    {
        NUMBER_OF_SPINS,
        COLLECT_SYMBOL,
        FIVE_OF_A_KIND,
        BLACKOUT,
    }
}
