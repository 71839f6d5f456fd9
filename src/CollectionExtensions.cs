using System;
using System.Collections.Generic;
using System.Linq;

public static class CollectionExtensions
{
    public static bool NullOrEmpty<T>(this IEnumerable<T> source)
    {
        return source == null || !source.Any();
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
        {
            action(item);
        }
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
    {
        int index = 0;
        foreach (T item in source)
        {
            action(item, index++);
        }
    }

    // NOTE: A random item, the default value when there is none.
    public static T Random<T>(this IEnumerable<T> source)
    {
        IList<T> list = source as IList<T> ?? source.ToList();
        return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
    }

    // NOTE: A list or array is shuffled in place (and returned); any other sequence comes back as a shuffled copy.
    public static IList<T> Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
        return list;
    }

    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
    {
        return source.ToList().Shuffle();
    }

    // NOTE: The items as "[a, b, c]" (null gives an empty string).
    public static string ToCString<T>(this IEnumerable<T> source)
    {
        return source == null ? string.Empty : "[" + string.Join(", ", source) + "]";
    }
}
