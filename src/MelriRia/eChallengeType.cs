/*
 * Eleven challenge kinds valued 0 to 10 by order; default(eChallengeType) is BIG_WIN_CHALLENGE
 * because it is zero.
 */
namespace MelriRia
{
    public enum eChallengeType
    {
        BIG_WIN_CHALLENGE,
        MEGA_WIN_CHALLENGE,
        ULTRA_WIN_CHALLENGE,
        BONUS_SCORE_CHALLENGE,
        GENIE_CHALLENGE,
        FLYING_SACK_CHALLENGE,
        FLYING_DIAMOND_CHALLENGE,
        SYMBOL_COLLECTION_CHALLENGE,
        WINNING_SPINS_CHALLENGE,
        WINNING_STREAKS_CHALLENGE,
        WIN_WITH_WILD_CHALLENGE,
    }
}
