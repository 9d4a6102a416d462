/*
 * Supplies AnimationCurve objects for easing. Each curve is built on first request and cached in a
 * static array, so every caller gets the same instance. The EasingFunction curves have two keys,
 * from 0,0 to 1,1, with slopes taken from the tangents table. The EasingFunctionGenerated curves
 * are sampled from generator functions into 30 keyframes whose tangents are then smoothed. The
 * named properties are shortcuts to get and getGenerated.
 */
using UnityEngine;

/// <summary>
/// Each value is used as an index into tangents, so the order must match that table.
/// </summary>
public enum EasingFunction
{
    EaseOutBack,
    EaseOut,
    EaseInBack,
    EaseIn,
    EaseInOut,
}

/// <summary>
/// Each value is used as an index into generators, so the order must match that array.
/// </summary>
public enum EasingFunctionGenerated
{
    EaseElasticOut,
    EaseElasticIn,
    EaseIn2,
    EaseOut2,
}

/// <summary>
/// Easing functions.
/// </summary>
public class Easing
{
    /// <summary>
    /// GenerateCurve always passes min 0, max 1 and duration 1, so time is also the fraction along
    /// the curve.
    /// </summary>
    delegate float Generator(float time, float min, float max, float duration);

    static AnimationCurve _linear = null;
    /// <summary>
    /// On mobile Linear seems to have a bug that after the duration
    /// it freezes at 0.99999 before dropping to 0 so we have to make our own
    /// which we can then upgrade as neccesary to add ease in and out
    /// </summary>
    /// <value>The linear.</value>
    public static AnimationCurve Linear {
        get {
            if (_linear == null) {
                _linear = AnimationCurve.Linear (0f, 0f, 1f, 1f);
            }
            return _linear;
        }
    }

    // Tangents for easing functions
    // Bezier handles for a smooth slope
    static Vector2[] tangents = new Vector2[] {
	    new Vector2(2.685534f, 0.009043597f), // EaseOutBack
	    new Vector2(4.56f, 0.080f), // EaseOut
	    new Vector2(0.009043597f, 2.685534f), // EaseInBack
	    new Vector2(0.080f, 4.56f), // EaseIn
	    new Vector2(0.000f, 0.000f) // EaseInOut
    };

    // array of animation curves to use built from above which are cached
    static AnimationCurve[] curves = null;

    /// <summary>
    /// Returns an Animation Curve for the required Easing Function
    /// </summary>
    /// <returns>The animation curve.</returns>
    /// <param name="fn">Fn.</param>
    public static AnimationCurve get (EasingFunction fn)
    {

        // lazy creation of curves array
        if (curves == null)
            curves = new AnimationCurve[tangents.Length];

        // get function as int since enums are ints
        int fn_index = (int)fn;

        // create the particular curve if we don't have it already
        if (fn_index < curves.Length && curves [fn_index] == null) {
            // The x value becomes both tangents of the first key, and the y value both tangents of
            // the last key.
            Vector2 tangent = tangents [fn_index];
            curves [fn_index] = createSimpleCurve (tangent.x, tangent.y);
        }

        // An integer outside the table, such as a cast 7, falls back to the shared Linear curve.
        if (fn_index < curves.Length)
            return curves [fn_index];
        else
            return Linear;
    }

    /// <summary>
    /// Creates a simple 2 key curve
    /// Starts at 0,0 and ends at 1,1 without overshooting the target in either direction
    /// </summary>
    /// <returns>The simple curve.</returns>
    /// <param name="start_tangent">Start tangent.</param>
    /// <param name="end_tangent">End tangent.</param>
    public static AnimationCurve createSimpleCurve (float start_tangent, float end_tangent)
    {

        // Example: EaseOut uses slope 4.56 at 0 and 0.08 at 1, so it rises steeply and then
        // flattens out near the end.
        return new AnimationCurve (new Keyframe (0f, 0f, start_tangent, start_tangent),
	                           new Keyframe (1f, 1f, end_tangent, end_tangent));
    }

    /// <summary>
    /// Easing function ease out back.
    /// </summary>
    /// <value>The ease out back.</value>
    public static AnimationCurve EaseOutBack {
        get {
            return get (EasingFunction.EaseOutBack);
        }
    }

    /// <summary>
    /// Easing function ease out.
    /// </summary>
    /// <value>The ease out.</value>
    public static AnimationCurve EaseOut {
        get {
            return get (EasingFunction.EaseOut);
        }
    }

    /// <summary>
    /// Easing function ease in back.
    /// </summary>
    /// <value>The ease in back.</value>
    public static AnimationCurve EaseInBack {
        get {
            return get (EasingFunction.EaseInBack);
        }
    }

    /// <summary>
    /// Easing function ease in.
    /// </summary>
    /// <value>The ease in.</value>
    public static AnimationCurve EaseIn {
        get {
            return get (EasingFunction.EaseIn);
        }
    }

    /// <summary>
    /// Easing function ease in out.
    /// </summary>
    /// <value>The ease in out.</value>
    public static AnimationCurve EaseInOut {
        get {
            return get (EasingFunction.EaseInOut);
        }
    }

    /// <summary>
    /// Easing function ease elastic out.
    /// </summary>
    /// <value>The ease elastic out.</value>
    public static AnimationCurve EaseElasticOut {
        get {
            return getGenerated (EasingFunctionGenerated.EaseElasticOut);
        }
    }

