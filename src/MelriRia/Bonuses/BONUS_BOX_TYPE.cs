/*
 * Enumerates three bonus box kinds, numbered 0 to 2 by declaration order.
 */
namespace MelriRia.Bonuses
{
    public enum BONUS_BOX_TYPE
    {
        REGULAR,
        QUICK,
        THEMED,
    }
}
