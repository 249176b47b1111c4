/*
 * Two quick bonanza bonus kinds: CUT_THE_ROPE is 0, MONEY_COUNT is 1.
 */
namespace MelriRia.Bonuses
{
    public enum QUICK_BONANZA_BONUS
    {
        CUT_THE_ROPE,
        MONEY_COUNT,
    }
}
