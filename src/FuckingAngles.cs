using UnityEngine;

public static class FuckingAngles
{
    /// <summary>
    /// The unit vector at that angle, counter-clockwise from the x axis: 90 gives (0, 1).
    /// </summary>
    public static Vector2 DirectionFromAngle(float degrees)
    {
        float radians = degrees * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
    }
}
