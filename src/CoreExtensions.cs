/*
 * String and list helpers that share one static random generator: a case-insensitive "true" check,
 * an in-place shuffle, a random pick, and a round-robin cursor kept per array that
 * ClearNextIndexes resets.
 */
using System;
using System.Collections.Generic;

public static class CoreExtensions
{
    #region Class ExtensionMethods
    public static bool ToBoolean(this string value)
    {
        if (string.IsNullOrEmpty(value)) return false;
        return value.ToLower() == "true";
    }
    #endregion

    private static Random Random = new Random((int)DateTime.Now.Ticks);
    private static Dictionary<object, int> Indexes = new Dictionary<object, int>();
    /// <summary>
    /// Fisher–Yates in place: each step swaps position n with a random index from 0 to n, so the
    /// caller's own list is reordered and returned.
    /// </summary>
    public static IList<T> Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = Random.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
        return list;
    }

    public static T Pick<T>(this T[] array)
    {
        if (array == null || array.Length == 0)
        {
            return default(T);
        }

        return array[Random.Next(array.Length)];
    }

    public static void ClearNextIndexes()
    {
        Indexes.Clear();
    }

    /// <summary>
    /// The cursor is keyed by array reference. The first call returns element 0 and later calls
    /// wrap, so length 3 gives 0, 1, 2, 0.
    /// </summary>
    public static T Next<T>(this T[] array)
    {
        int idx = 0;
        if (!Indexes.TryGetValue(array, out idx))
        {
            Indexes.Add(array, idx);
            return array[idx];
        }

        idx = (idx + 1) % array.Length;
        Indexes[array] = idx;
        return array[idx];
    }
}
