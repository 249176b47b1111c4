/*
 * Animation object that reports whether it can be skipped.
 */
namespace MelriRia
{
    public interface ISwipeableAnimationObject
    {
        bool canBeSkipped();
    }
}
