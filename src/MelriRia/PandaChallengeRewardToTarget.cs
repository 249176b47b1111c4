/*
 * Serializable pair of a target and the reward factor tied to it.
 */
namespace MelriRia
{
    [System.Serializable]
    public struct PandaChallengeRewardToTarget
    {
        public int target;
        public int rewardFactor;
    }
}
