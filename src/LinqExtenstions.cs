using System;
using System.Collections.Generic;

/// <summary>
/// Useful LINQ extensions.
/// </summary>
public static class LinqExtenstions
{
    /// <summary>
    /// Returns a collection with distinct values, by comparing the key selected in the given selector.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        // Keeps the first element for each key, in source order. The set is created when
        // enumeration starts, so each enumeration starts fresh.
        HashSet<TKey> seenKeys = new HashSet<TKey>();
        foreach (TSource element in source)
        {
            if (seenKeys.Add(keySelector(element)))
            {
                yield return element;
            }
        }
    }
}
