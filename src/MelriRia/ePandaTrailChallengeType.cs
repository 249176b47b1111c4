/*
 * Trail challenge kinds: accumulation 0, collect 1.
 */
namespace MelriRia
{
    public enum ePandaTrailChallengeType
    {
        ACCUMULATION,
        COLLECT,
    }
}
