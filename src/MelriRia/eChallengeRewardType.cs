/*
 * Bronze, silver and gold challenge tiers, valued 0 to 2.
 */
namespace MelriRia
{
    public enum eChallengeRewardType
    {
        BRONZE_CHALLENGE,
        SILVER_CHALLENGE,
        GOLD_CHALLENGE,
    }
}
