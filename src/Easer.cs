/*
 * Maps a progress value through one of a fixed set of easing curves, then interpolates floats or
 * colors with the result. The curves live in a static table that is built on first use. Ease and
 * EaseColor each call Initialize first, so the table exists before any lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Eases values between two ends along a curve.
/// </summary>
public static class Easer
{
    static Dictionary<EaserEase, Func<float, float>> curves;

    public static void Initialize()
    {
        if (curves != null)
        {
            return;
        }
        curves = new Dictionary<EaserEase, Func<float, float>>
        {
            { EaserEase.Linear, t => t },
            { EaserEase.QuadIn, t => t * t },
            { EaserEase.QuadOut, t => t * (2 - t) },
            { EaserEase.QuadInOut, t => t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t },
            { EaserEase.CubicIn, t => t * t * t },
            { EaserEase.CubicOut, t => 1 + (t - 1) * (t - 1) * (t - 1) },
            { EaserEase.CubicInOut, t => t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1 },
            { EaserEase.SineInOut, t => 0.5f - Mathf.Cos(t * Mathf.PI) / 2 }
        };
    }

    public static float Ease(EaserEase ease, float from, float to, float t)
    {
        Initialize();
        // t is clamped to 0..1 before the curve is applied, so QuadOut at t = 1.5 gives 1 and
        // returns exactly to. An ease missing from the table throws KeyNotFoundException.
        return Mathf.LerpUnclamped(from, to, curves[ease](Mathf.Clamp01(t)));
    }

    public static Color EaseColor(EaserEase ease, Color from, Color to, float t)
    {
        Initialize();
        float e = curves[ease](Mathf.Clamp01(t));
        return from + (to - from) * e;
    }
}
