/*
 * Draws a rotating circle outline with a LineRenderer that trails the mouse cursor in world space.
 * SetRadius restarts the drawing coroutine, which either rebuilds the points at the new radius at
 * once or animates from the last drawn radius along scaleCurve over scaleDuration. lastRadius is
 * updated on every drawn frame, so an interrupted animation resumes from the radius actually
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// put this on the line renderer
public class CircleDrawer : MonoBehaviour
{
    LineRenderer line;

    public float rotateSpeed = 1f;

    public float accel = 0.1f;
    public int segments = 30;

    public AnimationCurve scaleCurve;
    public float scaleDuration = 0.5f;

    Camera mainCam;

    Vector2 velRef;

    float lastRadius;

    void Awake()
    {
        line = GetComponent<LineRenderer>();
        mainCam = Camera.main;
    }

    void Update()
    {
        if (WorldControl.isPaused) return;

        Vector2 point = mainCam.ScreenToWorldPoint(Input.mousePosition);
        // Follows the mouse with accel seconds of smoothing. rotateSpeed is in degrees per second
        // about z.
        transform.localPosition = Vector2.SmoothDamp(transform.localPosition, point, ref velRef, accel);
        transform.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime);
    }

    /// <param name="instantly">updates the circle all at once if true, else scales the circle over time</param>
    public void SetRadius(float radius, bool instantly = false)
    {
        // Stopping first keeps a single resize coroutine writing the line points.
        StopAllCoroutines();
        StartCoroutine(Set(radius, instantly));
    }

    IEnumerator Set(float radius, bool instantly = false)
    {
        line.positionCount = segments;

        // Example: 30 segments place a point every 12 degrees, from 0 to 348.
        float singleAngle = 360f / segments;

        float startRadius = lastRadius;
        if (!instantly)
        {
            float elapsed = 0;
            while (elapsed < scaleDuration)
            {
                while (WorldControl.isPaused) yield return null;
                // LerpUnclamped lets curve values above 1 or below 0 overshoot the target or start
                // radius.
                float r = Mathf.LerpUnclamped(startRadius, radius, scaleCurve.Evaluate(elapsed / scaleDuration));

                for (int i = 0; i < segments; i++)
                {
                    line.SetPosition(i, FuckingAngles.DirectionFromAngle(singleAngle * i) * r);
                }

                lastRadius = r;

                yield return null;
                elapsed += Time.deltaTime;
            }
        }

        // The final pass snaps to the exact radius, since the loop stops before the curve reaches
        // its end.
        for (int i = 0; i < segments; i++)
        {
            line.SetPosition(i, FuckingAngles.DirectionFromAngle(singleAngle * i) * radius);
        }
        lastRadius = radius;
    }


}
