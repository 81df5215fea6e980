/*
 * Counts a float time budget down each frame while neither its own pause flag nor
 * WorldControl.isPaused is set, and tells WorldControl once when it reaches zero. Time can be set,
 * reset to startTime or adjusted by AddTime. AddTime also takes a label from the children of
 * timeChangePool, reusing an inactive one or instantiating the prefab, and runs its rise-and-fade
 * coroutine on this behaviour. The text turns the bad colour at or below lowTimeThreshold.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class Timer : MonoBehaviour
{
    [Header("//TIMER SHIT")]
    public float startTime;
    public Text textUI;
    public float lowTimeThreshold;
    public UnityEvent OnTimeUp;

    [Header("//UI SHIT")]
    public Canvas canvas;
    public AnimationCurve timeDurationMap;
    public Transform timeChangePool, timeChangePrefab;

    public float timeLeft;

    private WorldControl worldControl;

    void Awake() {
        worldControl = GetComponent<WorldControl>();
    }

    public void Hide() { canvas.enabled = false; }
    public void Show() { canvas.enabled = true; }
    
    /// <summary>
    /// Starts true, so nothing counts down until StartTimer or Resume runs.
    /// </summary>
    private bool isPaused = true;
    
    void Update()
    {

        if(!isPaused && !WorldControl.isPaused) {
            timeLeft -= Time.deltaTime;
            // Clamping and pausing here means TimerUp fires once each time the timer runs out.
            if(timeLeft <= 0f) {
                timeLeft = 0f;
                isPaused = true;
                worldControl.TimerUp();
            }

            if(timeLeft <= lowTimeThreshold)
                UpdateUI();

            textUI.text = GetStringTime(false);
        }

    }

    [ContextMenu("Start Timer")]
    public void StartTimer(){
        ResetTimer();
        Resume();
    }
    
    [ContextMenu("Reset Timer")]
    public void ResetTimer(){
        SetTime(startTime);
    }

    public void AddTime(float amount){
        if(!worldControl.gameActive)
            return;

        // Clamping to zero here does not call TimerUp; that is left to the next unpaused Update.
        timeLeft += amount;

        if(timeLeft < 0f)
            timeLeft = 0f;

        UpdateUI();

        // Zero spawns no label. Example: -2.5 shows "- 2.5s" in the bad colour for timeDurationMap
        // evaluated at 2.5; the format "0.0##" keeps one to three decimals.
        if(amount < 0f)
            SpawnTimeChangeUI("- " + Mathf.Abs(amount).ToString("0.0##") + "s",
                              timeDurationMap.Evaluate(Mathf.Abs(amount)), GlobalColour.bad);

        else if(amount > 0f)
            SpawnTimeChangeUI("+ " + Mathf.Abs(amount).ToString("0.0##") + "s",
                              timeDurationMap.Evaluate(Mathf.Abs(amount)), GlobalColour.good);
    }

    public void SetTime(float time){
        timeLeft = time;
        UpdateUI();
    }

    private void UpdateUI(){
        textUI.text = GetStringTime(false);

        if(timeLeft > lowTimeThreshold)
            textUI.color = GlobalColour.neutral;

        else
            textUI.color = GlobalColour.bad;
    }

    /// <summary>
    /// Example: 5.5 gives "05.500s", or "05.500" with hideSeconds.
    /// </summary>
    public string GetStringTime(bool hideSeconds = false){
        return timeLeft.ToString("00.000") + (hideSeconds? "" : "s");
    }

    [ContextMenu("Pause Timer")]
    public void Pause(){
        StartCoroutine(PauseTimer());
    }

    /// <summary>
    /// Waiting for end of frame lets this frame's Update still count down before the pause and the
    /// final text refresh.
    /// </summary>
    private IEnumerator PauseTimer() {
        yield return new WaitForEndOfFrame();
        isPaused = true;
        textUI.text = GetStringTime(false);
    }

    [ContextMenu("Resume Timer")]
    public void Resume(){

        isPaused = false;
    }

    /////TIME CHANGE ANIM STUFF/////

    void SpawnTimeChangeUI(string text, float duration, Color colour) {
        TimeChangeElement element = FindUIElement();

        element.gameObject.SetActive(true);
        StartCoroutine(element.ShowTimeChange(text, duration, colour));
    }

    /// <summary>
    /// Children deactivate themselves after their animation, so any inactive child is free to
    /// reuse.
    /// </summary>
    TimeChangeElement FindUIElement() {
        for(int i = 0; i < timeChangePool.childCount; i++) {
            if(!timeChangePool.GetChild(i).gameObject.activeSelf) {
                return timeChangePool.GetChild(i).GetComponent<TimeChangeElement>();
            }
        }

        return Instantiate(timeChangePrefab, Vector2.zero, Quaternion.identity,
                           timeChangePool).GetComponent<TimeChangeElement>();
    }
}
