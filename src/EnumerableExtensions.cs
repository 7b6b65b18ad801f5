using System;
using System.Collections.Generic;

/// <summary>ForEach for any sequence (arrays, input action assets, query results).</summary>
public static class EnumerableExtensions
{
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
        {
            action(item);
        }
    }

    /// <summary>Calls action with each item and its index.</summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
    {
        int index = 0;
        foreach (var item in source)
        {
            action(item, index);
            index++;
        }
    }

    /// <summary>Each item with its index (Item1 the item, Item2 the index).</summary>
    public static IEnumerable<Tuple<T, int>> AsIndexed<T>(this IEnumerable<T> source)
    {
        int index = 0;
        foreach (var item in source)
        {
            yield return Tuple.Create(item, index++);
        }
    }

    /// <summary>The index of the first item that matches, or -1.</summary>
    public static int IndexOfAsEnumerable<T>(this IEnumerable<T> source, Func<T, bool> match)
    {
        int index = 0;
        foreach (var item in source)
        {
            if (match(item)) return index;
            index++;
        }
        return -1;
    }

    /// <summary>Wraps the value into [min, max): max wraps to min, min - 1 to max - 1.</summary>
    public static int Wrap(this int value, int min, int max)
    {
        int range = max - min;
        return range <= 0 ? min : min + ((value - min) % range + range) % range;
    }
}
