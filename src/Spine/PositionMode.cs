/*
 * Position given as a fixed value or a percent, 0 and 1.
 */
namespace Spine
{
    public enum PositionMode
    {
        Fixed,
        Percent
    }
}
