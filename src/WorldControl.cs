/*
 * Runs each level and the run as a whole. OnLogin resets run-wide state and calls StartGame.
 * StartGame clears pooled waves, builds the map and sets the timer, actions and scanners from the
 * current HackConditions; after a three-count it calls PlayGame to begin play. While gameActive,
 * Update reads mode keys and clicks, either spawning a pooled search wave or breaching the clicked
 * node. Public methods such as ConsumeAction, OnNodeInfected, TimerUp, MakeVirusWave and the
 * security methods update the level as play goes on. When actions or time run out, or every node
 * is infected, WaitForWaves lets active waves finish before WinRun or LoseRun shows the score
 * summary, whose callback is StartGame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// StartGame sets currentView to Game, and Update only handles Space and Escape in that view.
/// </summary>
public enum GameView { MainMenu, Game, Settings, ScoreSummary, Hub, EndScreen}

public class WorldControl : MonoBehaviour
{
    /// <summary>
    /// Static, so it holds one value shared by every instance.
    /// </summary>
    public static GameView currentView;
    public int currentLevel = 1;
    /// <summary>
    /// Counts infections across all levels of a run; OnLogin sets it back to zero.
    /// </summary>
    public static int totalNodesHacked;

    [Header("//GAME STATE SHIT")]
    public bool gameActive;
    /// <summary>
    /// Static so Wave.Grow can read it; while true, waves freeze and clicks, mode keys and
    /// cooldowns stop.
    /// </summary>
    public static bool isPaused;
    public int numLevels;
    [SerializeField] private WaveType currentWave;
    /// <summary>
    /// Only seeds numActionsLeft in Awake; StartGame overwrites that from the level's conditions.
    /// </summary>
    public int numActions;
    public int numActionsLeft;
    public SecurityState securityState;
    public bool hasBeenDetected;
    /// <summary>
    /// Bit flags tested with MultiEnumHelper.Has; OnLogin clears them all.
    /// </summary>
    [MultiEnum] public ModType modsPurchased;
    public bool inTutorial;

    [Header("//SETTINGS SHIT")]
    public float timeGainedFromSecurityNode;
    public float searchCost;
    public float infectCost;
    public float searchCooldown;
    [Space]
    public float virusWaveInfectMaxSize;
    public float virusWaveBreachMaxSize;
    public float modBoostedVirusSize;
    public float virusWaveDuration;
    public float searchWaveMaxSize;
    public float clairvoyanceSearchWaveSize;
    public float searchWaveDuration;
    public LayerMask nodeMask;

    [Header("//SECURITY DETECTION SHIT")]
    public Color defaultColour;
    public Color chillColour;
    public Color alertColour;

    [Header("//REFERENCE SHIT")]
    public Music music;
    public Tutorial tutorial;
    public Transform searchWavePool;
    public Transform searchWavePrefab;
    public Transform virusWavePool;
    public Transform virusWavePrefab;
    public BounceScanner scanner1;
    public BounceScanner scanner2;
    public CircleDrawer circleDrawer;
    public SpriteRenderer borderRenderer;
    public Text infoText;
    public Text subStatsText;
    public GameObject pauseOverlay;
    public ShopUI shop;
    LoginUI loginUI;

    private Camera mainCam;
    private MapControl mapControl;
    private Timer timer;
    private MessageControl messageControl;
    [HideInInspector]
    public HackConditionsGenerator hackConditionsGenerator;
    private HackCountdown countdown;

    private int numNodesInfected;

    [Header("//WAVE MODE SHIT")]
    public Text waveModeUIText;

    /// <summary>
    /// The timer value seen in the previous LateUpdate, used to spot the frame the timer crosses
    /// the panic threshold.
    /// </summary>
    private float timeLastFrame;

    private enum WaveType { Search, Virus }

    /// <summary>
    /// Non-null while an end-of-level wait runs; the checks on it stop a second wait starting when
    /// actions, time or full infection end the level close together.
    /// </summary>
    private Coroutine waitingForWavesCoroutine;

    /// <summary>
    /// Counts down in LateUpdate; a search click is ignored until it reaches zero or below.
    /// </summary>
    private float searchCooldownLeft;

    /// <summary>
    /// The BiggerBoat mod swaps in the boosted diameter for the infect aim circle.
    /// </summary>
    public float VirusBreachSize
    {
        get
        {
            if (MultiEnumHelper.Has(modsPurchased, ModType.BiggerBoat))
                return modBoostedVirusSize;
            else
                return virusWaveBreachMaxSize;
        }
    }

    /// <summary>
    /// The Clairvoyance mod swaps in its own diameter for search waves and their aim circle.
    /// </summary>
    public float SearchWaveSize
    {
        get
        {
            if (MultiEnumHelper.Has(modsPurchased, ModType.Clairvoyance))
                return clairvoyanceSearchWaveSize;
            else
                return searchWaveMaxSize;
        }
    }

    /// <summary>
    /// Set by the Tutorial* methods. Each is cleared, and Tutorial.isWaiting released, when the
    /// player first does the matching action.
    /// </summary>
    private bool tutorialLearningSearch = false;
    private bool tutorialLearningToggleMode = false;
    private bool tutorialLearningInfect = false;

    private void Awake()
    {
        // Loading first means doneTutorial holds the saved value when OnLogin reads it.
        SaveSystem.Load();

        mapControl = GetComponent<MapControl>();
        loginUI = FindObjectOfType<LoginUI>();
        timer = GetComponent<Timer>();
        messageControl = FindObjectOfType<MessageControl>();
        hackConditionsGenerator = GetComponent<HackConditionsGenerator>();
        countdown = GetComponent<HackCountdown>();
        mainCam = Camera.main;
        numActionsLeft = numActions;
    }

    public void OpenLinkToEllavik()
    {
        Application.OpenURL("https://twitter.com/dev_one");
    }
    public void OpenLinkToTaltaren()
    {
        Application.OpenURL("https://twitter.com/dev_two");
    }

    /// <summary>
    /// The tutorial is forced while doneTutorial is false, whatever the tutorial argument says.
    /// </summary>
    public void OnLogin(bool tutorial)
    {
        inTutorial = tutorial || !SaveSystem.Data.doneTutorial;
        if (inTutorial)
            this.tutorial.StartTutorial();

        // Run-wide state (counts, level, money, conditions, mods, shop, music) resets here;
        // StartGame resets only per-level state.
        totalNodesHacked = 0;
        currentLevel = 1;
        VirtualCoinPurse.Reset();
        hackConditionsGenerator.Setup(numLevels);
        MultiEnumHelper.RemoveAll(ref modsPurchased);
        shop.ResetShop();
        Music.ResetMusic();

        // This test comes to the same value as inTutorial above, so tutorial runs go through
        // StartTutorial, which also blocks quitting.
        if (!SaveSystem.Data.doneTutorial || inTutorial)
            StartTutorial();
        else
            StartGame();
    }

    public void StartTutorial()
    {
        inTutorial = true;
        QuitGame.canQuit = false;
        tutorialLearningSearch = tutorialLearningToggleMode = tutorialLearningInfect = false;
        StartGame();
    }

    /// <summary>
    /// Called at login and as the score-summary callback after every level, so it resets all
    /// per-level state without touching run-wide values.
    /// </summary>
    public void StartGame()
    {
        currentView = GameView.Game;

        VirtualCoinPurse.SetupPurse();
        hasBeenDetected = false;
        HackConditions condition = hackConditionsGenerator.currentConditions;

        // Returning pooled waves from the last level stops them growing or colliding on the new
        // map.
        for (int i = 0; i < searchWavePool.childCount; i++)
            searchWavePool.GetChild(i)?.GetComponent<Wave>()?.DestroyWave();

        for (int i = 0; i < virusWavePool.childCount; i++)
            virusWavePool.GetChild(i)?.GetComponent<Wave>()?.DestroyWave();

        StartCoroutine(mapControl.GenerateMap());

        // ThrillSeeker fixes the start time at 10 s. The tutorial check comes after it, so the
        // tutorial always gets 45 s.
        if(MultiEnumHelper.Has(modsPurchased, ModType.ThrillSeeker))
            timer.startTime = 10;
        else
            timer.startTime = condition.startTime;

        if (inTutorial)
            timer.startTime = 45;

        timer.ResetTimer();

        numNodesInfected = 0;

        numActionsLeft = condition.numActions;
        currentWave = WaveType.Search;

        securityState = SecurityState.JustVibing;

        isPaused = false;
        pauseOverlay.SetActive(false);

        if (inTutorial)
        {
            scanner1.gameObject.SetActive(false);
            scanner2.gameObject.SetActive(false);
            timer.Hide();
        }
        else
        {
            timer.Show();
            if (!scanner1.gameObject.activeSelf)
                scanner1.gameObject.SetActive(true);

            // The scanner bounds are centred on the origin and sized to the map, matching the
            // mouse offset in Update.
            scanner1.StartScanning(new Bounds(Vector3.zero, mapControl.mapSize), condition.scannerSpeed);

            // The second scanner runs only when the conditions ask for two; otherwise it is
            // hidden.
            if (condition.numScanners == 2)
            {
                if (!scanner2.gameObject.activeSelf)
                    scanner2.gameObject.SetActive(true);
                scanner2.StartScanning(new Bounds(Vector3.zero, mapControl.mapSize), condition.scannerSpeed);
            }
            else if (scanner2.gameObject.activeSelf)
                scanner2.gameObject.SetActive(false);
        }

        // The aim circle stays at zero radius during the countdown; PlayGame gives it the search
        // radius.
        circleDrawer.SetRadius(0, true);

        UpdateInformation();

        borderRenderer.color = GlobalColour.defualtNode;

        // In the tutorial no countdown runs, so PlayGame is not called from here; the Tutorial*
        // methods enable play instead.
        timer.Pause();
        if (!inTutorial)
            countdown.Countdown(3, PlayGame);
    }

    private void PlayGame()
    {
        // Re-enables quitting, which StartTutorial turns off.
        QuitGame.canQuit = true;

        timer.StartTimer();
        // Seeding with the current time keeps the panic check in LateUpdate from firing on the
        // first frame.
        timeLastFrame = timer.timeLeft;
        circleDrawer.SetRadius(SearchWaveSize / 2, false);
        gameActive = true;
        Music.Resume();
        Music.Lowpass(0, 10000);
    }

    private void Update()
    {
        // Escape skips the tutorial; this check runs before the gameActive check, so it works even
        // while play is off.
        if (inTutorial && Input.GetKeyDown(KeyCode.Escape) && currentView == GameView.Game)
            TutorialEnd();

        if (Input.GetKeyDown(KeyCode.Space) && currentView == GameView.Game)
            Pause(!isPaused);

        if (!gameActive)
            return;

        if (!isPaused)
        {
            // Key 1 picks infect and key 2 picks search; each also resizes the aim circle to
            // match.
            if (Input.GetKeyDown(KeyCode.Alpha1) && currentWave != WaveType.Virus)
            {
                circleDrawer.SetRadius(VirusBreachSize / 2, false);
                currentWave = WaveType.Virus;

            }
            else if (Input.GetKeyDown(KeyCode.Alpha2) && currentWave != WaveType.Search)
            {
                circleDrawer.SetRadius(SearchWaveSize / 2, false);
                currentWave = WaveType.Search;

            }
            else if (Input.GetKeyDown(KeyCode.Tab))
            {
                if (inTutorial && tutorialLearningToggleMode)
                {
                    Tutorial.isWaiting = false;
                    tutorialLearningToggleMode = false;
                }

                // Tab cycles the two modes: Search (0) goes to (0+1)%2 = 1, Virus, and Virus goes
                // to (1+1)%2 = 0.
                currentWave = (WaveType)((((int)currentWave) + 1) % 2);

                if (currentWave == WaveType.Search)
                    circleDrawer.SetRadius(SearchWaveSize / 2, false);
                else
                    circleDrawer.SetRadius(VirusBreachSize / 2, false);
            }
        }
        // The mode label is refreshed every active frame, including while paused.
        switch (currentWave)
        {
            case WaveType.Search:
                waveModeUIText.text = "<Color=#555555>INFECT</Color>  [SEARCH]";
                break;

            case WaveType.Virus:
                waveModeUIText.text = "[INFECT]  <Color=#555555>SEARCH</Color> ";
                break;
        }

        // Offsetting by half the map size maps a map centred on the origin to the range
        // 0..mapSize. With a 20×10 map, world point (-10,-5) becomes (0,0), and the check below
        // keeps clicks inside it.
        Vector2 mousePos = (Vector2)mainCam.ScreenToWorldPoint(Input.mousePosition) + mapControl.mapSize / 2;

        if (mousePos.x >= 0 && mousePos.y >= 0 && mousePos.x <= mapControl.mapSize.x && mousePos.y <= mapControl.mapSize.y)
        {
            // Either mouse button acts. During a search cooldown the click falls through both
            // branches and does nothing.
            if ((Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) && numActionsLeft > 0 && !isPaused)
            {
                if (currentWave == WaveType.Search && searchCooldownLeft <= 0)
                {
                    SpawnSearchWave();
                }
                else if (currentWave == WaveType.Virus)
                {
                    // The node test uses the unshifted world point. This method spends no action
                    // on an infect click and leaves that to Node.Breach.
                    GameObject hit = Physics2D.OverlapPoint(mainCam.ScreenToWorldPoint(Input.mousePosition), nodeMask)?.gameObject;
                    if(hit != null)
                        hit.GetComponent<Node>().Breach();
                }
            }
        }
    }

    private void LateUpdate()
    {
        // Check for panic mod
        if (!gameActive || isPaused)
            return;

        // Panic fires once as the timer crosses 3 s. A previous value of 3.02 with 2.99 now
        // triggers it; the next frame's 2.97 does not, because the previous value is no longer
        // above 3.
        if (MultiEnumHelper.Has(modsPurchased, ModType.Panic))
        {
            float panicTime = 3;

            if(timeLastFrame > panicTime && timer.timeLeft <= panicTime)
                mapControl.OnPanicInvoked();
        }

        timeLastFrame = timer.timeLeft;

        // The cooldown only runs down while play is active and unpaused.
        if(searchCooldownLeft > 0)
            searchCooldownLeft -= Time.deltaTime;
    }

    private void SpawnSearchWave()
    {
        if (inTutorial && tutorialLearningSearch)
        {
            Tutorial.isWaiting = false;
            tutorialLearningSearch = false;
        }
        CameraControl.Shake(0.04f, 1, 0.3f);
        searchCooldownLeft = searchCooldown;
        Vector2 mousePos = (Vector2)mainCam.ScreenToWorldPoint(Input.mousePosition);

        SearchWave searchWave = null;

        // Reuses the first inactive pooled wave; a new one is instantiated only when every pooled
        // wave is active.
        for (int i = 0; i < searchWavePool.childCount; i++)
        {
            if (!searchWavePool.GetChild(i).gameObject.activeSelf)
            {
                searchWave = searchWavePool.GetChild(i).GetComponent<SearchWave>();
                break;
            }
        }

        if (searchWave == null)
            searchWave = Instantiate(searchWavePrefab, mousePos, Quaternion.identity, searchWavePool).GetComponent<SearchWave>();

        // QuickSearch halves the wave's duration, so the wave grows and fades twice as fast.
        searchWave.InitWave(mousePos, SearchWaveSize, searchWaveDuration / (MultiEnumHelper.Has(modsPurchased, ModType.QuickSearch) ? 2 : 1));
        // Spends one action; hitting zero here can end the level.
        ConsumeAction(searchCost, true);
    }

    public void Pause(bool pause)
    {
        isPaused = pause;
        pauseOverlay.SetActive(pause);
        // Music.Lowpass gets 1300 while paused and 10000 on resume, the same value PlayGame uses.
        if (pause)
            Music.Lowpass(0, 1300);
        else
            Music.Lowpass(0, 10000);
    }

    public void ReturnToMainMenu()
    {
        // All the teardown runs inside the transition callback, so the level stays as it is until
        // the transition calls it.
        TransitionUI.Transition(() => {
            countdown.AbortCountdown();
            if (currentView == GameView.Game && inTutorial)
                tutorial.EndTutorial(true);

            gameActive = false;
            pauseOverlay.SetActive(false);
            loginUI.Setup();
        });
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Losing focus pauses the game only during active play, not during countdowns or
        // end-of-level waits.
        if (!focusStatus && gameActive)
        {
            Pause(true);
        }
    }

    public void MakeVirusWave(Vector2 pos, float maxDist)
    {
        Transform InstantiateWave()
        {
            return Instantiate(virusWavePrefab, pos, Quaternion.identity, virusWavePool);
        }

        if (inTutorial && tutorialLearningInfect)
        {
            Tutorial.isWaiting = false;
            tutorialLearningInfect = false;
        }

        Transform vWave = null;

        // With an empty pool a wave is made at once. Otherwise the first inactive child is
        // reactivated, and a new wave is made only once the last child is found active too.
        if (virusWavePool.childCount == 0)
            vWave = InstantiateWave();
        else
            for (int i = 0; i < virusWavePool.childCount; i++)
            {
                vWave = virusWavePool.GetChild(i);
                if (!vWave.gameObject.activeSelf)
                {
                    vWave.gameObject.SetActive(true);
                    break;
                }
                else if (i == virusWavePool.childCount - 1)
                {
                    vWave = InstantiateWave();
                    break;
                }
            }

        // The duration is always virusWaveDuration; the size comes from the caller.
        vWave.GetComponent<VirusWave>().InitWave(pos, maxDist, virusWaveDuration);
    }

    public void ConsumeAction()
    {
        ConsumeAction(infectCost);
    }

    /// <summary>
    /// In the tutorial the count stops at zero and never ends the level.
    /// </summary>
    public void ConsumeAction(float cost, bool search = false)
    {
        if (inTutorial && numActionsLeft == 0)
            return;

        numActionsLeft--;
        UpdateInformation();

        // At zero actions the timer stops and waves finish first. The colour passed in is chosen
        // now: good only if every node is already infected.
        if (numActionsLeft == 0 && waitingForWavesCoroutine == null && !inTutorial)
        {
            timer.Pause();
            waitingForWavesCoroutine = StartCoroutine(WaitForWaves(DetermineEdgeWinState, numNodesInfected == mapControl.numNodes ? GlobalColour.good : GlobalColour.bad));
        }
    }

    public void TimerUp()
    {
        if (inTutorial)
            return;

        // Trade swaps an action for time while more than one remains. At time-up with 3 actions,
        // that leaves 2 actions and 2 more seconds, and play resumes; with 1 action the level
        // ends.
        if(MultiEnumHelper.Has(modsPurchased, ModType.Trade) && numActionsLeft > 1)
        {
            numActionsLeft--;
            UpdateInformation();
            timer.AddTime(2);
            timer.Resume();
            return;
        }

        if (waitingForWavesCoroutine == null)
            waitingForWavesCoroutine = StartCoroutine(WaitForWaves(DetermineEdgeWinState, numNodesInfected == mapControl.numNodes ? GlobalColour.good : GlobalColour.bad));
    }

    public void OnNodeInfected()
    {
        numNodesInfected++;
        totalNodesHacked++;

        // ThrillSeeker adds 0.1 s for each infected node.
        if (MultiEnumHelper.Has(modsPurchased, ModType.ThrillSeeker))
            timer.AddTime(0.1f);

        UpdateInformation();

        if (numNodesInfected == mapControl.numNodes)
        {
            if (inTutorial)
                return;

            timer.Pause();
            // If a wait has already begun, for example on the last action while the final wave
            // still spreads, only the colour turns good. Its DetermineEdgeWinState then sees full
            // infection and calls WinRun.
            if (waitingForWavesCoroutine == null)
                waitingForWavesCoroutine = StartCoroutine(WaitForWaves(WinRun, GlobalColour.good));
            else
                SetNodesColour(GlobalColour.good);
        }
    }

    public void OnSecurityNodeInfected()
    {
        // An inactive game here means an end-of-level wait is running. StopAllCoroutines cancels
        // it, along with every other coroutine started on this component, and play resumes with
        // node colours restored.
        if(!gameActive)
        {
            StopAllCoroutines();
            waitingForWavesCoroutine = null;
            for (int i = 0; i < mapControl.nodePool.childCount; i++)
                mapControl.nodePool.GetChild(i).GetChild(0).GetComponent<Node>().ResetColour();

            gameActive = true;
            isPaused = false;
            timer.Resume();
        }

        borderRenderer.color = GlobalColour.good;
        securityState = SecurityState.SuperChill;
        // ThrillSeeker sets the bonus at 10 s instead of timeGainedFromSecurityNode.
        timer.AddTime(MultiEnumHelper.Has(modsPurchased, ModType.ThrillSeeker) ? 10 : timeGainedFromSecurityNode);
        scanner1.SetSpeed(SecurityState.SuperChill);

        if (hackConditionsGenerator.currentConditions.numScanners == 2)
            scanner2.SetSpeed(SecurityState.SuperChill);
    }

    /// <summary>
    /// StartGame sets JustVibing; the security node sets SuperChill and AlertSecurity sets the
    /// third state. Scanners and border colours follow this state.
    /// </summary>
    public enum SecurityState { SuperChill, JustVibing, AAAAAAAAAAAAAAA }

    public void AlertSecurity()
    {
        borderRenderer.color = GlobalColour.bad;
        securityState = SecurityState.AAAAAAAAAAAAAAA;
        scanner1.SetSpeed(SecurityState.AAAAAAAAAAAAAAA);

        if (hackConditionsGenerator.currentConditions.numScanners == 2)
            scanner2.SetSpeed(SecurityState.AAAAAAAAAAAAAAA);

        // Detection remains set until the next StartGame and blocks the SilenceBonus payout.
        hasBeenDetected = true;
    }

    private void SetSubStatsText()
    {
        subStatsText.text = $"{numNodesInfected}/{mapControl.numNodes} Infected - Time Left: {timer.GetStringTime()} -  {numActionsLeft} Actions Left";
    }

    private void UpdateInformation()
    {
        // Rounds up: 1 of 3 nodes is 33.3, shown as 34%. The moves line turns to the bad colour at
        // 5 or fewer.
        int percent = Mathf.CeilToInt(((float)numNodesInfected / mapControl.numNodes) * 100);

        infoText.text = $"FLOOR {currentLevel}" + 
            $"\n\nMONEY:\n${VirtualCoinPurse.control.totalMoney}" + 
            $"\n\nInfected\n{numNodesInfected}/{mapControl.numNodes}\n{percent}%" +
            "\n\n" + ("Moves left\n" + numActionsLeft).Colour(numActionsLeft <= 5 ? GlobalColour.bad : GlobalColour.neutral);
    }

    private void DetermineEdgeWinState()
    {
        if (numNodesInfected == mapControl.numNodes)
        {
            WinRun();
        }
        else
        {
            LoseRun();
        }
    }

    private void LoseRun()
    {
        // The penalty counts the nodes left uninfected.
        VirtualCoinPurse.AddMoney(MoneyCategory.NodesLeftIntactPenalty, mapControl.numNodes - numNodesInfected);
        if (!hasBeenDetected && MultiEnumHelper.Has(modsPurchased, ModType.SilenceBonus))
            VirtualCoinPurse.AddMoney(MoneyCategory.StealthHack, 1);

        SetSubStatsText();

        // Both fail flags can be set. The time flag needs timeLeft to be exactly 0.
        WorldControl.HackResult result = 0;
        if (timer.timeLeft == 0)
            MultiEnumHelper.Add(ref result, WorldControl.HackResult.FailCauseTime);
        if (numActionsLeft == 0)
            MultiEnumHelper.Add(ref result, WorldControl.HackResult.FailCauseActions);

        // LoseRun does not call NextLevel, so the StartGame callback replays with the same
        // conditions.
        TransitionUI.Transition(()=> { StartCoroutine(VirtualCoinPurse.control.RunScoreSummary(null, result, StartGame)); });
    }

    /// <summary>
    /// Bit values so MultiEnumHelper can combine fail causes.
    /// </summary>
    [System.Flags]
    public enum HackResult
    {
        Success = 1,
        FailCauseTime = 2,
        FailCauseActions = 4
    }

    private void WinRun()
    {
        VirtualCoinPurse.AddMoney(MoneyCategory.ActionsRemaining, numActionsLeft);
        VirtualCoinPurse.AddMoney(MoneyCategory.SecondsRemaining, (int)timer.timeLeft);
        if (MultiEnumHelper.Has(modsPurchased, ModType.ThrillSeeker))
            VirtualCoinPurse.AddMoney(MoneyCategory.ThrillSeekers, Mathf.RoundToInt(timer.timeLeft * 100 / 5));
        if (numActionsLeft <= 1 && MultiEnumHelper.Has(modsPurchased, ModType.CloseCallBonus))
            VirtualCoinPurse.AddMoney(MoneyCategory.CloseCall, 1);
        if (timer.timeLeft <= 1 && MultiEnumHelper.Has(modsPurchased, ModType.LastSecondBonus))
            VirtualCoinPurse.AddMoney(MoneyCategory.LastSecond, 1);
        if (!hasBeenDetected && MultiEnumHelper.Has(modsPurchased, ModType.SilenceBonus))
            VirtualCoinPurse.AddMoney(MoneyCategory.StealthHack, 1);

        string warning = null;
        // On the final level no next level is made and the warning stays null.
        if (currentLevel < numLevels)
            warning = hackConditionsGenerator.NextLevel();

        SetSubStatsText();

        TransitionUI.Transition(()=> { StartCoroutine(VirtualCoinPurse.control.RunScoreSummary(warning, WorldControl.HackResult.Success, StartGame)); });
    }

    /// <summary>
    /// Returns a fraction from 0 to 1, not a percent: 3 of 12 nodes gives 0.25.
    /// </summary>
    public float GetNodeInfectPercent()
    {
        return (float)numNodesInfected / mapControl.numNodes;
    }

    public void SetNodeColour()
    {
        if (securityState == SecurityState.JustVibing)
            borderRenderer.color = GlobalColour.defualtNode;

        // Starts at 1 to skip child 0, which SetSecurityColour treats as the security node.
        for (int i = 1; i < mapControl.nodePool.childCount; i++)
            mapControl.nodePool.GetChild(i).GetChild(0).GetComponent<Node>().SetColour(GlobalColour.defualtNode);
    }

    public void SetSecurityColour()
    {
        mapControl.nodePool.GetChild(0).GetChild(0).GetComponent<Node>().SetColour(GlobalColour.securityNode);
    }

    public void SetGoodColour()
    {
        // The border changes only if the security state still matches.
        if (securityState == SecurityState.SuperChill)
            borderRenderer.color = GlobalColour.good;

    }

    public void SetBadColour()
    {
        if (securityState == SecurityState.AAAAAAAAAAAAAAA)
            borderRenderer.color = GlobalColour.bad;
    }

    public void TutorialLearnSearchWave()
    {
        // Turns play on without a countdown so the tutorial can teach searching.
        circleDrawer.SetRadius(SearchWaveSize / 2, false);
        gameActive = true;
        isPaused = false;
        tutorialLearningSearch = true;
    }

    public void TutorialLearnInfect()
    {
        tutorialLearningInfect = true;
    }

    public void TutorialLearnToggleMode()
    {
        tutorialLearningToggleMode = true;
    }

    public void TutorialShowScanner()
    {
        scanner1.gameObject.SetActive(true);
        // Only the first scanner is shown in the tutorial.
        scanner1.StartScanning(new Bounds(Vector3.zero, mapControl.mapSize), hackConditionsGenerator.currentConditions.scannerSpeed);
    }

    public void TutorialSetGameActive(bool active)
    {
        gameActive = active;
    }

    public void TutorialEnd()
    {
        // Saving doneTutorial first makes OnLogin(false) below choose a normal run.
        SaveSystem.Data.doneTutorial = true;
        SaveSystem.Save();
        tutorial.EndTutorial(false);
        music.StopMainMenuMusic(3);
        // StartGame runs first, then OnLogin(false) resets run state and, with the tutorial done,
        // calls StartGame again for a normal run.
        TransitionUI.Transition(()=> { 
            StartGame();
            OnLogin(false);
        });
    }

    private void SetNodesColour(Color colour)
    {
        // Unlike SetNodeColour, this includes child 0.
        for (int i = 0; i < mapControl.nodePool.childCount; i++)
            mapControl.nodePool.GetChild(i).GetChild(0).GetComponent<Node>().SetColour(colour);
    }

    private IEnumerator WaitForWaves(System.Action callback, Color setNodeColour)
    {
        // Turning gameActive off blocks clicks, mode keys and the panic check while waves finish.
        gameActive = false;
        yield return null;

        SetNodesColour(setNodeColour);
        borderRenderer.color = setNodeColour;

        bool wavesActive = (searchWavePool.childCount != 0 || virusWavePool.childCount != 0);
        bool searchesCleared = (searchWavePool.childCount == 0);

        // Waits until no search wave is active, then until no virus wave is active, checking once
        // per frame.
        while (wavesActive)
        {
            if (!searchesCleared)
            {
                for (int i = 0; i < searchWavePool.childCount; i++)
                {
                    // Any active child stops the scan for this frame; reaching the last child
                    // without one marks the pool cleared.
                    if (searchWavePool.GetChild(i).gameObject.activeSelf)
                        break;

                    if (i == searchWavePool.childCount - 1)
                    {
                        searchesCleared = true;
                    }
                }

                if (!searchesCleared)
                {
                    yield return null;
                    continue;
                }
            }

            // An empty virus pool has nothing to wait for.
            if (virusWavePool.childCount == 0)
                break;

            for (int i = 0; i < virusWavePool.childCount; i++)
            {
                if (virusWavePool.GetChild(i).gameObject.activeSelf)
                    break;

                if (i == virusWavePool.childCount - 1)
                {
                    wavesActive = false;
                }
            }

            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        // The handle is cleared only after the callback runs.
        callback.Invoke();
        waitingForWavesCoroutine = null;
    }
}
