/*
 * End-of-run screen. Success or Failure sets the view, colours a tower image and its fill by
 * outcome, fills in the title and stats, and then types out a blurb one character at a time.
 * Pressing Space during any wait skips the rest of the typing, after which the continue and stats
 * buttons appear. Continue disables itself and, through TransitionUI, hides this canvas and sets
 * up the login UI. The stats are built once per result and shown by ToggleStats through the
 * background fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndStateUI : MonoBehaviour
{
    public Text title;
    public Text blurbText;

    public float textSpeed = 0.06f;
    public float periodPauseTime = 0.5f;

    public Image tower;
    public Image towerFill;

    public Button continueButton;
    public Button statsButton;

    [TextArea] public string successText;
    [TextArea] public string failText;

    [Space] public LoginUI loginUI;

    [Space] public Image statsBG;
    public Text statsButtonText;
    public Text statsText;
    public Text modsLeft;
    public Text modsRight;

    WorldControl worldControl;
    VirtualCoinPurse coinPurse;
    Canvas canvas;

    void Awake()
    {
        worldControl = FindObjectOfType<WorldControl>();
        coinPurse = FindObjectOfType<VirtualCoinPurse>();
        canvas = GetComponent<Canvas>();
    }

    [ContextMenu("Success")]
    public void Success()
    {
        WorldControl.currentView = GameView.EndScreen;
        
        continueButton.interactable = true;
        tower.color = towerFill.color = GlobalColour.good;
        towerFill.fillAmount = 1;
        title.text = "MONEY'SURANCE CORP TOWER HACKED";
        SetupStats();
        StartCoroutine(WriteText(successText));
    }

    [ContextMenu("Failure")]
    public void Failure()
    {
        WorldControl.currentView = GameView.EndScreen;
        
        continueButton.interactable = true;
        tower.color = towerFill.color = GlobalColour.bad;
        // The fill is the share of floors cleared: with currentLevel 4 and numLevels 10, 3 floors
        // give 0.3.
        towerFill.fillAmount = (float)(worldControl.currentLevel - 1) / worldControl.numLevels;
        // Floors hacked is currentLevel - 1, so FLOOR is singular only when currentLevel is 2.
        title.text = $"OUT OF MONEY. {worldControl.currentLevel - 1} FLOOR{(worldControl.currentLevel == 2 ? "" : "S")} HACKED OF {worldControl.numLevels}";
        SetupStats();
        StartCoroutine(WriteText(failText));
    }

    public void SetupStats()
    {
        isShowingStats = false;
        statsBG.fillAmount = 0;
        statsButtonText.text = "SHOW STATS";

        statsText.text = "STATS".Colour(Color.white);
        // A negative total is shown as "-$" plus its absolute value, so -50 appears as -$50.
        statsText.text += $"\n\nTOTAL MONEY: {(coinPurse.totalMoney < 0 ? "-" : "")}${Mathf.Abs(coinPurse.totalMoney)}\nFLOORS HACKED: {worldControl.currentLevel - 1}\nNODES INFECTED: {WorldControl.totalNodesHacked}";

        var array = worldControl.modsPurchased.GetArray<ModType>();
        modsLeft.text = modsRight.text = "";
        // The first seven mods go in the left column and the rest in the right.
        for (int i = 0; i < Mathf.Min(array.Length, 7); i++)
        {
            modsLeft.text += array[i].MakeEnumReadable().ToUpper() + "\n";
        }
        for (int i = 7; i < array.Length; i++)
        {
            modsRight.text += array[i].MakeEnumReadable().ToUpper() + "\n";
        }
    }

    bool isShowingStats;
    public void ToggleStats()
    {
        isShowingStats = !isShowingStats;
        statsButtonText.text = (isShowingStats ? "HIDE" : "SHOW") + " STATS";
        // Shows or hides the stats panel by setting its background fill to full or empty.
        statsBG.fillAmount = isShowingStats ? 1 : 0;
    }

    public void Continue()
    {
        continueButton.interactable = false;
        TransitionUI.Transition(() =>
        {
            canvas.enabled = false;
            loginUI.Setup();
        });
    }

    bool skip;

    IEnumerator WriteText(string text)
    {
        // The canvas is enabled here rather than in Success or Failure, so it appears as the
        // typing starts.
        GetComponent<Canvas>().enabled = true;

        skip = false;
        continueButton.gameObject.SetActive(false);
        statsButton.gameObject.SetActive(false);
        blurbText.text = "";
        yield return SkippableWaitForSeconds(textSpeed);
        for (int i = 0; i < text.Length; i++)
        {
            blurbText.text = text.Substring(0, i + 1);
            // Periods, exclamation marks and newlines pause for periodPauseTime; other characters
            // pause for textSpeed.
            float delay = text[i] == '.' || text[i] == '\n' || text[i] == '!' ? periodPauseTime : textSpeed;
            // After a skip, each remaining character is added without yielding, so the rest of the
            // text appears within the same frame.
            if (!skip) yield return SkippableWaitForSeconds(delay);
        }
        continueButton.gameObject.SetActive(true);
        statsButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Waits the given seconds frame by frame, ending early and setting skip when Space is pressed.
    /// </summary>
    IEnumerator SkippableWaitForSeconds(float duration)
    {
        float elapsed = 0;
        while (elapsed < duration)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                skip = true;
                yield break;
            }
            yield return null;
            elapsed += Time.deltaTime;
        }
    }
}
