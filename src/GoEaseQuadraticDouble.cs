/*
 * Quadratic easing on doubles: t is elapsed time, b the start value, c the total change and d the
 * duration.
 */
using UnityEngine;

public static class GoEaseQuadraticDouble
{
    public static double EaseIn(double t, double b, double c, double d)
    {
        return c * (t /= d) * t + b;
    }
    public static double EaseOut(double t, double b, double c, double d)
    {
        return -c * (t /= d) * (t - 2) + b;
    }
    public static double EaseInOut(double t, double b, double c, double d)
    {
        // t becomes progress in half-durations, so values below 1 use the accelerating half and
        // the rest use the decelerating half.
        if ((t /= d / 2) < 1) return c / 2 * t * t + b;
        return -c / 2 * ((--t) * (t - 2) - 1) + b;
    }
}
