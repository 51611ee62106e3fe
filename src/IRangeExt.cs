/*
 * Tests whether a point lies within an IRange. For a circle it compares the squared distance with
 * the range squared; for a square it uses the larger of the two axis gaps. With range 3, an offset
 * of (2,2) passes both (8 ≤ 9). An offset of (3,3) fails the circle (18 > 9) but passes the
 * square.
 */
using System;
using UnityEngine;

public static class IRangeExt
{
    public static bool IsInRange(this IRange range, Vector2Int from, Vector2Int to)
    {
        // The plain range; only the circle case squares it.
        int effectRange = range.GetEffectRange();

        switch (range.GetRangeShape())
        {
            case RangeShape.Circle:
                return from.DistanceSq(to) <= effectRange * effectRange;
            case RangeShape.Square:
                return Mathf.Max(Mathf.Abs(from.x - to.x), Mathf.Abs(from.y - to.y)) <= effectRange;
        }
        // Any shape other than Circle or Square throws.
        throw new InvalidOperationException();
    }
}
