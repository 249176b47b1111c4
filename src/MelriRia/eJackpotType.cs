/*
 * Jackpot kinds valued by order from 0; QUICK_HIT_JACKPOT_3 is pinned to -1, below REGULAR, though
 * declared last.
 */
namespace MelriRia
{
    public enum eJackpotType
    {
        REGULAR,
        BRONZE,
        SILVER,
        GOLD,
        PROGRESSSIVE_JACKPOT,
        QUICK_HIT_JACKPOT_4,
        QUICK_HIT_JACKPOT_5,
        QUICK_HIT_JACKPOT_6,
        QUICK_HIT_JACKPOT_7,
        QUICK_HIT_JACKPOT_8,
        QUICK_HIT_JACKPOT_9,
        QUICK_HIT_JACKPOT_3 = -1,
    }
}
