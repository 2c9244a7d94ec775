/*
 * Computes eased values. Tween picks a curve by AnimationType and returns its value at t, where t
 * runs from 0 to duration and the result moves from start toward start + change. Each private
 * helper first rescales t by the duration, or by half of it for the in-out curves. It then
 * evaluates a polynomial, a decaying sine or a set of parabola pieces. No state is kept between
 * calls.
 */
using UnityEngine;

/// <summary>
/// Penner easing equations: Tween gives the value at time t of a change from start to
/// start + change that takes duration.
/// </summary>
public class AnimationManager
{
    public enum AnimationType
    {
        LinearIO,
        EaseIO,
        ElasticEaseIO,
        BounceEaseO,
        BackEaseIO,
        ElasticEaseO,
        BackEaseI
    }

    // Overshoot of the back easings (about 10%).
    private const float BACK_OVERSHOOT = 1.70158f;

    //--------------------------------------------------------------

    /// <summary>
    /// Value at time t (0..duration) of the given easing from start to start + change.
    /// </summary>
    public static float Tween(float t, float start, float change, float duration, AnimationType type)
    {
        switch (type)
        {
            case AnimationType.EaseIO:
                return EaseInOut(t, start, change, duration);
            case AnimationType.ElasticEaseIO:
                return ElasticEaseInOut(t, start, change, duration);
            case AnimationType.BounceEaseO:
                return BounceEaseOut(t, start, change, duration);
            case AnimationType.BackEaseIO:
                return BackEaseInOut(t, start, change, duration);
            case AnimationType.ElasticEaseO:
                return ElasticEaseOut(t, start, change, duration);
            case AnimationType.BackEaseI:
                return BackEaseIn(t, start, change, duration);
            default:
                // LinearIO lands here too. For example, t=1, start=0, change=10 and duration=4
                // give 2.5.
                return change * t / duration + start;
        }
    }
    //--------------------------------------------------------------

    // Quadratic: accelerates through the first half, decelerates through the second.
    private static float EaseInOut(float t, float b, float c, float d)
    {
        // t now counts half-durations, 0..2, so t < 1 is the first half. Example with d=4 and t=3:
        // t becomes 1.5, so the second branch uses t=0.5 and gives -c/2*(0.5*-1.5-1)+b = 0.875c+b.
        t /= d / 2;
        if (t < 1)
        {
            return c / 2 * t * t + b;
        }
        t--;
        return -c / 2 * (t * (t - 2) - 1) + b;
    }
    //--------------------------------------------------------------

    private static float ElasticEaseOut(float t, float b, float c, float d)
    {
        // Both ends are returned exactly, because the formula at t=d would leave a residue of up
        // to c/1024.
        if (t == 0)
        {
            return b;
        }
        t /= d;
        if (t == 1)
        {
            return b + c;
        }

        // Setting s = p/4 makes the sine -1 at t=0, so the curve starts at b. The 2^(-10t) factor
        // then shrinks the swing around b + c.
        float p = d * 0.3f;
        float s = p / 4;
        return c * Mathf.Pow(2, -10 * t) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p) + c + b;
    }
    //--------------------------------------------------------------

    private static float ElasticEaseInOut(float t, float b, float c, float d)
    {
        if (t == 0)
        {
            return b;
        }
        t /= d / 2;
        if (t == 2)
        {
            return b + c;
        }

        float p = d * (0.3f * 1.5f);
        float s = p / 4;
        // Both halves shift t into -1..1 around the middle. The first half grows by 2^(10t) and
        // the second decays by 2^(-10t), and the 0.5 factors make them meet at b + c/2.
        if (t < 1)
        {
            t--;
            return -0.5f * (c * Mathf.Pow(2, 10 * t) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p)) + b;
        }
        t--;
        return c * Mathf.Pow(2, -10 * t) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p) * 0.5f + c + b;
    }
    //--------------------------------------------------------------

    private static float BounceEaseOut(float t, float b, float c, float d)
    {
        // The breakpoints are 1/2.75, 2/2.75 and 2.5/2.75. The first parabola reaches exactly c at
        // 1/2.75, and each later bounce dips to 0.75, 0.9375 and 0.984375 of c. Example t=0.5:
        // this is the second piece, t becomes -0.0455, and the result is about 0.7656c+b.
        t /= d;
        if (t < (1 / 2.75f))
        {
            return c * (7.5625f * t * t) + b;
        }
        else if (t < (2 / 2.75f))
        {
            t -= (1.5f / 2.75f);
            return c * (7.5625f * t * t + 0.75f) + b;
        }
        else if (t < (2.5f / 2.75f))
        {
            t -= (2.25f / 2.75f);
            return c * (7.5625f * t * t + 0.9375f) + b;
        }
        t -= (2.625f / 2.75f);
        return c * (7.5625f * t * t + 0.984375f) + b;
    }
    //--------------------------------------------------------------

    private static float BackEaseIn(float t, float b, float c, float d)
    {
        float s = BACK_OVERSHOOT;
        t /= d;
        // The bracket is negative while t < s/(s+1), about 0.63, so the value first moves away
        // from b + c. At t=1 the bracket is 1 and the result is b + c.
        return c * t * t * ((s + 1) * t - s) + b;
    }
    //--------------------------------------------------------------

    private static float BackEaseInOut(float t, float b, float c, float d)
    {
        // The first half is BackEaseIn over half the change. The second half mirrors it with t in
        // -1..0 and reaches c/2*(0+2)+b = b + c at t=0.
        float s = BACK_OVERSHOOT * 1.525f;
        t /= d / 2;
        if (t < 1)
        {
            return c / 2 * (t * t * ((s + 1) * t - s)) + b;
        }
        t -= 2;
        return c / 2 * (t * t * ((s + 1) * t + s) + 2) + b;
    }
}
