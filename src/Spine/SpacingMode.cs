/*
 * Spacing as length, fixed or percent, valued 0 to 2.
 */
namespace Spine
{
    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent
    }
}
