using System;
using UnityEngine;

[Serializable]
public class RangeFloat
{
    public float min;
    public float max;

    /// <summary>
    /// The value t of the way from min to max, so 0.5 is halfway.
    /// </summary>
    public float GetAt(float t)
    {
        return Mathf.LerpUnclamped(min, max, t);
    }

    /// <summary>
    /// How far value lies from min to max, clamped to 0..1.
    /// </summary>
    public float GetPercent(float value)
    {
        return Mathf.Clamp01((value - min) / (max - min));
    }
}
