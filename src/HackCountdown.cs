/*
 * Shows a full-screen numeric countdown over a background that blocks clicks, then fades the
 * background out and invokes a callback. Countdown starts the coroutine, and AbortCountdown stops
 * it and hides the canvas without calling the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HackCountdown : MonoBehaviour
{
    public Image bg;
    public Text text;
    public Canvas canvas;

    [Space]
    public AnimationCurve shrinkCurve;

    public float fadeOutTime;
    public AnimationCurve fadeOutCurve;

    public AudioSource source;

    Color bgColor;
    Coroutine coroutine;

    void Awake()
    {
        // The original colour, alpha included, is cached so every run starts fully opaque
        // regardless of an earlier fade.
        bgColor = bg.color;    
    }

    public void AbortCountdown()
    {
        StopAllCoroutines();
        canvas.enabled = false;
    }

    public void Countdown(int seconds, System.Action callback)
    {
        coroutine = StartCoroutine(DoCountdown(seconds, callback));
    }

    public IEnumerator DoCountdown(int seconds, System.Action callback)
    {
        canvas.enabled = true;
        bg.raycastTarget = true;
        bg.color = bgColor;

        source.pitch = 1;

        RectTransform textRect = text.GetComponent<RectTransform>();
        yield return new WaitUntil(() => TransitionUI.doneTransition);
        for (int i = seconds; i > 0; i--)
        {
            text.text = i.ToString();

            source.Play();

            // Each number lasts about one second of unpaused time; paused frames are waited out
            // before elapsed advances, so the shrink animation freezes rather than jumps.
            for (float elapsed = 0; elapsed < 1; elapsed += Time.deltaTime)
            {
                while(WorldControl.isPaused) yield return null;
                textRect.localScale = Vector3.one * shrinkCurve.Evaluate(elapsed);
                yield return null;
            }
        }

        source.pitch = 1.5f;
        source.Play();
        // Clicks pass through once the count ends, while the background is still fading.
        bg.raycastTarget = false;

        for (float elapsed = 0; elapsed < fadeOutTime; elapsed += Time.deltaTime)
        {
            while (WorldControl.isPaused) yield return null;
            Color bgColor = this.bgColor;
            bgColor.a *= fadeOutCurve.Evaluate(elapsed / fadeOutTime);
            bg.color = bgColor;
            yield return null;
        }

        canvas.enabled = false;
        callback();
    }
}
