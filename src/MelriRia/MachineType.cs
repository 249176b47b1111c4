/*
 * Four machine kinds: spin, cascade, classic, composite, valued 0 to 3.
 */
namespace MelriRia
{
    public enum MachineType
    {
        SPIN,
        CASCADE,
        CLASSIC,
        COMPOSITE,
    }
}
