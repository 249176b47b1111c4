/*
 * Side-experience win kinds: 48 members numbered 0 to 47 by declaration order with no explicit
 * values, so inserting one renumbers every later member.
 */
namespace MelriRia
{
    /// <summary>
    /// Define All side bet win types as  INT enum pairs
    /// </summary>
    public enum SIDE_WIN_TYPE
    {
        PUZZLE_WIN,
        WILD_DRAGON_WIN,
        SYMBOL_SIDEBAR_WIN,
        COIN_RAIN_WIN,
        EXPANDED_WILDS_WIN,
        MULTIPLIER_WILDS_WIN,
        SCATTER_CHANGE_REEL_WIN,
        MATCH_ANY_WIN,
        GENIE_WIN,
        ALLWAYS_WILD_WIN,
        STICKY_SYMBOLS_WIN,
        SYMBOL_SWAPPING_WIN,
        RESPIN_WIN,
        SYMBOL_ODDS_SCATTER_CHANGE,
        CHALLENGE_WIN,
        WILD_PATH_WIN,
        FREE_SPIN_NUMBER_GENERATOR,
        ON_REELS_WILD,
        ADDITIONAL_FREE_SPINS_FROM_SYMBOL_WIN,
        JUMPING_WILDS_WIN,
        SYMBOLS_TO_WILD_WIN,
        CONSECUTIVE_WINS_WIN,
        SYMBOLS_REWARD_FREE_SPINS_WIN,
        FREE_SPINS_SUMMARY_WIN,
        /// <summary>
        /// Value 24 here but 26 in SideExperienceDataType; shared names don't share numbers, so an
        /// integer cast between the two enums lands on another member.
        /// </summary>
        SELECT_CONST_REEL,
        TALL_SYMBOL_LOCK_WIN,
        TORNADO_SLOTS_WIN,
        CLUEDU_WIN,
        DRAGON_CHILI_WIN,
        GOLDEN_REELS_WIN,
        REWARD_FROM_SYMBOL_WIN,
        SECOND_STRIKE_WIN,
        WILD_LINE_WIN_MULTIPLIER,
        REWARD_ON_TRIGGER_WIN,
        RESPIN_LEFT_WIN,
        LUCKY_CALL,
        THUNDERCAT_WIN,
        TESLA_WIN,
        BUNNY_HOP_WIN,
        TIMED_CHALLENGE_WIN,
        FRENZY_PROGRESSIVE_WIN,
        NIGHT_OF_WOLF_WIN,
        HOT_ROAD_WIN,
        WILD_TUNES_WIN,
        ENFORCE_REEL_STATE,
        DANCINGWILD_WIN,
        SCATTER_TO_STICKY_WILD,
        /// <summary>
        /// Last member, value 47; the trailing comma lets entries be appended below it.
        /// </summary>
        RACCOONHOOD_WIN,
    }
}
