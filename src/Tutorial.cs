/*
 * Runs a scripted tutorial as a chain of coroutines. The dialogue panel slides in while a black
 * backdrop fades to opacity. Each configured bit is then typed out character by character, its
 * callback is invoked, and the sequence waits either for Return or for the static isWaiting flag
 * to clear. Text drawing and panel movement stall while WorldControl.isPaused is set. EndTutorial
 * stops every coroutine on this behaviour and hides the panel either instantly or by animation.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    [HeaderAttribute("//CHARACTER SHIT")]
    public string characterName;
    public Color nameColour, colonColour;

    [HeaderAttribute("//SETTING SHIT")]
    public float moveTime;
    public AnimationCurve moveCurve;
    public Text tutorialText;
    public float drawCharacterTime;
    public float punctuationPause, commaPause;

    [SerializeField]
    private TutorialBit[] tutorialBits;

    [HeaderAttribute("//REFERENCE SHIT")]
    public Image blackBG;
    [Range(0f, 1f)]
    public float opacity;
    //the mask with all of the tutorial thingers
    public Image bg;
    public GameObject prompt;

    private Canvas canvas;

    /// <summary>
    /// One dialogue step; with shouldWait set, the tutorial waits on isWaiting instead of Return.
    /// </summary>
    [Serializable]
    private struct TutorialBit {
        public bool shouldWait;
        [TextArea]
        public string text;
        public UnityEvent callback;
    }

    void Awake() {
        canvas = GetComponent<Canvas>();
    }

    public void StartTutorial() {
        StartCoroutine(DoStartTutorial());
    }

    public IEnumerator DoStartTutorial() {
        tutorialText.text = characterName.Colour(nameColour) + ": ".Colour(colonColour);
        prompt.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        // The fade runs alongside the slide; only the slide is awaited.
        StartCoroutine(ToggleBlackBG(true));
        yield return StartCoroutine(MoveDialogue(true));

        for(int i = 0; i < tutorialBits.Length; i++) {
            prompt.SetActive(false);
            yield return StartCoroutine(DrawText(ParseText(tutorialBits[i].text)));
            // isWaiting is set before the callback runs, so a callback may clear it at once.
            isWaiting = tutorialBits[i].shouldWait;
            tutorialBits[i].callback.Invoke();

            if(isWaiting)
                yield return new WaitUntil(() => { return !isWaiting; });

            else {
                prompt.SetActive(true);
                // The extra frame keeps GetKeyDown, which is true only in the frame of a press,
                // from being read in the same frame the text finished.
                yield return null; //HACK: "fixes" a weird bug lol
                yield return new WaitUntil(() => { return Input.GetKeyDown(KeyCode.Return); });
            }
        }

        yield return StartCoroutine(MoveDialogue(false));
        FindObjectOfType<WorldControl>().TutorialEnd();
    }
    
    public static bool isWaiting;

    public void EndTutorial(bool immediate = false) {
        // This also halts a running DoStartTutorial and any fades or slides in progress.
        StopAllCoroutines();

        if(immediate) {
            bg.fillAmount = 0f;
            canvas.enabled = false;
            blackBG.color = new Color(0f, 0f, 0f, 0f);
        }
        
        else {
            StartCoroutine(MoveDialogue(false));
            if(blackBG.color.a > 0f)
                StartCoroutine(ToggleBlackBG(false));
        }
    }

    string ParseText(string text) {
        return text.Replace("{username}", SaveSystem.Data.username);
    }

    /// <summary>
    /// Writes the name prefix, then reveals one more character per step, pausing after each
    /// character except the last. The pause is commaPause after a comma, punctuationPause after
    /// '!', '.' or '?', and drawCharacterTime otherwise. Empty text shows only the prefix.
    /// </summary>
    IEnumerator DrawText(string text) {
        bool skip = false;

        tutorialText.text = characterName.Colour(nameColour) + ": ".Colour(colonColour);
        yield return null;

        for(int i = 0; i < text.Length; i++) {
            tutorialText.text = characterName.Colour(nameColour) + ": ".Colour(colonColour) + text.Substring(0, i + 1);

            if(i != text.Length - 1) {
                float pauseTime = drawCharacterTime;

                if(text[i] == ',')
                    pauseTime = commaPause;
                else if(text[i] == '!' || text[i] == '.' || text[i] == '?')
                    pauseTime = punctuationPause;

                if(!skip)
                    yield return StartCoroutine(WaitForSeconds(pauseTime));

                // Local wait that does not advance while WorldControl.isPaused is set. Return sets
                // skip, after which the remaining characters are written with no pause.
                IEnumerator WaitForSeconds(float duration) {
                    float elapsed = 0f;
                    while(elapsed < duration) {
                        while(WorldControl.isPaused) { yield return null; }

                        if(Input.GetKeyDown(KeyCode.Return)) { skip = true; yield break; }

                        yield return null;
                        elapsed += Time.deltaTime;
                    }
                }
            }
        }
    }

    ///method for sliding the BG black thingy in and out of existence
    public void ToggleFocus(bool enable) {
        StartCoroutine(ToggleBlackBG(enable));
    }

    IEnumerator ToggleBlackBG(bool enable) {
        // Eases alpha between zero and opacity over moveTime, reversed when disabling, and snaps
        // to the end value after the loop.
        float duration = moveTime;
        AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        Color clear = Color.black;

        for(float t = 0; t < duration; t += Time.deltaTime) {
            float ratio = t / duration;

            if(!enable)
                ratio = 1f - ratio;

            clear.a = opacity * curve.Evaluate(ratio);
            blackBG.color = clear;

            yield return null;
        }

        clear.a = opacity * (enable ? 1 : 0);
        blackBG.color = clear;
    }

    IEnumerator MoveDialogue(bool enter) {
        // The canvas must be on before filling in. It is turned off only after the fill reaches
        // zero and the half-second hold has passed.
        if(enter)
            canvas.enabled = true;

        float elapsed = 0f;
        while(elapsed < moveTime) {
            while(WorldControl.isPaused) { yield return null; }
            //evaluateTime from 0 to 1
            float evalTime = elapsed / moveTime;
            if(!enter)
                evalTime = 1f - evalTime;
            bg.fillAmount = moveCurve.Evaluate(evalTime);

            yield return null;

            elapsed += Time.deltaTime;
        }

        bg.fillAmount = (enter? 1 : 0);
        yield return new WaitForSeconds(0.5f);

        //disable canvas so UI doesn't look weird
        if(!enter)
            canvas.enabled = false;
    }
}
