/*
 * Bubble kinds with explicit values: sizes 1 to 3, BOMB and FREEZE_TIME negative, GEM 50.
 */
namespace MelriRia.Bonuses
{
    public enum BUBBLE_TYPE
    {
        BUBBLE_S = 1,
        BUBBLE_M = 2,
        BUBBLE_L = 3,
        BOMB = -2,
        FREEZE_TIME = -1,
        GEM = 50,
    }
}
