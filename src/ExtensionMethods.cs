using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Wraps the text in rich text, e.g. "hi".Colour(Color.red) gives "&lt;color=#FF0000FF&gt;hi&lt;/color&gt;".
    /// </summary>
    public static string Colour(this string text, Color colour)
    {
        string Hex(float channel) => Mathf.RoundToInt(Mathf.Clamp01(channel) * 255).ToString("X2");
        return $"<color=#{Hex(colour.r)}{Hex(colour.g)}{Hex(colour.b)}{Hex(colour.a)}>{text}</color>";
    }

    /// <summary>
    /// Splits the name into words, so ThrillSeeker gives "Thrill Seeker".
    /// </summary>
    public static string MakeEnumReadable<T>(this T value) where T : Enum
    {
        return Regex.Replace(value.ToString(), "(?<=[a-z0-9])(?=[A-Z])", " ");
    }

    public static bool IsLetter(this char c)
    {
        return char.IsLetter(c);
    }

    public static string[] Trim(this string[] array)
    {
        return array.Select(s => s.Trim()).ToArray();
    }

    /// <summary>
    /// A gradient of the one colour, alpha included.
    /// </summary>
    public static Gradient AsGradient(this Color colour)
    {
        Gradient gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(colour, 0), new GradientColorKey(colour, 1) },
                         new[] { new GradientAlphaKey(colour.a, 0), new GradientAlphaKey(colour.a, 1) });
        return gradient;
    }

    /// <summary>
    /// Inside on x and y, edges included; z is ignored.
    /// </summary>
    public static bool IsPointInside(this Bounds bounds, Vector3 point)
    {
        return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
    }
}
