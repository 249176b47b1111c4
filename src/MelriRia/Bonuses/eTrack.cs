/*
 * Three tracks, left to right, valued 0 to 2 by declaration order.
 */
namespace MelriRia.Bonuses
{
    public enum eTrack
    {
        LeftMostTrack,
        MiddleTrack,
        RightTrack,
    }
}
