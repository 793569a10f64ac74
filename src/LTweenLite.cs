/*
 * Tweens a value from one number to another over a number of milliseconds. The easing function is
 * ease(t, b, c, d) as in LBack, LCubic and LCircular: t the time passed, b the start, c the change
 * and d the duration. Update moves every tween on and passes the value to onUpdate; at its end a
 * tween gives its end value, calls onComplete once and is dropped.
 */
using System;
using System.Collections.Generic;

public static class LTweenLite
{
    private class Tween
    {
        public float From;
        public float To;
        public int Duration;
        public int Elapsed;
        public Func<float, float, float, float, float> Ease;
        public Action<float> OnUpdate;
        public Action OnComplete;
    }

    private static List<Tween> m_tweens = new List<Tween>();

    public static void To(float from, float to, int milliseconds, Func<float, float, float, float, float> ease,
        Action<float> onUpdate, Action onComplete)
    {
        m_tweens.Add(new Tween
        {
            From = from,
            To = to,
            Duration = milliseconds,
            Ease = ease,
            OnUpdate = onUpdate,
            OnComplete = onComplete
        });
    }

    public static void Update(int milliseconds)
    {
        // A copy, so that a callback may start another tween.
        foreach (var tween in m_tweens.ToArray())
        {
            tween.Elapsed += milliseconds;
            if (tween.Elapsed < tween.Duration)
            {
                if (tween.OnUpdate != null)
                    tween.OnUpdate(tween.Ease(tween.Elapsed, tween.From, tween.To - tween.From, tween.Duration));
                continue;
            }
            m_tweens.Remove(tween);
            if (tween.OnUpdate != null)
                tween.OnUpdate(tween.To);
            if (tween.OnComplete != null)
                tween.OnComplete();
        }
    }
}
