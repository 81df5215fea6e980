/*
 * Keeps the wallet total across floors and tallies per-category rewards for the current hack.
 * SetupPurse starts a fresh tally and AddMoney accumulates counts. RunScoreSummary pauses the
 * world, reveals each category's count times its multiplier row by row, adds the products into
 * hackTotal, animates them into the wallet and then shows the continue button. Continue picks
 * failure when the wallet is negative, success past the last level, or the hub otherwise, and runs
 * that choice at the swap point of a screen transition. Space skips the remaining animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

public class VirtualCoinPurse : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static member goes through this instance.
    /// </summary>
    public static VirtualCoinPurse control;

    public int totalMoney, startMoney = 100;

    private WorldControl worldControl;

    /// <summary>
    /// Maps each category to its occurrence count for the current hack. It is created by
    /// SetupPurse, so AddMoney needs SetupPurse to run first.
    /// </summary>
    Dictionary<MoneyCategory, int> moneyAccumulation;
    HackConditionsGenerator hackConditionsGenerator;

    void Awake() {
        control = this;

        worldControl = GetComponent<WorldControl>();
        hackConditionsGenerator = GetComponent<HackConditionsGenerator>();

        // Created in code because it is not serialized; Continue adds its listeners here.
        continueEvents = new UnityEvent();

        Reset();
    }

    [Header("//UI REF SHIT")]
    [SerializeField] private Canvas scoreSummaryCanvas;
    [SerializeField] private Text title, prompt;
    [SerializeField] private GameObject subStats;
    [SerializeField] private GameObject[] summaryItems;
    [SerializeField] private Text hackTotalText, walletTotalText;

    [SerializeField] private HubUI hubUI;
    [SerializeField] private EndStateUI endStateUI;

    public Button continueButton;

    bool skip;
    int hackTotal;
    string warning;
    UnityAction callback;
    UnityEvent continueEvents;

    public static void Reset() {
        control.totalMoney = control.startMoney;
    }

    public static void SetupPurse() {
        control.moneyAccumulation = new Dictionary<MoneyCategory, int>();
        control.hackTotal = 0;
    }

    /// <summary>
    /// Counts add up: calling AddMoney(SecondsRemaining, 12) twice leaves 24.
    /// </summary>
    public static void AddMoney(MoneyCategory category, int count = 1){
        if(control.moneyAccumulation.ContainsKey(category)) {
            control.moneyAccumulation[category] += count;
        }
        
        else
            control.moneyAccumulation.Add(category, count);
    }

    public IEnumerator RunScoreSummary(string warning, WorldControl.HackResult hackResult, UnityAction callback) {
        WorldControl.currentView = GameView.ScoreSummary;
        Music.Lowpass(0f, 1300f); //HACK: for the weird music quiet down on "abort" bug

        //need to wait for the music to be set right lol
        yield return null;

        // Other components such as Timer stop counting while this flag is set.
        WorldControl.isPaused = true;

        scoreSummaryCanvas.enabled = true;
        subStats.SetActive(false);
        skip = false;
        prompt.enabled = false;
        hackTotalText.text = "$0";
        walletTotalText.text = FormatMoney(totalMoney);
        continueButton.gameObject.SetActive(false);
        continueButton.interactable = true;

        // Categories are listed in enum order, not insertion order.
        MoneyCategory[] categories = SortCategories();

        //deal with the summary stuff
        for(int i = 0; i < summaryItems.Length; i++) {
            // Rows beyond the category count are hidden. The reveal loop below indexes
            // summaryItems by category, so there must be at least as many rows as categories.
            bool enable = i < categories.Length;
            summaryItems[i].SetActive(enable);

            if(enable) {
                Text[] texts = summaryItems[i].GetComponentsInChildren<Text>();
                foreach(Text t in texts) {
                    t.text = "";
                }
            }
        }

        // Success wins over any fail flag, but the title colour is good only when the result
        // equals Success exactly.
        string text = "";

        //it's a little fucked that this part works, whatever lol
        if(hackResult.Has(WorldControl.HackResult.Success))
            text = "CLEARED";

        else if(hackResult.Has(WorldControl.HackResult.FailCauseTime) &&
                hackResult.Has(WorldControl.HackResult.FailCauseActions))
                text = "OUT OF TIME AND ACTIONS";

        else if(hackResult.Has(WorldControl.HackResult.FailCauseTime))
            text = "OUT OF TIME";

        else if(hackResult.Has(WorldControl.HackResult.FailCauseActions))
            text = "OUT OF ACTIONS";

        title.text = $"FLOOR {worldControl.currentLevel}: {text}".Colour(
                        (hackResult == WorldControl.HackResult.Success) ?
                          GlobalColour.good : GlobalColour.bad);

        // Incremented after the title is set, so the title shows the floor just played.
        if(hackResult == WorldControl.HackResult.Success)
            worldControl.currentLevel++;

        yield return StartCoroutine(SkippableWaitForSeconds(0.5f));
        subStats.SetActive(true);

        for(int i = 0; i < categories.Length; i++) {
  
            if(!skip)
                yield return StartCoroutine(SkippableWaitForSeconds(0.4f));

            // Each row needs name, count and amount Text components on its first three children.
            Text nameText = summaryItems[i].transform.GetChild(0).GetComponent<Text>();
            Text countText = summaryItems[i].transform.GetChild(1).GetComponent<Text>();
            Text amountText = summaryItems[i].transform.GetChild(2).GetComponent<Text>();

            nameText.text = categories[i].MakeEnumReadable<MoneyCategory>();

            //amount of times the thing was accomplished
            int count = moneyAccumulation[categories[i]];
            //the multiplier for the thing
            int multiplier = GetMultiplier(categories[i]);
            //the amount of "total" money accumulated
            int total = count * multiplier;

            float pauseTime = 0.5f;
            bool usesMultiplier = UsesMultiplier(categories[i]);
            
            // Multiplier rows tick once per occurrence at no more than 0.025 s each; for example,
            // a count of 100 gives min(0.025, 1/100) = 0.01 s.
            if(usesMultiplier)
                pauseTime = Mathf.Min(0.025f, (pauseTime + 0.5f) / count);

            // When ticks are shorter than a frame, several run per frame. A pauseTime of 0.01 and
            // a deltaTime of 0.033 give floor(3.3) = 3, so each waited tick is followed by three
            // unwaited ones.
            int ticksWithoutWait = 0;

            // m = 0 shows 0 and adds nothing; each later m adds the multiplier once, so the loop
            // adds count times multiplier. For example, 3 actions at 10 shows $0, $10, $20, $30.
            for(int m = 0; m <= count; m++) {
                // Single-amount rows jump m to 1, add the multiplier once whatever the count, and
                // break after one wait; for example, StealthHack shows $400.
                if(usesMultiplier)
                    countText.text = $"{m} x {multiplier}";
                else
                    m++;

                amountText.text = FormatMoney(m * multiplier);

                if(m != 0)
                    AddToTotal(multiplier);

                if(!skip && (ticksWithoutWait <= 0 || !usesMultiplier))
                    yield return StartCoroutine(SkippableWaitForSeconds(pauseTime));

                if(!usesMultiplier)
                    break;

                if(ticksWithoutWait == 0 && pauseTime < Time.deltaTime) {
                    ticksWithoutWait = Mathf.FloorToInt(Time.deltaTime / pauseTime);
                }
                else if(ticksWithoutWait > 0)
                    ticksWithoutWait--;
            }
        }

        if(!skip)
            yield return StartCoroutine(SkippableWaitForSeconds(0.75f));

        float moveTime = 1f;
        float elapsed = 0f;

        // Counts the wallet up by the hack total over one second. Once skipped, the loop no longer
        // yields and finishes within the frame.
        while(elapsed < moveTime) {
            walletTotalText.text = FormatMoney(totalMoney + Mathf.CeilToInt(
                                               (elapsed / moveTime) * hackTotal));

            if(Input.GetKeyDown(KeyCode.Space))
                skip = true;

            if(!skip)
                yield return null;

            elapsed += Time.deltaTime;
        }

        totalMoney += hackTotal;
        walletTotalText.text = FormatMoney(totalMoney);
        yield return null;

        // Kept for OpenHub, which hands them to the hub.
        this.warning = warning;
        this.callback = callback;

        // Drops listeners left by a previous summary before the button can be pressed again.
        continueEvents.RemoveAllListeners();
        continueButton.gameObject.SetActive(true);
    }

    public void Continue() {
        // Disabled at once so a second click cannot start another transition.
        continueButton.interactable = false;

        // The other two outcomes are removed each time, so only one of failure, success or hub
        // runs. A negative wallet takes priority even after the last floor.
        if(totalMoney < 0) {
            continueEvents.RemoveListener(endStateUI.Success);
            continueEvents.RemoveListener(OpenHub);

            continueEvents.AddListener(endStateUI.Failure);
        }
        else if(worldControl.currentLevel > worldControl.numLevels) {
            continueEvents.RemoveListener(endStateUI.Failure);
            continueEvents.RemoveListener(OpenHub);

            continueEvents.AddListener(endStateUI.Success);
        }

        else {
            continueEvents.RemoveListener(endStateUI.Success);
            continueEvents.RemoveListener(endStateUI.Failure);

            continueEvents.AddListener(OpenHub);
        }

        // These listeners run at the transition's swap point, while the screen is covered.
        continueEvents.AddListener(() => { scoreSummaryCanvas.enabled = false; });
        TransitionUI.Transition(() => { continueEvents.Invoke(); });
    }

    public void OpenHub() {
        scoreSummaryCanvas.enabled = false;
        hubUI.OpenHub(warning, hackConditionsGenerator.currentConditions, callback);
    }

    void AddToTotal(int amount) {
        hackTotal += amount;
        hackTotalText.text = FormatMoney(hackTotal);
    }

    /// <summary>
    /// Example: -250 gives "-$250" in the bad colour; 0 gives "$0" in neutral.
    /// </summary>
    string FormatMoney(int amount) {
        bool isNeg = amount < 0;

        return (((isNeg)? "-$" : "$") + Mathf.Abs(amount))
               .Colour(isNeg ? GlobalColour.bad : GlobalColour.neutral);
    }

    /// <summary>
    /// A Space press sets the shared skip flag, which also cuts short every later wait in the
    /// summary.
    /// </summary>
    IEnumerator SkippableWaitForSeconds(float duration) {
        float elapsed = 0f;

        while(elapsed < duration) {
            if(Input.GetKeyDown(KeyCode.Space))
                skip = true;

            if(skip)
                break;

            yield return null;
            elapsed += Time.deltaTime;
        }
    }

    /// <summary>
    /// Walks enum indices from 0 to the name count minus one, so categories are found only if
    /// MoneyCategory values run from 0 without gaps. The result has one slot per recorded category.
    /// </summary>
    MoneyCategory[] SortCategories() {
        MoneyCategory[] categories = new MoneyCategory[moneyAccumulation.Count];

        int j = 0;

        for(int i = 0; i < System.Enum.GetNames(typeof(MoneyCategory)).Length; i++) {
            if(moneyAccumulation.ContainsKey((MoneyCategory)i)) {
                categories[j] = (MoneyCategory)i;
                j++;
            }
        }

        return categories;
    }

    int GetMultiplier(MoneyCategory category) {
        switch(category) {
            case MoneyCategory.ActionsRemaining: return 10;
            case MoneyCategory.SecondsRemaining: return 10;

            case MoneyCategory.InvisibleNodeInfection: return 10;
            case MoneyCategory.ThrillSeekers: return 1;
            
            case MoneyCategory.StealthHack: return 400;

            case MoneyCategory.LastSecond: return 50;
            case MoneyCategory.CloseCall: return 100;

            // Negated so each intact node subtracts the current penalty from the hack total.
            case MoneyCategory.NodesLeftIntactPenalty:
                return -hackConditionsGenerator.currentConditions.nodeRemainPenalty;
        }

        // Unlisted categories count as 1.
        return 1;
    }

    /// <summary>
    /// Per-occurrence categories; all others show a single amount.
    /// </summary>
    bool UsesMultiplier(MoneyCategory category) {
        switch(category) {
            //these are counted things that get their reward/punishment per occurrence
            case MoneyCategory.ActionsRemaining:
            case MoneyCategory.SecondsRemaining:
            case MoneyCategory.InvisibleNodeInfection:
            case MoneyCategory.ThrillSeekers:
            case MoneyCategory.NodesLeftIntactPenalty:

                return true;
        }

        return false;
    }
}
