using System;
using System.Collections.Generic;

public static class ListExt
{
    /// <summary>
    /// The item with the smallest key, the first one on a tie; default for an empty list.
    /// </summary>
    public static T MinBy<T, K>(this List<T> list, Func<T, K> key) where K : IComparable<K>
    {
        T best = default;
        K bestKey = default;
        bool found = false;
        foreach (T item in list)
        {
            K k = key(item);
            if (!found || k.CompareTo(bestKey) < 0)
            {
                best = item;
                bestKey = k;
                found = true;
            }
        }
        return best;
    }

    /// <summary>
    /// The item with the largest key, the first one on a tie; default for an empty list.
    /// </summary>
    public static T MaxBy<T, K>(this List<T> list, Func<T, K> key) where K : IComparable<K>
    {
        T best = default;
        K bestKey = default;
        bool found = false;
        foreach (T item in list)
        {
            K k = key(item);
            if (!found || k.CompareTo(bestKey) > 0)
            {
                best = item;
                bestKey = k;
                found = true;
            }
        }
        return best;
    }

    /// <summary>
    /// The smallest key; default for an empty list.
    /// </summary>
    public static K Min<T, K>(this List<T> list, Func<T, K> key) where K : IComparable<K>
    {
        T item = list.MinBy(key);
        return list.Count == 0 ? default : key(item);
    }

    /// <summary>
    /// The largest key; default for an empty list.
    /// </summary>
    public static K Max<T, K>(this List<T> list, Func<T, K> key) where K : IComparable<K>
    {
        T item = list.MaxBy(key);
        return list.Count == 0 ? default : key(item);
    }

    /// <summary>
    /// A random item (the engine's random without rnd); default for an empty list.
    /// </summary>
    public static T RandomSelect<T>(this IList<T> list, IRandomInterface rnd = null)
    {
        if (list.Count == 0) return default;
        rnd ??= new UnityRandom();
        return list[rnd.Range(0, list.Count)];
    }

    public static int RandomSelectIndex<T>(IList<T> list, IRandomInterface rnd)
    {
        return rnd.Range(0, list.Count);
    }

    public static void Shuffle<T>(this List<T> list, IRandomInterface rnd)
    {
        rnd.Shuffle(list);
    }
}
