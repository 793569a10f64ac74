/*
 * Back easing from b at t = 0 to b + c at t = d that first dips below the range, e.g. EaseIn at t
 * = d/2 gives about b − 0.088c before ending at b + c.
 */
using UnityEngine;

public static class LBack
{
    public static float EaseIn(float t, float b, float c, float d)
    {
        var s = 1.70158f;
        return c * (t /= d) * t * ((s + 1) * t - s) + b;
    }

    public static float EaseOut(float t, float b, float c, float d)
    {
        var s = 1.70158f;
        return c * ((t = t / d - 1) * t * ((s + 1) * t + s) + 1) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d)
    {
        var s = 1.70158f;
        if ((t /= d / 2) < 1)
        {
            return (float)(c / 2 * (t * t * (((s *= (1.525f)) + 1) * t - s)) + b);
        }
        return (float)(c / 2 * ((t -= 2) * t * (((s *= (1.525f)) + 1) * t + s) + 2) + b);
    }
}
