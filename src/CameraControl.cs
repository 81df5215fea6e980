/*
 * Camera shake and zoom punch. A static Shake call nudges the camera by a random offset every 0.1
 * seconds, while Update eases the position and orthographic size back to the values captured in
 * Awake. The single instance is stored statically in Awake, so Shake needs that camera to have
 * woken. Pausing halts both the easing and the shaking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// put this on the camera
public class CameraControl : MonoBehaviour
{
    static CameraControl control;

    Camera mainCam;

    public float accel = 1f;

    Vector3 initPos;

    public float maxZoom;
    public float zoomAccel;
    float initZoom;
    float totalIntensity; // total intensity of all shakes to apply zoom by

    Vector3 velRef;
    float zoomVelRef;

    void Awake()
    {
        control = this;
        mainCam = GetComponent<Camera>();
        initPos = transform.localPosition;
        initZoom = mainCam.orthographicSize;
    }

    void Update()
    {
        if (WorldControl.isPaused) return;

        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, initPos, ref velRef, accel);

        mainCam.orthographicSize = Mathf.SmoothDamp(mainCam.orthographicSize, initZoom, ref zoomVelRef, zoomAccel);
    }

    public static void Shake(float intensity, int numShakes, float zoomPercent = 0)
    {
        control.StartCoroutine(control.DoShake(intensity, numShakes, zoomPercent));
    }

    IEnumerator DoShake(float intensity, int numShakes, float zoomPercent)
    {
        // Example: numShakes 2 gives 0.2 seconds, which is two random nudges.
        float duration = numShakes * 0.1f;

        // The zoom is added all at once and eased back by Update; a zoomPercent of 0 leaves the
        // size alone.
        mainCam.orthographicSize += maxZoom * zoomPercent;

        float elapsed = 0;
        while (elapsed < duration)
        {
            while (WorldControl.isPaused)
            {
                yield return null;
            }

            // A random direction of length intensity, scaled by the saved screenShake setting.
            Vector2 noiseDir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * intensity * SaveSystem.Data.screenShake;
            transform.Translate(noiseDir);

            yield return new WaitForSeconds(0.1f);
            elapsed += 0.1f;
        }
    }


}
