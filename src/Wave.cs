/*
 * A pooled, expanding circle effect. InitWave places and activates the object, zeroes its scale,
 * colours it and starts Grow. Each unpaused frame, Grow scales the object along expandCurve up to
 * maxSize and fades the alpha along alphaCurve. It switches the collider off once the alpha falls
 * to minColliderAlpha, then calls DestroyWave, which deactivates the object so a pool can reuse
 * it. OnDetected can recolour the wave once while it grows, and subclasses can override SetColour,
 * InitWave and DestroyWave.
 */
using System.Collections;
using UnityEngine;

public class Wave : MonoBehaviour
{
    public AnimationCurve alphaCurve;
    public AnimationCurve expandCurve;
    public Color defaultColour;
    public Color detectedColour;

    public float waveAlpha;
    public float minColliderAlpha;

    public bool detected;

    private SpriteRenderer spriteRenderer;
    private CircleCollider2D circleCollider;

    private float maxSize;
    private float size;
    private float growRate;

    protected Color waveColour;

    protected void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        circleCollider = GetComponent<CircleCollider2D>();
    }

    public virtual void InitWave(Vector2 position, float maxSize, float duration)
    {
        // Scale starts at zero so a reused wave does not flash at its old size before Grow's first
        // frame.
        transform.localScale = Vector2.zero;

        transform.localPosition = position;
        gameObject.SetActive(true);

        size = 0;
        SetColour();
        spriteRenderer.color = waveColour;

        detected = false;

        StartCoroutine(Grow(maxSize, duration));
    }

    public virtual void SetColour()
    {
        // A reused wave gets a fresh colour here, which undoes any detected colour left from its
        // last run.
        waveColour = GlobalColour.virus;
        waveColour.a = waveAlpha;
    }

    public void OnDetected()
    {
        // The guard makes repeat calls no-ops until the next InitWave clears detected.
        if (detected)
            return;

        detected = true;
        waveColour = GlobalColour.bad;
        spriteRenderer.color = GlobalColour.bad;
    }

    private IEnumerator Grow(float maxSize, float duration)
    {
        circleCollider.enabled = true;

        // The starting alpha is kept so alphaCurve scales it: an initAlpha of 0.4 and a curve
        // value of 0.5 give 0.2.
        float initAlpha = waveColour.a;

        for (float elapsed = 0; elapsed < duration;)
        {
            // While paused the coroutine waits without adding to elapsed, so the wave freezes in
            // place and keeps its timing.
            while (WorldControl.isPaused)
                yield return null;

            float t = elapsed / duration;

            // t runs from 0 towards 1. With a duration of 2 s, an elapsed of 1 s gives t = 0.5,
            // and the scale is expandCurve(0.5) × maxSize.
            transform.localScale = Vector3.one * expandCurve.Evaluate(t) * maxSize;
            waveColour.a = alphaCurve.Evaluate(t) * initAlpha;
            spriteRenderer.color = waveColour;

            // The collider is switched off at low alpha and is not switched back on in this loop,
            // even if the curve rises again.
            if (waveColour.a <= minColliderAlpha)
                circleCollider.enabled = false;

            yield return null;
            // Time is added after the yield, so the first frame is drawn at t = 0.
            elapsed += Time.deltaTime;
        }

        transform.localScale = Vector3.one * maxSize;
        // The alpha is restored before DestroyWave writes waveColour back to the renderer.
        waveColour.a = initAlpha;

        DestroyWave();
    }

    public virtual void DestroyWave()
    {
        // Stopping coroutines lets callers end a wave early, as when pools are cleared between
        // levels, without Grow carrying on.
        StopAllCoroutines();
        spriteRenderer.color = waveColour;
        circleCollider.enabled = false;
        gameObject.SetActive(false);
    }
}
