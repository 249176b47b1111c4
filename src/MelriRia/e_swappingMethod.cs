/*
 * Swapping methods: NONE as 0, then uniform, non-uniform and singular.
 */
namespace MelriRia
{
    public enum e_swappingMethod
    {
        NONE,
        UNIFORM,
        NON_UNIFORM,
        SINGULAR,
    }
}
