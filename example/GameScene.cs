// The host's part of Unity's scene loader: builds the game's one scene in code on the stand-in
// engine (stubs/UnityEngine), with every inspector field set and every button and event wired.
// Art and sound are blank placeholders.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Builds the game's single scene in code and returns a handle to its World object and audio mixer.
/// Build resets the host and the scripts' static flags, seeds UnityEngine.Random, points the
/// persistent data path at the save folder and loads the save, then calls Make. Make creates every
/// root object, canvas and prefab through the small factory helpers, then links the components: it
/// fills their fields, subscribes their events and gives buttons their click handlers. Set and
/// Credit use reflection to reach non-public fields.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Layer numbers for node bodies and waves; the masks built from them are 1 &lt;&lt; 8 = 256
    /// for nodes and 1 &lt;&lt; 9 = 512 for waves.
    /// </summary>
    public const int NodeLayer = 8, WaveLayer = 9;

    /// <summary>
    /// The root object carrying WorldControl, MapControl, Timer and the other game-wide components;
    /// Make fills it first.
    /// </summary>
    public GameObject world;
    /// <summary>
    /// The one mixer, shared by SettingsUI and Music; Player.Screen prints its exposed parameters.
    /// </summary>
    public AudioMixer mixer;

    /// <summary>A fresh start of the game: the engine's and the scripts' static state, then the scene.</summary>
    public static GameScene Build(string saveDir, int seed)
    {
        // The engine reset comes before any static is written, and SaveSystem.Load runs only after
        // persistentDataPath has been pointed at saveDir.
        Host.Reset();
        // Seeding UnityEngine.Random means that code drawing from it repeats the same values for
        // the same seed.
        Random.InitState(seed);
        Application.persistentDataPath = saveDir;
        QuitGame.canQuit = true;
        // These are statics, so they would keep their values from an earlier game in the same
        // process unless cleared here.
        WorldControl.isPaused = Tutorial.isWaiting = SettingsUI.isOpen = TransitionUI.doneTransition = false;
        WorldControl.currentView = GameView.MainMenu;
        WorldControl.totalNodesHacked = 0;
        SaveSystem.Load();
        return new GameScene().Make();
    }

    /// <summary>
    /// Returns the first loaded object of type T, or null if there is none.
    /// </summary>
    public T Get<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Creates the object with all given components at once; a null parent leaves it at the scene
    /// root.
    /// </summary>
    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Puts RectTransform first in the list, so (Text) becomes (RectTransform, Text).
    /// </summary>
    static GameObject UI(string name, Transform parent, params Type[] types)
        => Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray());

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = UI(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent) => UI(name, parent, typeof(Image)).GetComponent<Image>();

    /// <summary>
    /// The label is the button's first child, which is why the stats button's Text can be fetched
    /// with GetChild(0). A null onClick leaves the button unwired so its handler can be added
    /// later, as the two settings buttons are.
    /// </summary>
    static Button Button(string name, Transform parent, string label, UnityAction onClick)
    {
        var go = UI(name, parent, typeof(Image), typeof(Button), typeof(AudioSource), typeof(AudioUIEvents));
        Label(name + "Label", go.transform, label);
        Sounds(go);
        var button = go.GetComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Every button and shop item shares these two clip objects.
    /// </summary>
    static readonly AudioClip click = new AudioClip { name = "click" }, hover = new AudioClip { name = "hover" };

    static void Sounds(GameObject go)
    {
        var sounds = go.GetComponent<AudioUIEvents>();
        sounds.clickSound = click;
        sounds.pointerEnterSound = hover;
    }

    /// <summary>
    /// Canvases are always root objects. Canvas is put ahead of the extra types, so the component
    /// order is RectTransform, Canvas, then the extras. Screens that don't show at startup are
    /// created with the canvas disabled.
    /// </summary>
    static Canvas Canvas(string name, bool enabled, params Type[] types)
    {
        var canvas = UI(name, null, types.Prepend(typeof(Canvas)).ToArray()).GetComponent<Canvas>();
        canvas.enabled = enabled;
        return canvas;
    }

    /// <summary>Sets an inspector field, private [SerializeField] ones too, as Unity's loader does.</summary>
    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// A straight ramp from 'from' at time 0 to 'to' at time 1; Line(1, 0) falls from full to zero.
    /// </summary>
    static AnimationCurve Line(float from, float to) => AnimationCurve.Linear(0, from, 1, to);
    /// <summary>
    /// Runs from 0 to 1 with a smoothed start and end.
    /// </summary>
    static AnimationCurve Ease() => AnimationCurve.EaseInOut(0, 0, 1, 1);

    /// <summary>
    /// Eight colours. Index 3 is the green used for the chill colour, the tutorial name and the
    /// carrier, and index 0 is the red used as the alert colour.
    /// </summary>
    static readonly Color[] palette =
    {
        new Color(1, 0.2f, 0.2f), new Color(1, 0.6f, 0.1f), new Color(1, 0.9f, 0.2f), new Color(0.2f, 1, 0.4f),
        new Color(0.2f, 0.9f, 1), new Color(0.3f, 0.4f, 1), new Color(0.9f, 0.3f, 1), Color.white
    };

    GameScene Make()
    {
        // World first: WorldControl.Awake loads the save before the other scripts read it.
        world = Obj("World", null, typeof(WorldControl), typeof(MapControl), typeof(Timer), typeof(HackConditionsGenerator),
            typeof(HackCountdown), typeof(VirtualCoinPurse), typeof(GlobalColour), typeof(Music), typeof(MessageControl),
            typeof(QuitGame), typeof(ScreenResolutionSetter), typeof(AudioSource));
        // World has to exist before anything else refers to it: wc is captured by later button
        // handlers and event listeners.
        var wc = world.GetComponent<WorldControl>();
        mixer = new AudioMixer { name = "Mixer" };

        var cam = Obj("Main Camera", null, typeof(Camera), typeof(CameraControl));
        // The MainCamera tag is what lets Camera.main find this camera, and Player's mouse command
        // depends on that.
        cam.tag = "MainCamera";
        // The camera sits at z = -10, in front of the map at z = 0. An orthographic size of 5
        // shows 10 world units from top to bottom.
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.GetComponent<Camera>().orthographicSize = 5;
        var camControl = cam.GetComponent<CameraControl>();
        // Camera motion settings; CameraControl's code decides what they mean.
        camControl.accel = 0.1f; camControl.maxZoom = 0.3f; camControl.zoomAccel = 0.2f;

        // The map, at the origin.
        var nodePool = Obj("NodePool", null).transform;
        // The pools are empty parent objects. They are handed to WorldControl and MapControl
        // further down, together with the matching prefabs.
        var searchPool = Obj("SearchWavePool", null).transform;
        var virusPool = Obj("VirusWavePool", null).transform;
        var lines = Obj("Lines", null, typeof(LineControl)).GetComponent<LineControl>();
        // Both scanners are built the same way, but only the first gets an animated dot.
        var scanner1 = Scanner("Scanner1", true);
        var scanner2 = Scanner("Scanner2", false);
        var circle = Obj("Cursor", null, typeof(LineRenderer), typeof(CircleDrawer)).GetComponent<CircleDrawer>();
        // The cursor circle is drawn with 30 segments and grows along the eased curve over 0.3
        // seconds.
        circle.rotateSpeed = 20; circle.segments = 30; circle.scaleCurve = Ease(); circle.scaleDuration = 0.3f;
        var border = Obj("Border", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The mode label sits 0.4 units right of and 0.4 units below the cursor.
        Obj("CursorMode", null, typeof(TextMesh), typeof(MeshRenderer), typeof(TextMeshSorter), typeof(CursorModeUI))
            .GetComponent<CursorModeUI>().offset = new Vector2(0.4f, -0.4f);

        // Prefabs: active objects under an inactive root, so only their copies run.
        var prefabs = Obj("Prefabs", null);
        // Deactivating the root leaves each child active in itself but inactive in the hierarchy,
        // so the templates don't run while their copies do.
        prefabs.SetActive(false);
        var nodePrefab = Obj("Node", prefabs.transform);
        var body = Obj("NodeBody", nodePrefab.transform, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Node));
        // The "Node" tag and NodeLayer are what the node masks (1 << NodeLayer) in WorldControl
        // and BounceScanner select. The body is scaled to 0.3.
        body.tag = "Node";
        body.layer = NodeLayer;
        body.transform.localScale = Vector3.one * 0.3f;
        var searchPrefab = WavePrefab("SearchWave", typeof(SearchWave), prefabs.transform);
        var search = searchPrefab.GetComponent<SearchWave>();
        // The search wave's pitch range is 0.8 to 1.5, with a linear pitchCurve from 0 to 1.
        search.pitchRange = new RangeFloat { min = 0.8f, max = 1.5f };
        search.pitchCurve = Line(0, 1);
        var virusPrefab = WavePrefab("VirusWave", typeof(VirusWave), prefabs.transform);
        var linePrefab = Obj("MapLine", prefabs.transform, typeof(LineRenderer));
        // The time-change popup is a UI prefab. Its fade falls linearly from 1 to 0 while it moves
        // from 0 to 1 over a height of 40.
        var popupPrefab = UI("TimeChange", prefabs.transform, typeof(Text), typeof(TimeChangeElement));
        var popup = popupPrefab.GetComponent<TimeChangeElement>();
        popup.fadeCurve = Line(1, 0); popup.moveCurve = Line(0, 1); popup.height = 40;
        // LineControl takes its line template from here.
        lines.linePrefab = linePrefab.transform;

        // The game HUD.
        var hud = Canvas("GameCanvas", true).transform;
        var info = Label("Info", hud);
        var waveMode = Label("WaveMode", hud);
        // The timer is on a nested canvas so Timer can be given that Canvas on its own. The popup
        // pool is a child of it.
        var timerCanvas = UI("TimerCanvas", hud, typeof(Canvas));
        var timerText = Label("TimerText", timerCanvas.transform);
        var popupPool = UI("TimePopups", timerCanvas.transform).transform;
        // The pause overlay starts inactive and is handed to WorldControl as pauseOverlay.
        var pause = UI("PauseOverlay", hud, typeof(Image));
        pause.SetActive(false);
        Label("PausedTitle", pause.transform, "PAUSED");
        // The lambda is there so that Resume calls Pause with false.
        Button("Resume", pause.transform, "RESUME", () => wc.Pause(false));
        Button("MainMenu", pause.transform, "MAIN MENU", wc.ReturnToMainMenu);
        // Created unwired; settings.Open is added to it once the settings canvas exists.
        var pauseSettings = Button("PauseSettings", pause.transform, "SETTINGS", null);

        // Countdown.
        var countdownCanvas = Canvas("CountdownCanvas", false, typeof(AudioSource));
        var countdown = world.GetComponent<HackCountdown>();
        countdown.canvas = countdownCanvas;
        countdown.bg = Picture("CountdownBG", countdownCanvas.transform);
        countdown.bg.color = new Color(0, 0, 0, 0.8f);
        countdown.text = Label("CountdownText", countdownCanvas.transform);
        countdown.source = countdownCanvas.GetComponent<AudioSource>();
        // The countdown text's shrink curve goes from 1.5 down to 1, and its fade-out lasts 0.3
        // seconds.
        countdown.shrinkCurve = Line(1.5f, 1); countdown.fadeOutTime = 0.3f; countdown.fadeOutCurve = Line(1, 0);

        // Login, with the chat.
        var loginCanvas = Canvas("LoginCanvas", true, typeof(LoginUI)).transform;
        var login = loginCanvas.GetComponent<LoginUI>();
        Label("LoginTitle", loginCanvas, "LOGIN");
        var logo = UI("Logo", loginCanvas, typeof(Image), typeof(SimpleUIAnimator)).GetComponent<SimpleUIAnimator>();
        logo.frames = new[] { new Sprite { name = "logo0" }, new Sprite { name = "logo1" } };
        login.input = UI("NameField", loginCanvas, typeof(InputField)).GetComponent<InputField>();
        // Validity is rechecked on every change to the name field.
        login.input.onValueChanged.AddListener(login.CheckValidity);
        // Both buttons go through the same Login method; only the tutorial button passes true.
        login.loginButton = Button("Login", loginCanvas, "LOGIN", () => login.Login(false));
        login.tutorialButton = Button("Tutorial", loginCanvas, "TUTORIAL", () => login.Login(true));
        var loginSettings = Button("LoginSettings", loginCanvas, "SETTINGS", null);
        // A login is reported to WorldControl through this event.
        login.OnLogin.AddListener(wc.OnLogin);
        login.music = world.GetComponent<Music>();
        // The credit lines are plain labels made clickable by Credit below.
        Credit("CreditEllavik", loginCanvas, "CODE: ELLAVIK", wc.OpenLinkToEllavik);
        Credit("CreditTaltaren", loginCanvas, "ART: TALTAREN", wc.OpenLinkToTaltaren);
        var chat = UI("Chat", loginCanvas, typeof(CharacterDialogueUI), typeof(DialogueSystem));
        var chatUI = chat.GetComponent<CharacterDialogueUI>();
        chatUI.chatlog = Label("ChatLog", chat.transform);
        // Three answer buttons for the dialogue.
        chatUI.optionButtons = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            // The copy gives each lambda its own index. The loop variable is shared by every
            // iteration, so without the copy every button would pass 3. With it, Option2 calls
            // ChooseChoice(1).
            int choice = i;
            chatUI.optionButtons[i] = Button("Option" + (i + 1), chat.transform, "", () => chatUI.ChooseChoice(choice));
        }
        chatUI.prompt = Label("ChatPrompt", chat.transform);
        var dialogue = chat.GetComponent<DialogueSystem>();
        dialogue.dialogueUI = chatUI;
        // The chat script is read from the resource named "Chat.txt" in WorldControl's assembly.
        // If there is no such resource, the stream is null and the StreamReader constructor
        // throws.
        using (var stream = typeof(WorldControl).Assembly.GetManifestResourceStream("Chat.txt"))
            dialogue.textFiles.Add(new TextAsset(new StreamReader(stream).ReadToEnd()) { name = "Chat" });

        // Transition wipe.
        var transition = Canvas("TransitionCanvas", true, typeof(TransitionUI)).GetComponent<TransitionUI>();
        transition.cover = Picture("Cover", transition.transform);
        transition.cover.color = Color.black;
        transition.cover.fillAmount = 0;
        transition.moveCurve = Ease();
        transition.duration = 0.6f;

        // Tutorial.
        var tutorial = Canvas("TutorialCanvas", false, typeof(Tutorial)).GetComponent<Tutorial>();
        tutorial.characterName = "neon_sparrow";
        tutorial.nameColour = palette[3]; tutorial.colonColour = Color.gray;
        tutorial.moveTime = 0.4f; tutorial.moveCurve = Ease();
        tutorial.tutorialText = Label("TutorialText", tutorial.transform);
        // Timings for the typed-out text: 0.01 seconds per character, with longer pauses of 0.1
        // and 0.05.
        tutorial.drawCharacterTime = 0.01f; tutorial.punctuationPause = 0.1f; tutorial.commaPause = 0.05f;
        tutorial.blackBG = Picture("TutorialFocus", tutorial.transform);
        // The focus layer starts fully transparent; opacity holds the 0.6 value that Tutorial
        // works with.
        tutorial.blackBG.color = Color.clear;
        tutorial.opacity = 0.6f;
        tutorial.bg = Picture("TutorialPanel", tutorial.transform);
        tutorial.prompt = Label("TutorialPrompt", tutorial.transform, "> RETURN <").gameObject;
        // The tutorial's steps are filled in separately, through reflection.
        TutorialBits(tutorial, wc);

        // Score summary.
        var score = Canvas("ScoreCanvas", false);
        var purse = world.GetComponent<VirtualCoinPurse>();
        purse.startMoney = 100;
        Set(purse, "scoreSummaryCanvas", score);
        Set(purse, "title", Label("ScoreTitle", score.transform));
        Set(purse, "prompt", Label("ScorePrompt", score.transform, "> SPACE TO SKIP <"));
        var subStats = UI("SubStats", score.transform);
        Set(purse, "subStats", subStats);
        // Eight rows, each with three labels, such as Row1Name, Row1Count and Row1Amount.
        // VirtualCoinPurse receives the row objects, not the labels.
        var rows = new GameObject[8];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = UI("Row" + (i + 1), score.transform);
            foreach (string column in new[] { "Name", "Count", "Amount" }) Label($"Row{i + 1}{column}", rows[i].transform);
        }
        Set(purse, "summaryItems", rows);
        Set(purse, "hackTotalText", Label("HackTotal", score.transform));
        Set(purse, "walletTotalText", Label("Wallet", score.transform));
        // The summary's continue button calls the purse's own Continue.
        purse.continueButton = Button("ScoreContinue", score.transform, "CONTINUE", purse.Continue);

        // Hub and shop.
        var hub = Canvas("HubCanvas", false, typeof(HubUI)).GetComponent<HubUI>();
        var warningPanel = UI("WarningPanel", hub.transform, typeof(Image));
        hub.warningText = Label("WarningText", warningPanel.transform);
        hub.towerText = Label("TowerText", hub.transform);
        hub.towerFill = Picture("TowerFill", hub.transform);
        hub.info = Label("HubInfo", hub.transform);
        hub.continueButton = Button("HubContinue", hub.transform, "CONTINUE", hub.Continue);
        // The mods panel button uses its own Image as buttonBG. Its view starts with zero fill.
        var bought = UI("BoughtMods", hub.transform, typeof(Image), typeof(ShowBoughtNodes)).GetComponent<ShowBoughtNodes>();
        bought.prompt = Label("BoughtPrompt", bought.transform, "MODS");
        bought.view = Picture("BoughtView", bought.transform);
        bought.view.fillAmount = 0;
        bought.buttonBG = bought.GetComponent<Image>();
        bought.text = Label("BoughtText", bought.view.transform);
        // The shop shares the hub's continue button and canvas instead of having its own.
        var shop = UI("Shop", hub.transform, typeof(ShopUI)).GetComponent<ShopUI>();
        shop.description = Label("ShopDescription", shop.transform);
        shop.moneyText = Label("ShopMoney", shop.transform);
        shop.soldOutText = Label("SoldOut", shop.transform, "SOLD OUT");
        shop.allMods = Mods();
        shop.worldControl = wc;
        shop.coinPurse = purse;
        shop.button = hub.continueButton;
        shop.canvas = hub.GetComponent<Canvas>();
        hub.shopUI = shop;
        // Three shop slots. Each gets the shared sounds and reports click, hover and unhover to
        // ShopUI.
        shop.shopItems = new ShopModItem[3];
        for (int i = 0; i < 3; i++)
        {
            var item = UI("ShopItem" + (i + 1), shop.transform, typeof(Image), typeof(ShopModItem), typeof(AudioSource), typeof(AudioUIEvents))
                .GetComponent<ShopModItem>();
            Sounds(item.gameObject);
            item.nameText = Label($"ShopItem{i + 1}Name", item.transform);
            item.priceText = Label($"ShopItem{i + 1}Price", item.transform);
            item.highlightColour = Color.gray; item.deactivatedColour = Color.gray; item.pressedColour = Color.white;
            item.OnClick.AddListener(shop.BuyMod);
            item.OnHover.AddListener(shop.HoverMod);
            item.OnStopHover.AddListener(shop.UnhoverMod);
            shop.shopItems[i] = item;
        }

        // End screen.
        var end = Canvas("EndCanvas", false, typeof(EndStateUI)).GetComponent<EndStateUI>();
        end.title = Label("EndTitle", end.transform);
        end.blurbText = Label("EndText", end.transform);
        end.textSpeed = 0.02f; end.periodPauseTime = 0.2f;
        end.tower = Picture("EndTower", end.transform);
        end.towerFill = Picture("EndTowerFill", end.transform);
        end.continueButton = Button("EndContinue", end.transform, "CONTINUE", end.Continue);
        end.statsButton = Button("Stats", end.transform, "SHOW STATS", end.ToggleStats);
        // Child 0 is the label that Button created, so this is the Text reading "SHOW STATS".
        end.statsButtonText = end.statsButton.transform.GetChild(0).GetComponent<Text>();
        end.successText = "Every floor is yours. The whole tower answers to you now.";
        end.failText = "The money ran out before the tower did. Maybe next time.";
        end.loginUI = login;
        end.statsBG = Picture("StatsPanel", end.transform);
        end.statsText = Label("StatsText", end.statsBG.transform);
        end.modsLeft = Label("ModsLeft", end.statsBG.transform);
        end.modsRight = Label("ModsRight", end.statsBG.transform);
        // The purse receives the hub and the end screen only now, because both have just been
        // created.
        Set(purse, "hubUI", hub);
        Set(purse, "endStateUI", end);

        // Settings.
        var settings = Canvas("SettingsCanvas", false, typeof(SettingsUI)).GetComponent<SettingsUI>();
        settings.duration = 0.3f;
        settings.fadeBG = Picture("SettingsFade", settings.transform);
        settings.BG = Picture("SettingsPanel", settings.transform);
        settings.fadeCurve = Ease(); settings.fadeMaxAlpha = 0.8f; settings.bgCurve = Ease();
        settings.mixer = mixer;
        settings.volumeCurve = Line(0, 1);
        (settings.masterVolSlider, settings.masterVolText, settings.masterVolMute) = Volume("Master", settings.transform, settings.OnMasterVolChange, settings.OnMasterMuteChange);
        (settings.musicVolSlider, settings.musicVolText, settings.musicVolMute) = Volume("Music", settings.transform, settings.OnMusicVolChange, settings.OnMusicMuteChange);
        (settings.sfxVolSlider, settings.sfxVolText, settings.sfxVolMute) = Volume("SFX", settings.transform, settings.OnSFXVolChange, settings.OnSFXMuteChange);
        // A colour swatch is a label-less button whose Image is handed to SettingsUI. Clicking it
        // calls the given change handler.
        Image Swatch(string name, UnityAction change) => Button(name, settings.transform, "", change).GetComponent<Image>();
        settings.defaultNodeColour = Swatch("NodeColour", settings.ChangeNodeColour);
        settings.securityNodeColour = Swatch("SecurityColour", settings.ChangeSecurityColour);
        settings.virusWaveColour = Swatch("VirusColour", settings.ChangeVirusColour);
        settings.searchWaveColour = Swatch("SearchColour", settings.ChangeSearchColour);
        settings.scannerColour = Swatch("ScannerColour", settings.ChangeScannerColour);
        settings.goodColour = Swatch("GoodColour", settings.ChangeGoodColour);
        settings.badColour = Swatch("BadColour", settings.ChangeBadColour);
        Button("CloseSettings", settings.transform, "CLOSE", settings.Close);
        // WorldControl listens for the node, security, good and bad colour changes.
        settings.OnNodeColourChange.AddListener(wc.SetNodeColour);
        settings.OnSecurityColourChange.AddListener(wc.SetSecurityColour);
        settings.OnGoodColourChange.AddListener(wc.SetGoodColour);
        settings.OnBadColourChange.AddListener(wc.SetBadColour);
        // Each scanner follows the scanner colour and the good colour.
        foreach (var scanner in new[] { scanner1, scanner2 })
        {
            settings.OnScannerColourChange.AddListener(scanner.UpdateDefaultColour);
            settings.OnGoodColourChange.AddListener(scanner.UpdateGoodColour);
        }
        // Both SETTINGS buttons open the same panel.
        pauseSettings.onClick.AddListener(settings.Open);
        loginSettings.onClick.AddListener(settings.Open);

        // The World's own fields.
        wc.numLevels = 10; wc.numActions = 12;
        wc.timeGainedFromSecurityNode = 5; wc.searchCost = 1; wc.infectCost = 1; wc.searchCooldown = 0.5f;
        wc.virusWaveInfectMaxSize = 1.6f; wc.virusWaveBreachMaxSize = 1f; wc.modBoostedVirusSize = 3f; wc.virusWaveDuration = 0.6f;
        wc.searchWaveMaxSize = 4; wc.clairvoyanceSearchWaveSize = 2.5f; wc.searchWaveDuration = 1;
        // The node mask is 1 << 8 = 256, the layer given to every node body.
        wc.nodeMask = 1 << NodeLayer;
        wc.defaultColour = Color.white; wc.chillColour = palette[3]; wc.alertColour = palette[0];
        // This is the world's single Music component, the same one the login screen holds.
        wc.music = login.music;
        wc.tutorial = tutorial;
        wc.searchWavePool = searchPool; wc.searchWavePrefab = searchPrefab.transform;
        wc.virusWavePool = virusPool; wc.virusWavePrefab = virusPrefab.transform;
        wc.scanner1 = scanner1; wc.scanner2 = scanner2;
        wc.circleDrawer = circle;
        wc.borderRenderer = border;
        wc.infoText = info;
        // The sub-stats text is placed inside the SubStats object that the purse also holds.
        wc.subStatsText = Label("SubStatsText", subStats.transform);
        wc.pauseOverlay = pause;
        wc.shop = shop;
        wc.waveModeUIText = waveMode;

        var map = world.GetComponent<MapControl>();
        // A 16 by 9 map with 30 nodes and chains of 10 to 15.
        map.mapSize = new Vector2(16, 9); map.numNodes = 30; map.minChainLength = 10; map.maxChainLength = 15;
        map.nodePool = nodePool; map.nodePrefab = nodePrefab.transform;

        var timer = world.GetComponent<Timer>();
        // The 40-second start matches the first step of the start-time condition.
        timer.startTime = 40; timer.textUI = timerText; timer.lowTimeThreshold = 5;
        timer.canvas = timerCanvas.GetComponent<Canvas>();
        // A linear map from 0 to 10 that gives 0.5 at 0 and 1.5 at 10, so an input of 5 gives 1.0.
        timer.timeDurationMap = AnimationCurve.Linear(0, 0.5f, 10, 1.5f);
        timer.timeChangePool = popupPool; timer.timeChangePrefab = popupPrefab.transform;

        Conditions(world.GetComponent<HackConditionsGenerator>());
        // The world's colour list is the same eight-colour palette used for the fixed colours
        // above.
        world.GetComponent<GlobalColour>().colours = palette;

        var music = login.music;
        // The two music sources are children of World. Each gets a placeholder clip, and both
        // share the mixer.
        music.mainMenuMusic = Obj("MenuMusic", world.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        music.gameMusic = Obj("GameMusic", world.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        music.mainMenuMusic.clip = new AudioClip { name = "menu theme" };
        music.gameMusic.clip = new AudioClip { name = "hack theme" };
        music.mixer = mixer;
        return this;
    }

    /// <summary>
    /// Builds a wave template: a sprite with a trigger circle collider on WaveLayer, so scanner
    /// wave masks (1 &lt;&lt; WaveLayer) pick it up.
    /// </summary>
    static GameObject WavePrefab(string name, Type wave, Transform parent)
    {
        var go = Obj(name, parent, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(AudioSource), wave);
        go.layer = WaveLayer;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        // The wave type has to derive from Wave, or this cast throws.
        var w = (Wave)go.GetComponent(wave);
        w.alphaCurve = Line(1, 0);
        // The keyframes have a slope of 2 at the start and 0 at the end, so the value rises
        // quickly from 0 and flattens out as it reaches 1.
        w.expandCurve = new AnimationCurve(new Keyframe(0, 0, 2, 2), new Keyframe(1, 1, 0, 0));
        w.waveAlpha = 0.6f; w.minColliderAlpha = 0.06f;
        return go;
    }

    /// <summary>
    /// Builds a scanner that starts inactive, with X and Y line children and a dot.
    /// </summary>
    BounceScanner Scanner(string name, bool animated)
    {
        var go = Obj(name, null, typeof(AudioSource), typeof(BounceScanner));
        go.SetActive(false);
        Obj(name + "XLine", go.transform, typeof(LineRenderer));
        Obj(name + "YLine", go.transform, typeof(LineRenderer));
        var dot = Obj(name + "Dot", go.transform, typeof(SpriteRenderer));
        // Only the animated scanner gets a two-frame animator on its dot.
        if (animated)
            dot.AddComponent<SimpleSpriteAnimator>().frames = new[] { new Sprite { name = "dot0" }, new Sprite { name = "dot1" } };
        var scanner = go.GetComponent<BounceScanner>();
        scanner.chillSpeedMod = -1; scanner.screamSpeedMod = 1.5f;
        // Waves are layer 9 and nodes layer 8, so the masks are 512 and 256.
        scanner.waveMask = 1 << WaveLayer; scanner.nodeMask = 1 << NodeLayer;
        scanner.slowIncrement = 0.3f; scanner.slowMinSpeed = 0.5f;
        scanner.detect = new AudioClip { name = "detect" };
        // A freeze lasts 2 seconds; its colour fades along a curve from 1 to 0.
        scanner.freezeDuration = 2; scanner.freezeColourCurve = Line(1, 0); scanner.freezeColour = Color.cyan;
        scanner.freezeSFX = new AudioClip { name = "freeze" };
        scanner.carrierDuration = 1.5f; scanner.carrierColour = palette[3];
        return scanner;
    }

    /// <summary>
    /// Makes a label clickable. UIEvents keeps its click data in a non-public field named "click",
    /// so reflection fetches that object and then its public OnClick UnityEvent, and adds the
    /// handler there.
    /// </summary>
    static void Credit(string name, Transform parent, string text, UnityAction open)
    {
        var events = Label(name, parent, text).gameObject.AddComponent<UIEvents>();
        object click = typeof(UIEvents).GetField("click", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(events);
        ((UnityEvent)click.GetType().GetField("OnClick").GetValue(click)).AddListener(open);
    }

    /// <summary>
    /// Builds a slider running up to 100, a mute toggle and a value label. For "Master" these are
    /// MasterVol, MasterMute and MasterVolText. The label gets no handler.
    /// </summary>
    static (Slider, Text, Toggle) Volume(string name, Transform parent, UnityAction<float> change, UnityAction<bool> mute)
    {
        var slider = UI(name + "Vol", parent, typeof(Slider)).GetComponent<Slider>();
        slider.maxValue = 100;
        slider.onValueChanged.AddListener(change);
        var toggle = UI(name + "Mute", parent, typeof(Toggle)).GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(mute);
        return (slider, Label(name + "VolText", parent), toggle);
    }

    /// <summary>
    /// Fills Tutorial's private list of steps. TutorialBit is a non-public nested type, so each
    /// step is created with Activator and filled through Set.
    /// </summary>
    static void TutorialBits(Tutorial tutorial, WorldControl wc)
    {
        // Each entry is a wait flag, a line of text with its {username} placeholder left in, and a
        // callback. Only the three learning steps have the wait flag set.
        var lines = new (bool wait, string text, UnityAction callback)[]
        {
            (false, "Hey {username}. This is the tower's first floor. Let's get you started.", () => tutorial.ToggleFocus(false)),
            (true, "The nodes are hidden. Click on the map to send a search wave and see what it finds.", wc.TutorialLearnSearchWave),
            (true, "Press Tab to switch to INFECT mode. 1 and 2 pick a mode too.", wc.TutorialLearnToggleMode),
            (true, "Now click a node you found to breach it. The virus runs along its chain.", wc.TutorialLearnInfect),
            (false, "Careful: a scanner sounds the alarm if it touches one of your waves.", wc.TutorialShowScanner),
            (false, "Infect every node before time or moves run out. Good luck, {username}.", () => { tutorial.ToggleFocus(true); wc.TutorialSetGameActive(false); }),
        };
        Type bitType = typeof(Tutorial).GetNestedType("TutorialBit", BindingFlags.NonPublic);
        // The array is created with bitType as its element type rather than object, so that it can
        // be assigned to a field whose type is an array of TutorialBit.
        Array bits = Array.CreateInstance(bitType, lines.Length);
        for (int i = 0; i < lines.Length; i++)
        {
            object bit = Activator.CreateInstance(bitType);
            // Each step gets a new UnityEvent with exactly one listener.
            var callback = new UnityEvent();
            callback.AddListener(lines[i].callback);
            Set(bit, "shouldWait", lines[i].wait);
            Set(bit, "text", lines[i].text);
            Set(bit, "callback", callback);
            bits.SetValue(bit, i);
        }
        Set(tutorial, "tutorialBits", bits);
    }

    static void Conditions(HackConditionsGenerator generator)
    {
        // Builds one condition from (value, chill, warning) steps, with a probability curve that
        // is constantly 1. In every table below, the first step has a null warning.
        HackConditionsGenerator.Condition Condition(HackConditionsGenerator.ConditionType type, params (float value, int chill, string warning)[] steps)
            => new HackConditionsGenerator.Condition
            {
                type = type,
                probabilityOverGame = AnimationCurve.Constant(1),
                intensities = steps.Select(s => new HackConditionsGenerator.Condition.Intensity { value = s.value, chillTime = s.chill, warningDialogue = s.warning }).ToArray()
            };
        // Both cut curves ramp from 0 to 0.5. The money cut works over the range 0 to 2000.
        generator.levelChillTimeCutCurve = Line(0, 0.5f);
        generator.moneyChillTimeCutCurve = Line(0, 0.5f);
        generator.moneyChillCutRange = new RangeFloat { min = 0, max = 2000 };
        generator.numTotalLevels = 10;
        generator.startChillTime = 1;
        // Start times step 40, 35, 30. The first step matches Timer's startTime.
        generator.startTimeConditions = Condition(HackConditionsGenerator.ConditionType.StartTime,
            (40, 1, null), (35, 1, "Floor timers cut to 35 seconds."), (30, 2, "Floor timers cut to 30 seconds."));
        generator.numScannerConditions = Condition(HackConditionsGenerator.ConditionType.NumScanners,
            (1, 1, null), (2, 2, "A second scanner now sweeps every floor."));
        generator.scannerSpeedConditions = Condition(HackConditionsGenerator.ConditionType.ScannerSpeed,
            (1.5f, 1, null), (2, 1, "Scanners sweep faster."), (2.5f, 2, "Scanners sweep even faster."));
        generator.numActionsConditions = Condition(HackConditionsGenerator.ConditionType.NumActions,
            (12, 1, null), (10, 1, "Only 10 moves a floor now."), (8, 2, "Only 8 moves a floor now."));
        generator.nodeRemainPenaltyConditions = Condition(HackConditionsGenerator.ConditionType.NodeRemainPenalty,
            (10, 1, null), (20, 1, "Each node left intact now costs $20."), (30, 2, "Each node left intact now costs $30."));
    }

    /// <summary>
    /// Builds the fifteen shop mods, priced from 75 to 200. Each mod uses its text as both
    /// shopkeepText and description, and gets a placeholder icon named after its type, such as
    /// "Pathogen icon".
    /// </summary>
    static Mod[] Mods()
    {
        Mod Mod(ModType type, int cost, string text)
        {
            var mod = ScriptableObject.CreateInstance<Mod>();
            mod.type = type; mod.cost = cost; mod.icon = new Sprite { name = type + " icon" }; mod.shopkeepText = text; mod.description = text;
            return mod;
        }
        return new[]
        {
            Mod(ModType.Pathogen, 150, "The first time a scanner spots you on a floor, a random node catches the virus by itself."),
            Mod(ModType.Carrier, 200, "The first time a scanner spots you, it carries the virus: for a moment it infects every chain it crosses."),
            Mod(ModType.BiggerBoat, 150, "Your breach waves grow far bigger."),
            Mod(ModType.Clairvoyance, 200, "Smaller search waves, but a node they touch shows its whole chain."),
            Mod(ModType.StealthInfectionBonus, 100, "$10 for every node infected while it was hidden."),
            Mod(ModType.CloseCallBonus, 75, "$100 for clearing a floor with one move or none left."),
            Mod(ModType.ThrillSeeker, 100, "Floors start at 10 seconds. Infections add 0.1s, the security node 10s, and each second left pays $20."),
            Mod(ModType.LastSecondBonus, 75, "$50 for clearing a floor with a second or less to spare."),
            Mod(ModType.ViralChains, 150, "A scanner slows down each time it spots a wave."),
            Mod(ModType.SilenceBonus, 150, "$400 for a floor where no scanner spots you."),
            Mod(ModType.FreezeWaves, 200, "A scanner that spots a wave freezes for two seconds."),
            Mod(ModType.QuickSearch, 100, "Search waves spread twice as fast."),
            Mod(ModType.Trade, 150, "When time runs out, a spare move buys 2 more seconds, while more than one move is left."),
            Mod(ModType.Panic, 200, "When the timer passes 3 seconds, a whole chain of nodes is infected."),
            Mod(ModType.Vulnerability, 150, "The first time a scanner spots you, every node shows for a moment."),
        };
    }
}
