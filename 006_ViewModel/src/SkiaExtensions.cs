/*
 * Small 2D vector helpers over SkiaSharp points and rectangles.
 */
using Microsoft.FSharp.Core;
using SkiaSharp;
using System;

public static class SkiaExtensions
{
    /// <summary>
    /// Returns the z component of the 3D cross product; for example, u=(1,0) and v=(0,1) give 1,
    /// and swapping them gives -1.
    /// </summary>
    public static Single Cross(SKPoint u, SKPoint v)
    {
        return u.X * v.Y - u.Y * v.X;
    }

    public static FSharpValueOption<SKPoint> Normalize(SKPoint a)
    {
        var l = a.Length;
        // A zero-length vector has no direction, so ValueNone is returned instead of dividing by
        // zero.
        if (l == 0)
        {
            return FSharpValueOption<SKPoint>.ValueNone;
        }
        else
        {
            return FSharpValueOption<SKPoint>.NewValueSome(new SKPoint(a.X / l, a.Y / l));
        }
    }

    /// <summary>
    /// θ is in radians; for example, (1,0) rotated by π/2 gives about (0,1).
    /// </summary>
    public static SKPoint Rotate(SKPoint t, Single θ)
    {
        var c = (Single)Math.Cos(θ);
        var s = (Single)Math.Sin(θ);
        return new SKPoint(
            c * t.X - s * t.Y, // x coordinate
            s * t.X + c * t.Y);
    }

    public static SKPoint Scale(SKPoint t, Single λ)
    {
        return new SKPoint(λ * t.X, λ * t.Y);
    }

    public static Single Dot(SKPoint u, SKPoint v)
    {
        return u.X * v.X + u.Y * v.Y;
    }

    /// <summary>
    /// Points on the edges count as inside.
    /// </summary>
    public static Boolean Contains(SKRect t, SKPoint p)
    {
        return t.Left <= p.X && p.X <= t.Right && t.Top <= p.Y && p.Y <= t.Bottom;
    }
}
