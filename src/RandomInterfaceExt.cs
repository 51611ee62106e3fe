using System.Collections.Generic;
using UnityEngine;

public static class RandomInterfaceExt
{
    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(this IRandomInterface rnd, IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = rnd.Range(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }

    /// <summary>
    /// A random direction of length 1.
    /// </summary>
    public static Vector2 UnitDir(this IRandomInterface rnd)
    {
        float angle = rnd.Range(0f, Mathf.PI * 2);
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    /// <summary>
    /// A random point inside the rect, max edges excluded.
    /// </summary>
    public static Vector2Int Range(this IRandomInterface rnd, RectInt rect)
    {
        return new Vector2Int(rnd.Range(rect.x, rect.x + rect.width), rnd.Range(rect.y, rect.y + rect.height));
    }
}
