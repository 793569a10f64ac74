/*
 * Circular easing from b at t = 0 to b + c at t = d using Math.Sqrt(1 − x²); a t outside 0..d
 * takes the root of a negative number and gives NaN.
 */
using System;
using UnityEngine;

public static class LCircular
{
    public static float EaseIn(float t, float b, float c, float d)
    {
        return -c * ((float)(Math.Sqrt(1 - (t /= d) * t)) - 1) + b;
    }

    public static float EaseOut(float t, float b, float c, float d)
    {
        return c * (float)(Math.Sqrt(1 - (t = t / d - 1) * t)) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d)
    {
        if ((t /= d / 2) < 1) return -c / 2 * ((float)(Math.Sqrt(1 - t * t)) - 1) + b;
        return c / 2 * ((float)Math.Sqrt(1 - (t -= 2) * t) + 1) + b;
    }
}
