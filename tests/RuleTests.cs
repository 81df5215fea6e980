// The rules and branches that the game's parts rest on.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests drive a scripted Game harness through commands, then check world state, map geometry or
/// screen text. Each test builds its own Game in a using block, and most start a floor first.
/// Helpers such as Search, WaitForTime, WinFloor and Buy advance play before the asserts read
/// World, HackConditionsGenerator or the screen.
/// </summary>
public class RuleTests
{
    [Fact]
    public void Map_chains_link_within_a_wave_and_stand_apart_from_each_other()
    {
        using var g = new Game().StartFloor();
        // With a 0.15 node radius, two nodes in one chain must be more than 0.3 apart, and nodes
        // in different chains more than reach plus 0.15 apart.
        float reach = g.World.virusWaveInfectMaxSize / 2, nodeRadius = 0.15f;
        Node[] nodes = g.Nodes;
        // The first node forms a chain on its own.
        Assert.Single(nodes[0].GetChain());
        var bounds = new Bounds(Vector3.zero, g.Get<MapControl>().mapSize);
        foreach (Node a in nodes)
        {
            Assert.True(bounds.IsPointInside(a.transform.position));
            foreach (Node b in nodes.Where(b => b != a))
            {
                float d = Vector2.Distance(a.transform.position, b.transform.position);
                Assert.True(a.GetChain() == b.GetChain() ? d > nodeRadius * 2 : d > reach + nodeRadius);
            }
        }
        // Consecutive nodes in each chain lie closer than reach, so a wave can pass from one to
        // the next.
        foreach (Node[] chain in g.Chains)
            for (int i = 1; i < chain.Length; i++)
                Assert.True(Vector2.Distance(chain[i - 1].transform.position, chain[i].transform.position) < reach);
    }

    [Fact]
    public void Moves_stop_at_zero_in_the_tutorial_without_ending_it()
    {
        using var g = new Game();
        // Logs in as neo and steps through the tutorial prompts.
        g.Do("type NameField neo", "click Login", "wait 5", "key Return", "wait 3", "key Return", "wait 1");
        // Fourteen searches drain the moves; the asserts check that the count halts at zero while
        // the view and tutorial stay as they were.
        g.Search(14);
        g.Do("wait 2");
        Assert.Equal(0, g.World.numActionsLeft);
        Assert.Equal(GameView.Game, WorldControl.currentView);
        Assert.True(g.World.inTutorial);
    }

    [Fact]
    public void Running_out_of_time_and_moves_together_names_both()
    {
        using var g = new Game().StartFloor();
        g.Search(11);
        // Fixes each frame at 0.03 seconds, so waits advance the timer by a known amount.
        Host.deltaTime = 0.03f;
        g.WaitForTime(0.03f).Do("press", "wait 3", "key Space", "wait 3");
        Assert.Contains("FLOOR 1: OUT OF TIME AND ACTIONS", g.Screen);
    }

    [Fact]
    public void NextLevel_stops_at_the_hardest_and_never_raises_start_time_for_ThrillSeeker()
    {
        using var g = new Game().StartFloor();
        var generator = g.Get<HackConditionsGenerator>();
        var conditions = new[] { generator.startTimeConditions, generator.numScannerConditions, generator.scannerSpeedConditions, generator.numActionsConditions, generator.nodeRemainPenaltyConditions };
        // Forty steps are expected to push every condition to its maximum.
        for (int i = 0; i < 40; i++) g.Do("call World HackConditionsGenerator.NextLevel");
        Assert.All(conditions, c => Assert.True(c.IsAtMax()));
        Assert.Equal("start time: 30 | scanners: 2 | scanner speed: 2.5 | actions: 8 | node penalty: 30", generator.currentConditions.ToString());
        // Past the hardest level, NextLevel returns null.
        Assert.Null(generator.NextLevel());

        // Wins a floor and buys ThrillSeeker, then repeats the forty steps; start time intensity
        // stays at 0 while actions still reach their maximum.
        using var thrill = new Game().StartFloor().WinFloor().Do("click ScoreContinue", "wait 1").Buy(ModType.ThrillSeeker);
        generator = thrill.Get<HackConditionsGenerator>();
        for (int i = 0; i < 40; i++) thrill.Do("call World HackConditionsGenerator.NextLevel");
        Assert.Equal(0, generator.startTimeConditions.currentIntensity);
        Assert.True(generator.numActionsConditions.IsAtMax());
    }
}
