/// <summary>
/// Linear easing: b plus c times the fraction t/d.
/// </summary>
public static class LLinear
{
    public static float EaseIn(float t, float b, float c, float d)
    {
        return c * t / d + b;
    }
}
