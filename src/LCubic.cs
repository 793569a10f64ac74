/*
 * Cubic easing from b at t = 0 to b + c at t = d; at t = d/2, EaseIn gives b + c/8, EaseOut gives
 * b + 7c/8 and EaseInOut gives b + c/2.
 */
using UnityEngine;

public static class LCubic
{

    public static float EaseIn(float t, float b, float c, float d)
    {
        return c * (t /= d) * t * t + b;
    }

    public static float EaseOut(float t, float b, float c, float d)
    {
        return c * ((t = t / d - 1) * t * t + 1) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d)
    {
        if ((t /= d / 2) < 1) return c / 2 * t * t * t + b;
        return c / 2 * ((t -= 2) * t * t + 2) + b;
    }
}