    /// <summary>
    /// Easing function ease elastic in.
    /// </summary>
    /// <value>The ease elastic in.</value>
    public static AnimationCurve EaseElasticIn {
        get {
            return getGenerated (EasingFunctionGenerated.EaseElasticIn);
        }
    }

    /// <summary>
    /// Easing function ease in2.
    /// </summary>
    /// <value>The ease in2.</value>
    public static AnimationCurve EaseIn2 {
        get {
            return getGenerated (EasingFunctionGenerated.EaseIn2);
        }
    }

    /// <summary>
    /// Easing function ease out2.
    /// </summary>
    /// <value>The ease out2.</value>
    public static AnimationCurve EaseOut2 {
        get {
            return getGenerated (EasingFunctionGenerated.EaseOut2);
        }
    }

    // Generators used to generate curves on demand because we can't
    // express these with bezier curves
    static Generator[] generators = new Generator[] {
	    _ElasticEaseOut,
	    _ElasticEaseIn,
	    _EaseIn2,
	    _EaseOut2
    };

    // array of generated curves to return on demand
    static AnimationCurve[] generated_curves = null;

    /// <summary>
    /// Convenience function to return a generated animation curve for the required Easing Function
    /// This is so you can reuse a single curve rather than constantly regenerating it on the fly
    /// </summary>
    /// <returns>The animation curve.</returns>
    /// <param name="fn">Fn.</param>
    public static AnimationCurve getGenerated (EasingFunctionGenerated fn)
    {

        // create generated curves lazily when required
        if (generated_curves == null)
            generated_curves = new AnimationCurve[generators.Length];

        // turns Easing function to integer which works since they're all enums under the hood
        int fn_index = (int)fn;

        // create the particular curve if we don't have it already
        if (generated_curves [fn_index] == null && fn_index < generated_curves.Length) {
            // Each generated curve is sampled once, with 30 keys, and reused after that.
            generated_curves [fn_index] = GenerateCurve (generators [fn_index], 30);
        }

        return generated_curves [fn_index];
    }

    // Generate a specific animation curve using the Generator provided. 
    // Resolution sets the number of keyframes to be used in the curve
    // and then it smoothes the tangents for the keys
    static AnimationCurve GenerateCurve (Generator easingFunction, int resolution)
    {
        AnimationCurve result = new AnimationCurve ();

        // loop over keys evaluating the function each time to create the curve keys
        for (int i = 0; i < resolution; i++) {
            // Dividing by resolution - 1 puts the first key at 0 and the last key exactly at 1.
            // With 30 keys the step is 1/29, about 0.0345. The float literal avoids integer
            // division.
            float progress = i / (resolution - 1.0f);
            float val = easingFunction (progress, 0.0f, 1.0f, 1.0f);
            Keyframe keyframe = new Keyframe (progress, val);
            result.AddKey (keyframe);
        }

        // loop over keys calling SmoothTangents to set the slope of the curve to
        // be a reasonable shape automatically
        for (int i = 0; i < resolution; i++) {
            // A weight of 0 lets Unity set each key's slope from its neighbours, so the sampled
            // points join smoothly.
            result.SmoothTangents (i, 0.0f);
        }

        return result;
    }

    public static float _EaseIn_Power (float time, float rate)
    {

        // Example: time 0.5 with rate 2 gives 0.25.
        return Mathf.Pow (time, rate);
    }

    public static float _EaseIn2 (float t, float b, float c, float d)
    {

        // b, c and d are ignored, which only fits the 0 to 1 range that GenerateCurve supplies.
        return _EaseIn_Power (t, 2);
    }

    public static float _EaseOut_Power (float time, float rate)
    {

        // Rate 2 takes the square root. Example: 0.25 gives 0.5, the mirror of the ease-in
        // example.
        return Mathf.Pow (time, (1 / rate));
    }

    public static float _EaseOut2 (float t, float b, float c, float d)
    {

        return _EaseOut_Power (t, 2);
    }

    public static float _ElasticEaseOut (float t, float b, float c, float d)
    {

        // t becomes a fraction of d. At the exact end the function returns b + c, so it lands on
        // the target.
        if ((t /= d) == 1)
            return b + c;

        // p and s both scale with d.
        float p = d * .3f;
        float s = p / 4;

        // Example with b 0, c 1, d 1 at t 0: p is 0.3 and s is 0.075. The sine is sin(-π/2), which
        // is -1, so the result is -1 + 1 = 0 and the curve starts at 0.
        return (c * Mathf.Pow (2, -10 * t) * Mathf.Sin ((t * d - s) * (2 * Mathf.PI) / p) + c + b);
    }

    public static float _ElasticEaseIn (float t, float b, float c, float d)
    {

        if ((t /= d) == 1)
            return b + c;
        float p = d * .3f;
        float s = p / 4;
        // t -= 1 runs the exponent from -10 up to 0. Example at t 0: 2^-10 times a sine of 0.5,
        // negated, gives about -0.0005, so the curve starts almost at 0.
        return -(c * Mathf.Pow (2, 10 * (t -= 1)) * Mathf.Sin ((t * d - s) * (2 * Mathf.PI) / p)) + b;
    }
}
