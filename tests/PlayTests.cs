// One short test for each part of the game, each played through the scene the example builds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    [Fact]
    public void Login_refuses_a_blank_name_and_sends_a_first_timer_into_the_tutorial()
    {
        using var g = new Game();
        var login = g.Get<LoginUI>();
        // A name made only of spaces counts as blank: the login button stays non-interactable and
        // the view stays on the main menu.
        g.Do("type NameField    ", "click Login", "wait 1");
        Assert.False(login.loginButton.interactable);
        Assert.Equal(GameView.MainMenu, WorldControl.currentView);

        g.Do("type NameField neo", "click Login", "wait 1");
        Assert.Equal(GameView.Game, WorldControl.currentView);
        Assert.True(g.World.inTutorial);
        // A successful login writes the name into save.xml under the test's own save directory.
        Assert.Contains("<username>neo</username>", File.ReadAllText(Path.Combine(g.saveDir, "save.xml")));

        // A first-timer's login without the tutorial flag still runs the tutorial.
        using var first = new Game();
        // The host command calls WorldControl.OnLogin on the object named World, bypassing the
        // name field and the button.
        first.Do("call World WorldControl.OnLogin false", "wait 5");
        Assert.Contains("This is the tower's first floor", first.Screen);
    }

    [Fact]
    public void Tutorial_waits_for_the_player_then_starts_a_floor()
    {
        using var g = new Game();
        g.Do("type NameField neo", "click Login", "wait 5");
        Assert.Contains("Hey neo.", g.Screen);
        // Each Return moves the tutorial dialogue on, and after two of them the player is asked to
        // click the map.
        g.Do("key Return", "wait 3", "key Return", "wait 1");
        Assert.Contains("Click on the map", g.Screen);

        // The first node of the longest chain is the target of both the search click and, after
        // Tab, the breach click.
        Node[] chain = g.Chains.OrderByDescending(c => c.Length).First();
        g.Click(chain[0].transform.position).Do("wait 3");
        Assert.Contains("Press Tab", g.Screen);
        g.Do("key Tab", "wait 3");
        Assert.Contains("click a node you found", g.Screen);
        // In INFECT mode, clicking the same point breaches the node, and the tutorial then brings
        // the scanner in.
        g.Click(chain[0].transform.position).Do("wait 3");
        Assert.Contains("scanner", g.Screen);
        Assert.True(g.Get<BounceScanner>().gameObject.activeSelf);

        // Two more Returns end the tutorial: it is marked done in the save data and the countdown
        // canvas appears.
        g.Do("key Return", "wait 3", "key Return", "wait 3");
        Assert.True(SaveSystem.Data.doneTutorial);
        Assert.False(g.World.inTutorial);
        Assert.True(GameObject.Find("CountdownCanvas").GetComponent<Canvas>().enabled);
        // The countdown after the tutorial takes no click.
        g.Click(Vector2.zero);
        Assert.Equal(12, g.World.numActionsLeft);
        g.Do("wait 4");
        // The countdown has ended four seconds later and the floor is live.
        Assert.True(g.World.gameActive);
    }

    [Fact]
    public void Escape_skips_the_rest_of_the_tutorial()
    {
        using var g = new Game();
        // Escape two seconds into the tutorial marks it done and ends it, and the host keeps
        // running.
        g.Do("type NameField neo", "click Login", "wait 2", "key Escape", "wait 1");
        Assert.True(SaveSystem.Data.doneTutorial);
        Assert.False(g.World.inTutorial);
        Assert.False(Host.quit);
    }

    [Fact]
    public void A_floor_holds_its_nodes_and_the_HUD_counts_down()
    {
        using var g = new Game().StartFloor();
        Node[] nodes = g.Nodes;
        // The pool holds 31 nodes: the first is the security node and the other 30 start clean,
        // which is the 0/30 on the HUD.
        Assert.Equal(31, nodes.Length);
        Assert.True(nodes[0].isSecurityNode);
        Assert.All(nodes.Skip(1), n => Assert.False(n.isSecurityNode || n.infected));
        float left = g.Get<Timer>().timeLeft;
        g.Do("wait 1");
        // One second of play takes one second off the timer, checked to one decimal.
        Assert.Equal(left - 1, g.Get<Timer>().timeLeft, 1);
        // Screen joins the HUD's text lines with " / ": floor, money $100, 0/30 infected at 0%,
        // and 12 moves.
        Assert.Contains("Info: FLOOR 1 /  / MONEY: / $100 /  / Infected / 0/30 / 0% /  / Moves left / 12", g.Screen);
    }

    [Fact]
    public void Search_costs_a_move_reveals_the_nodes_it_touches_and_has_a_cooldown()
    {
        using var g = new Game().StartFloor();
        Vector2 at = g.Nodes[5].transform.position;
        // The second press follows at once, inside the cooldown, so only one move is spent: 12
        // goes to 11.
        g.Click(at).Do("press", "wait 0.4");
        Assert.Equal(11, g.World.numActionsLeft);
        // The wave's scale is its diameter, so half of it is the radius reached after 0.4 s.
        float radius = g.World.searchWavePool.GetChild(0).localScale.x / 2;
        // A node must be visible exactly when it lies strictly inside that radius of the click
        // point, with no exceptions either way.
        Assert.All(g.Nodes, n => Assert.Equal(Vector2.Distance(n.transform.position, at) < radius, n.visibilityAmount > 0));
        // 0.6 s after the first press the cooldown is over, and this press costs the next move.
        g.Do("wait 0.2", "press");
        Assert.Equal(10, g.World.numActionsLeft);
    }

    [Fact]
    public void A_floor_is_cleared_by_breaching_what_six_searches_show()
    {
        // Six searches across the map, then a breach of each node they showed that isn't infected yet.
        using var g = new Game().StartFloor();
        var shown = new List<string>();
        // Two rows at y ±2.25 and three columns at x −5.3, 0 and 5.3 give six search points.
        foreach (float y in new[] { 2.25f, -2.25f })
            foreach (float x in new[] { -5.3f, 0, 5.3f })
                shown.AddRange(Regex.Matches(g.Do($"mouse {x} {y}", "press", "wait 1").Screen, @"NodeBody at (\S+) ").Select(m => m.Groups[1].Value));
        g.Do("key Alpha1");
        // The Where is deferred, so the screen is read again before each click. A node listed with
        // an opaque colour (alpha FF) is skipped as already infected by an earlier breach's chain.
        foreach (string at in shown.Distinct().Where(at => !Regex.IsMatch(g.Screen, $"NodeBody at {Regex.Escape(at)} #\\w{{6}}FF")))
            g.Do($"mouse {at.Replace(',', ' ')}", "press", "wait 1.5");
        g.Do("wait 3", "key Space", "wait 3");
        Assert.Contains("ScoreTitle: FLOOR 1: CLEARED", g.Screen);
    }

    [Fact]
    public void Tab_1_and_2_switch_the_mode()
    {
        using var g = new Game().StartFloor();
        var mode = GameObject.Find("WaveMode").GetComponent<Text>();
        g.Do("key Tab");
        // The mode label brackets the active mode, with INFECT at the start of the text and SEARCH
        // at the end.
        Assert.StartsWith("[INFECT]", mode.text);
        g.Do("key Tab");
        Assert.EndsWith("[SEARCH]", mode.text);
        g.Do("key Alpha1");
        Assert.StartsWith("[INFECT]", mode.text);
        g.Do("key Alpha2");
        Assert.EndsWith("[SEARCH]", mode.text);
    }

    [Fact]
    public void Breach_infects_a_node_and_its_chain_and_the_security_node_adds_time()
    {
        using var g = new Game().StartFloor();
        Node[] chain = g.Chains.OrderByDescending(c => c.Length).First();
        g.Click(chain[0].transform.position).Do("wait 1");
        // The search click and the breach's click cost a move each, so 12 goes to 10.
        g.Breach(chain).Do("wait 3");
        Assert.Equal(10, g.World.numActionsLeft);
        Assert.All(chain, n => Assert.True(n.infected));
        // The HUD counts every node of the chain as infected, for example 6/30 for a six-node
        // chain.
        Assert.Contains($"{chain.Length}/30", g.Screen);
        // A second breach of an infected node costs a move and infects nothing more.
        g.Breach(chain).Do("wait 1");
        Assert.Equal(9, g.World.numActionsLeft);
        Assert.Contains($"{chain.Length}/30", g.Screen);

        float left = g.Get<Timer>().timeLeft;
        // Still in INFECT mode, the security node is breached. The timer, read before a 1 s wait,
        // ends more than 3 s higher, so the breach added more than 4 s.
        g.Click(g.Nodes[0].transform.position).Do("wait 1");
        Assert.True(g.Nodes[0].infected);
        Assert.True(g.Get<Timer>().timeLeft > left + 3);
        Assert.Equal(GlobalColour.good, GameObject.Find("Border").GetComponent<SpriteRenderer>().color);
        var scanner = g.Get<BounceScanner>();
        // Infecting the security node sets the scanner to its base speed plus chillSpeedMod.
        Assert.Equal(scanner.speed + scanner.chillSpeedMod, scanner.currentSpeed);
    }

    [Fact]
    public void A_scanner_that_crosses_a_wave_raises_the_alarm_once_for_it()
    {
        using var g = new Game().StartFloor();
        var scanner = g.Get<BounceScanner>();
        int detections = 0;
        // The listener counts OnDetect calls. A wave sent on top of the scanner must fire it
        // exactly once in 1.5 s.
        scanner.OnDetect.AddListener(() => detections++);
        g.Click(scanner.transform.position).Do("wait 1.5");
        Assert.Equal(1, detections);
        Assert.Equal(WorldControl.SecurityState.AAAAAAAAAAAAAAA, g.World.securityState);
        // The alarm state also adds screamSpeedMod to the scanner's speed and turns the border
        // bad.
        Assert.Equal(scanner.speed + scanner.screamSpeedMod, scanner.currentSpeed);
        Assert.Equal(GlobalColour.bad, GameObject.Find("Border").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void Winning_a_floor_pays_the_summary_and_opens_the_hub_on_the_next_floor()
    {
        using var g = new Game().StartFloor().WinFloor();
        int moves = g.World.numActionsLeft, seconds = (int)g.Get<Timer>().timeLeft;
        // There are exactly two rows: moves left and whole seconds left, each paid at $10. For
        // example, 8 moves and 20.7 s give $80 and $200.
        Assert.Equal(new[] { $"Actions Remaining {moves} x 10 ${moves * 10}", $"Seconds Remaining {seconds} x 10 ${seconds * 10}" }, g.Rows);
        // The purse holds the starting $100 plus both rows: 100 + 10 × (8 + 20) = $380 for that
        // example.
        Assert.Equal(100 + 10 * (moves + seconds), g.Get<VirtualCoinPurse>().totalMoney);
        g.Do("click ScoreContinue", "wait 1");
        Assert.Equal(GameView.Hub, WorldControl.currentView);
        Assert.Equal("FLOOR 2", GameObject.Find("TowerText").GetComponent<Text>().text);
    }

    [Fact]
    public void Losing_a_floor_pays_the_penalty_then_replays_it_or_ends_the_run()
    {
        using var g = new Game().StartFloor();
        Node[][] chains = g.Chains.OrderBy(c => c.Length).ToArray();
        g.Breach(chains.SkipLast(1).ToArray()).Do("key Alpha2");
        // The longest chain is left intact, and left is its node count.
        int left = chains.Last().Length;
        var timerText = GameObject.Find("TimerText").GetComponent<Text>();
        while (g.Get<Timer>().timeLeft > 5.5f) g.Do("wait 0.5");
        Assert.Equal(GlobalColour.neutral, timerText.color);
        g.Do("wait 1");
        Assert.Equal(GlobalColour.bad, timerText.color);
        g.Do("wait 6", "key Space", "wait 3");
        Assert.Contains("FLOOR 1: OUT OF TIME", g.Screen);
        // Each intact node costs $10, so a chain of 4 gives "Nodes Left Intact Penalty 4 x -10
        // -$40".
        Assert.Contains($"Nodes Left Intact Penalty {left} x -10 -${left * 10}", g.Rows);
        g.Do("click ScoreContinue", "wait 1");
        // A lost floor is replayed, so the hub still shows FLOOR 1.
        Assert.Equal("FLOOR 1", GameObject.Find("TowerText").GetComponent<Text>().text);
        // The wallet, 100 less the penalty, can't pay for any mod.
        int money = g.Get<VirtualCoinPurse>().totalMoney;
        g.Do("click ShopItem1", "wait 1");
        Assert.Equal(money, g.Get<VirtualCoinPurse>().totalMoney);
        // The click buys nothing: the purse is unchanged and modsPurchased holds no flags.
        Assert.Equal((ModType)0, g.World.modsPurchased);

        using var broke = new Game().StartFloor();
        // Twelve searches spend every move and infect no node.
        broke.Search(12);
        broke.Do("wait 3", "key Space", "wait 3");
        Assert.Contains("FLOOR 1: OUT OF ACTIONS", broke.Screen);
        // The purse is the starting 100 less 30 intact nodes × $10, which is −200.
        Assert.Equal(-200, broke.Get<VirtualCoinPurse>().totalMoney);
        broke.Do("click ScoreContinue", "wait 1");
        // Continuing with a negative purse ends the run with zero floors hacked.
        Assert.Contains("OUT OF MONEY. 0 FLOORS HACKED OF 10", broke.Screen);
    }

    [Fact]
    public void Space_pauses_losing_focus_pauses_and_Main_Menu_returns_to_login()
    {
        using var g = new Game().StartFloor();
        var timer = g.Get<Timer>();
        // Space pauses, and the timer read right after does not move over the next second.
        g.Do("key Space");
        float left = timer.timeLeft;
        g.Do("wait 1");
        Assert.True(WorldControl.isPaused);
        Assert.Equal(left, timer.timeLeft);
        Assert.Contains("lowpassCutoff=1300", g.Screen);
        // A second Space resumes play, and the window losing focus then pauses it again.
        g.Do("key Space", "focus false");
        Assert.True(WorldControl.isPaused);
        // Main Menu on the pause screen stops the floor and brings back the login canvas.
        g.Do("click MainMenu", "wait 1");
        Assert.Equal(GameView.MainMenu, WorldControl.currentView);
        Assert.False(g.World.gameActive);
        Assert.True(g.Get<LoginUI>().GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void The_shop_sells_distinct_mods_it_can_be_paid_for()
    {
        using var g = new Game().StartFloor().WinFloor().Do("click ScoreContinue", "wait 1");
        ShopModItem[] items = g.Get<ShopUI>().shopItems;
        // The three items on offer are three different mod types.
        Assert.Equal(3, items.Select(i => i.mod.type).Distinct().Count());
        g.Do("hover ShopItem1");
        // Hovering an item shows its shopkeeper text in the description.
        Assert.Equal(items[0].mod.shopkeepText, GameObject.Find("ShopDescription").GetComponent<Text>().text);
        var purse = g.Get<VirtualCoinPurse>();
        int money = purse.totalMoney;
        g.Do("click ShopItem1", "wait 1");
        // Buying takes the mod's cost from the purse and sets its flag in modsPurchased.
        Assert.Equal(money - items[0].mod.cost, purse.totalMoney);
        Assert.True(g.World.modsPurchased.Has(items[0].mod.type));
        g.Do("hover BoughtMods");
        // The bought list names the mod in upper case.
        Assert.Contains(items[0].mod.name.ToUpper(), GameObject.Find("BoughtText").GetComponent<Text>().text);
    }

    [Fact]
    public void Difficulty_rises_after_its_chill_time_with_a_warning_on_the_hub()
    {
        using var g = new Game().StartFloor().WinFloor().Do("click ScoreContinue", "wait 1");
        // GameObject.Find only finds active objects, so null means no warning panel is showing in
        // the first hub.
        Assert.Null(GameObject.Find("WarningPanel"));
        g.Do("click HubContinue", "wait 5").WinFloor().Do("click ScoreContinue", "wait 1");
        var generator = g.Get<HackConditionsGenerator>();
        var conditions = new[] { generator.startTimeConditions, generator.numScannerConditions, generator.scannerSpeedConditions, generator.numActionsConditions, generator.nodeRemainPenaltyConditions };
        // After the second floor, exactly one of the five conditions has risen to intensity 1. The
        // hub's warning quotes that condition's text.
        var raised = Assert.Single(conditions, c => c.currentIntensity == 1);
        Assert.Contains(raised.WarningDialogue, GameObject.Find("WarningText").GetComponent<Text>().text);
    }

    [Fact]
    public void After_the_last_floor_the_success_screen_shows_stats_and_returns_to_login()
    {
        using var g = new Game().StartFloor();
        // The current floor is set to the last one, so winning it ends the tower.
        g.World.currentLevel = g.World.numLevels;
        g.WinFloor().Do("click ScoreContinue", "wait 1", "key Space", "wait 1");
        Assert.Contains("EndTitle: MONEY'SURANCE CORP TOWER HACKED", g.Screen);
        var end = g.Get<EndStateUI>();
        g.Do("click Stats");
        // Stats toggles: the first click fills the background and reads HIDE, the second empties
        // it and reads SHOW.
        Assert.Equal(("HIDE STATS", 1f), (end.statsButtonText.text, end.statsBG.fillAmount));
        g.Do("click Stats");
        Assert.Equal(("SHOW STATS", 0f), (end.statsButtonText.text, end.statsBG.fillAmount));
        g.Do("click EndContinue", "wait 1");
        Assert.Equal(GameView.MainMenu, WorldControl.currentView);
        // Continue on the success screen returns to login and hides the end canvas.
        Assert.False(end.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void Settings_set_the_mixer_and_colours_and_are_found_again_after_a_restart()
    {
        using var g = new Game();
        g.Do("click LoginSettings", "wait 0.5", "slide MasterVol 50");
        // The master slider at 50 sets the mixer's masterVol to −40, and muting forces −80.
        Assert.Equal(-40, g.scene.mixer.exposedParameters["masterVol"]);
        g.Do("toggle MasterMute");
        Assert.Equal(-80, g.scene.mixer.exposedParameters["masterVol"]);
        Color before = GlobalColour.defualtNode;
        g.Do("click NodeColour", "click CloseSettings", "wait 0.5");
        // NodeColour changes the node colour straight away, from the login screen's settings.
        Assert.NotEqual(before, GlobalColour.defualtNode);

        g.StartFloor().Do("key Space", "click PauseSettings", "wait 0.5", "click NodeColour", "click ScannerColour");
        Color node = GlobalColour.defualtNode;
        // Only RGB is compared for ordinary nodes, so their alpha may differ, while the new colour
        // still reaches every one of them.
        Assert.All(g.Nodes.Skip(1), n => Assert.Equal((node.r, node.g, node.b), (n.GetComponent<SpriteRenderer>().color.r, n.GetComponent<SpriteRenderer>().color.g, n.GetComponent<SpriteRenderer>().color.b)));
        // With the security node clean, the border takes the node colour, and the scanner dot
        // takes the scanner colour.
        Assert.Equal(node, GameObject.Find("Border").GetComponent<SpriteRenderer>().color);
        Assert.Equal(GlobalColour.scanner, GameObject.Find("Scanner1Dot").GetComponent<SpriteRenderer>().color);
        // With the security node infected the border shows the good colour, and keeps showing it when that changes.
        g.Do("click CloseSettings", "wait 0.5", "key Space", "key Alpha1").Click(g.Nodes[0].transform.position);
        g.Do("wait 0.5", "key Space", "click PauseSettings", "wait 0.5", "click GoodColour");
        Assert.Equal(GlobalColour.good, GameObject.Find("Border").GetComponent<SpriteRenderer>().color);
        g.Do("click CloseSettings", "wait 0.5");

        // A second game on the same save directory reads the settings back: node colour, slider at
        // 50, mute on and −80 in the mixer.
        using var again = new Game(saveDir: g.saveDir);
        Assert.Equal(node, GlobalColour.defualtNode);
        Assert.Equal((50f, true), (again.Get<SettingsUI>().masterVolSlider.value, again.Get<SettingsUI>().masterVolMute.isOn));
        Assert.Equal(-80, again.scene.mixer.exposedParameters["masterVol"]);
    }

    [Fact]
    public void Quit_and_the_end_of_input_save_the_settings_left_open()
    {
        using var g = new Game();
        // The quit command saves the slider value left in the open settings.
        g.Do("click LoginSettings", "wait 1", "slide MasterVol 50", "quit");
        using var again = new Game(saveDir: g.saveDir);
        Assert.Equal(50f, again.Get<SettingsUI>().masterVolSlider.value);

        // Program.Main plays commands from standard input and takes its save folder from SAVE_DIR.
        // Here the input simply ends, and that end must save the 30. The variable is cleared
        // afterwards so later games do not use it.
        Environment.SetEnvironmentVariable("SAVE_DIR", again.saveDir);
        Console.SetIn(new StringReader("click LoginSettings\nwait 1\nslide MasterVol 30\n"));
        Program.Main();
        Environment.SetEnvironmentVariable("SAVE_DIR", null);
        using var third = new Game(saveDir: again.saveDir);
        Assert.Equal(30f, third.Get<SettingsUI>().masterVolSlider.value, 3);
    }

    [Fact]
    public void The_chat_plays_its_waits_and_variables_and_a_choice_plays_its_node()
    {
        using var g = new Game();
        string Chat() => Player.Plain(GameObject.Find("ChatLog").GetComponent<Text>().text);
        // The first chat line shows at once, and the next one waits about 1.6 s.
        Assert.Contains("neon_sparrow:  hey username, you there?", Chat());
        Assert.DoesNotContain("got a job", Chat());
        g.Do("wait 1.6");
        Assert.Contains("got a job for you", Chat());
        // Space skips the chat's wait, bringing in the next line and the choices.
        g.Do("key Space", "wait 0.1");
        Assert.Contains("security is a joke", Chat());
        Assert.Equal("what's the job?", GameObject.Find("Option2Label").GetComponent<Text>().text);
        // Choosing option 2 echoes the player's line under the username and plays only that
        // branch.
        g.Do("click Option2", "wait 1");
        Assert.Contains("username:  what's the job?", Chat());
        Assert.DoesNotContain("keep your waves", Chat());
        g.Do("wait 4");
        Assert.Contains("$nobody can help you", Chat());

        // CRLF line endings: the blank line is skipped and a line that only waits shows empty.
        g.Get<DialogueSystem>().RunDialogue(new TextAsset(":: Crlf\r\nhi\r\n\r\n|5\r\nbye\r\n") { name = "Crlf" }, "Crlf");
        g.Do("wait 1");
        // Lines are joined with " / " and each shown line carries an hh:mm:ss stamp. The stamped
        // line between hi and bye is the empty waiting one.
        Assert.Matches(@"  hi / \d\d:\d\d:\d\d   / \d\d:\d\d:\d\d  bye / $", Chat());
    }

    [Fact]
    public void The_wipe_never_repeats_its_last_two_directions_and_swaps_while_covered()
    {
        using var g = new Game();
        var cover = GameObject.Find("Cover").GetComponent<Image>();
        // Two seeded Vertical/1 entries keep even the first wipe from using that direction.
        var directions = new List<(Image.FillMethod, int)> { (Image.FillMethod.Vertical, 1), (Image.FillMethod.Vertical, 1) };
        for (int i = 0; i < 12; i++)
        {
            g.Do("call TransitionCanvas TransitionUI.Test");
            var direction = (cover.fillMethod, cover.fillOrigin);
            // Each new wipe must differ from both of the two wipes before it.
            Assert.DoesNotContain(direction, directions.TakeLast(2));
            directions.Add(direction);
            // Each wipe is given 0.7 s before the next one is started.
            g.Do("wait 0.7");
        }

        var login = g.Get<LoginUI>().GetComponent<Canvas>();
        g.Do("type NameField neo", "click Login");
        while (login.enabled) g.Do("wait 0.0167");
        Assert.Equal(1, cover.fillAmount);
    }

    [Fact]
    public void Escape_quits_only_while_allowed_and_F_toggles_fullscreen_unless_typing()
    {
        using var g = new Game();
        g.Do("key F");
        Assert.False(Screen.fullScreen);
        // An F pressed while the name field is being typed in leaves fullscreen as the first F
        // left it.
        g.Do("type NameField f", "key F");
        Assert.False(Screen.fullScreen);
        // Escape 1.5 s after login only skips the tutorial. Once the following countdown has
        // passed, Escape quits the host.
        g.Do("click Login", "wait 1.5", "key Escape", "wait 1");
        Assert.False(Host.quit);
        g.Do("wait 4", "key Escape");
        Assert.True(Host.quit);
    }
}
