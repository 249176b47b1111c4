/*
 * Kinds of side-experience data: 57 members numbered 0 to 56 by order; several, such as
 * CASCADE_MACHINE and TRIGGER, have no SIDE_WIN_TYPE counterpart.
 */
namespace MelriRia
{
    public enum SideExperienceDataType
    {
        PUZZLE_EXPERIENCE,
        WILD_DRAGON_EXPERIENCE,
        SYMBOL_SIDE_BAR_EXPERIENCE,
        COIN_RAIN,
        EXPANDED_WILD_EXPERIENCE,
        /// <summary>
        /// CASCADE_MACHINE and BURSTING_MACHINE take 5 and 6, pushing later members past their
        /// SIDE_WIN_TYPE namesakes: WILD_MULTIPLIER_EXPERIENCE is 7, while MULTIPLIER_WILDS_WIN is
        /// 5.
        /// </summary>
        CASCADE_MACHINE,
        BURSTING_MACHINE,
        WILD_MULTIPLIER_EXPERIENCE,
        SCATTER_CHANGE_REEL_EXPERIENCE,
        MATCH_ANY_EXPERIENCE,
        GENIE_SIDE_EXPERIENCE,
        ALL_WAYS_WILD_EXPERIENCE,
        STICKY_SYMBOLS_EXPERIENCE,
        SYMBOL_SWAPPING_EXPERIENCE,
        RESPIN_EXPERIENCE,
        SYMBOL_ODDS_SCATTER_CHANGE,
        CHALLENGE_EXPERIENCE,
        WILD_PATH_EXPERIENCE,
        JACKPOT_ELIGIBILITY,
        FREE_SPIN_NUMBER_GENERATOR,
        ON_REELS_WILD,
        ADDITIONAL_FREESPINS_FROM_SYMBOL,
        JUMPING_WILDS_EXPERIENCE,
        SYMBOLS_TO_WILD_EXPERIENCE,
        CONSECUTIVE_WINS,
        /// <summary>
        /// ENFORCED_ODDS_DATA, value 25, is a separate member from ENFORCE_REEL_STATE, value 51.
        /// </summary>
        ENFORCED_ODDS_DATA,
        SELECT_CONST_REEL,
        CHALLENGE_MANAGER,
        SYMBOLS_REWARD_FREE_SPINS,
        TALL_SYMBOL_LOCK,
        DRAGON_CHILI,
        TORNADO_MIDDLE_SYMBOL_DATA,
        TORNADO_EXPERIENCE_DATA,
        TORNADO_STICKY_DATA,
        CLUEDO,
        GOLDEN_REELS_DATA,
        REWARD_FROM_SYMBOL,
        ODDS_TABLE_CHANGE_DATA,
        SECOND_STRIKE_DATA,
        WILD_LINE_WIN_MULTIPLIER,
        SYMBOL_POPULATION_ODDS_DATA,
        REWARD_ON_TRIGGER,
        RESPINS_LEFT,
        LUCKY_CALL_DATA,
        THUNDERCAT_DATA,
        TESLA_DATA,
        BUNNY_HOP_DATA,
        TIMED_CHALLENGE_DATA,
        FRENZY_PROGRESSIVE_VALUES_DATA,
        NIGHT_OF_THE_WOLF,
        HOT_ROAD_DATA,
        ENFORCE_REEL_STATE,
        WILD_TUNES_EXPERIENCE,
        TRIGGER,
        DANCINGWILD_DATA,
        SCATTER_TO_STICKY_WILD,
        /// <summary>
        /// Last member, value 56; it has no trailing comma, so appending an entry needs one added
        /// here.
        /// </summary>
        RACCOONHOOD_DATA
    }
}
