/*
 * Internal swipe result: Left, Right or None, valued 0 to 2.
 */
using UnityEngine;


namespace MelriRia
{
    internal enum SwipeDirection
    {
        Left,
        Right,
        None
    }
}
