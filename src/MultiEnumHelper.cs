using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Marks a [System.Flags] enum field so the inspector lets several values be ticked at once.
/// </summary>
public class MultiEnumAttribute : PropertyAttribute { }

/// <summary>
/// Flag helpers for [System.Flags] enums such as ModType and WorldControl.HackResult.
/// </summary>
public static class MultiEnumHelper
{
    public static bool Has<T>(this T value, T flag) where T : Enum
    {
        long bits = Convert.ToInt64(flag);
        return (Convert.ToInt64(value) & bits) == bits;
    }

    public static void Add<T>(ref T value, T flag) where T : Enum
    {
        value = (T)Enum.ToObject(typeof(T), Convert.ToInt64(value) | Convert.ToInt64(flag));
    }

    public static void RemoveAll<T>(ref T value) where T : Enum
    {
        value = (T)Enum.ToObject(typeof(T), 0);
    }

    /// <summary>
    /// The flags that are set, in ascending order.
    /// </summary>
    public static T[] GetArray<T>(this T value) where T : Enum
    {
        return Enum.GetValues(typeof(T)).Cast<T>()
            .Where(flag => Convert.ToInt64(flag) != 0 && value.Has(flag))
            .OrderBy(flag => Convert.ToInt64(flag))
            .ToArray();
    }
}
