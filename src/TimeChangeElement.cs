/*
 * Animates a pooled text label that rises by moveCurve scaled by height and fades by fadeCurve
 * over a given duration. It then deactivates itself so the pool can reuse it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TimeChangeElement : MonoBehaviour
{
    public AnimationCurve fadeCurve, moveCurve;
    public float height;

    private Text text;
    private RectTransform rt;

    void Awake() {
        text = GetComponent<Text>();
        rt = GetComponent<RectTransform>();
    }

    public IEnumerator ShowTimeChange(string timeString, float duration, Color colour) {
        rt.anchoredPosition = Vector2.zero;
        Color tempColour = colour;

        float elapsed = 0f;
        while (elapsed < duration) {
            float evalTime = elapsed / duration;
            rt.anchoredPosition = Vector2.up * moveCurve.Evaluate(evalTime) * height;
            // Only alpha is replaced each frame; the RGB of the passed colour is kept.
            tempColour.a = fadeCurve.Evaluate(evalTime);
            text.text = timeString.Colour(tempColour);
            yield return null;
            elapsed += Time.deltaTime;
        }

        gameObject.SetActive(false);
    }
}
