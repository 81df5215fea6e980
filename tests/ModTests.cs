// Each of the 15 mods taking its effect in play.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ModTests
{
    /// <summary>
    /// Each case plays floor 2 with the mod just bought and checks one visible effect. There is no
    /// default case, so a value without a case only checks that the purchase and the floor start
    /// raise no errors.
    /// </summary>
    [Theory]
    [InlineData(ModType.Pathogen)]
    [InlineData(ModType.Carrier)]
    [InlineData(ModType.BiggerBoat)]
    [InlineData(ModType.Clairvoyance)]
    [InlineData(ModType.StealthInfectionBonus)]
    [InlineData(ModType.CloseCallBonus)]
    [InlineData(ModType.ThrillSeeker)]
    [InlineData(ModType.LastSecondBonus)]
    [InlineData(ModType.ViralChains)]
    [InlineData(ModType.SilenceBonus)]
    [InlineData(ModType.FreezeWaves)]
    [InlineData(ModType.QuickSearch)]
    [InlineData(ModType.Trade)]
    [InlineData(ModType.Panic)]
    [InlineData(ModType.Vulnerability)]
    public void Mod_takes_its_effect(ModType mod)
    {
        // Bought in the hub after the first floor; its effects show on the second.
        using var g = new Game().StartFloor().WinFloor().Do("click ScoreContinue", "wait 1").Buy(mod).Do("click HubContinue", "wait 5");
        var scanner = g.Get<BounceScanner>();
        // Chains are sorted shortest first, so chains[0] is the one that BiggerBoat and
        // LastSecondBonus breach on its own.
        Node[][] chains = g.Chains.OrderBy(c => c.Length).ToArray();
        switch (mod)
        {
            case ModType.Pathogen:
                // Detect sends a search wave onto the first scanner. With Pathogen, that detection
                // alone must leave some node infected, with no breach clicked.
                g.Detect();
                Assert.Contains(g.Nodes, n => n.infected);
                break;
            case ModType.Carrier:
                g.Detect();
                // After the detection, the scanner's third child sprite must show the good colour.
                Assert.Equal(GlobalColour.good, scanner.transform.GetChild(2).GetComponent<SpriteRenderer>().color);
                break;
            case ModType.BiggerBoat:
                g.Breach(chains[0]).Do("wait 1");
                // One second after the breach, the first pooled virus wave must have the boosted
                // size, compared to three decimals.
                Assert.Equal(g.World.modBoostedVirusSize, g.World.virusWavePool.GetChild(0).localScale.x, 3);
                break;
            case ModType.Clairvoyance:
                // The chain's far end lies beyond the wave's reach.
                float Reach(Node n) => n.GetChain().Max(o => Vector2.Distance(n.transform.position, o.transform.position));
                // Reach is the distance from a node to the farthest node of its own chain. The
                // start is the node with the largest reach of all nodes.
                Node start = g.Nodes.OrderBy(Reach).Last();
                Node[] chain = start.GetChain().ToArray();
                // This precondition puts the far end more than 0.2 beyond the wave's radius, so
                // the far end's visibility does not come from the wave touching it.
                Assert.True(Reach(start) > g.World.clairvoyanceSearchWaveSize / 2 + 0.2f);
                g.Click(start.transform.position).Do("wait 0.9");
                Assert.All(chain, n => Assert.True(n.visibilityAmount > 0.9f));
                break;
            case ModType.StealthInfectionBonus:
                g.WinFloor();
                Assert.Contains("Invisible Node Infection 30 x 10 $300", g.Rows);
                break;
            case ModType.CloseCallBonus:
                // This leaves chains.Length + 1 moves, and WinFloor spends one per chain, so the
                // floor is won with a single move left. For example, 12 moves and 5 chains give 6
                // searches.
                g.Search(g.World.numActionsLeft - chains.Length - 1);
                g.WinFloor();
                Assert.Contains("Close Call $100", g.Rows);
                break;
            case ModType.ThrillSeeker:
                // ThrillSeeker makes the floor's timer start at 10 seconds, and it is already
                // running.
                Assert.Equal(10, g.Get<Timer>().startTime);
                Assert.True(g.Get<Timer>().timeLeft < 10);
                break;
            case ModType.LastSecondBonus:
                // All chains but the shortest are breached first. The clock then runs down to 0.8
                // s before the last breach, so the win lands in the final second.
                g.Breach(chains.Skip(1).ToArray()).WaitForTime(0.8f).Breach(chains[0]).Do("wait 3", "key Space", "wait 3");
                Assert.Contains("Last Second $50", g.Rows);
                break;
            case ModType.ViralChains:
                g.Detect();
                // slowAmount is private, so reflection reads it. After one detection it must equal
                // one slowIncrement.
                Assert.Equal(scanner.slowIncrement, (float)typeof(BounceScanner).GetField("slowAmount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scanner));
                break;
            case ModType.SilenceBonus:
                g.WinFloor();
                Assert.False(g.World.hasBeenDetected);
                Assert.Contains("Stealth Hack $400", g.Rows);
                break;
            case ModType.FreezeWaves:
                // The position is sampled half a second after the detection and again a second
                // later. Equal readings mean the scanner stood still.
                g.Detect().Do("wait 0.5");
                Vector3 at = scanner.transform.position;
                g.Do("wait 1");
                Assert.Equal(at, scanner.transform.position);
                break;
            case ModType.QuickSearch:
                // 0.55 s after the press, the search wave is already switched off.
                g.Do("mouse 0 0", "press", "wait 0.55");
                Assert.False(g.World.searchWavePool.GetChild(0).gameObject.activeSelf);
                break;
            case ModType.Trade:
                g.Search(10);
                // Ten searches, then the clock is run to 0.05 s left and 0.1 s past it. One move
                // remains and more than 1.5 s are back on the clock, yet the floor still ends out
                // of time six seconds later.
                g.WaitForTime(0.05f).Do("wait 0.1");
                Assert.Equal(1, g.World.numActionsLeft);
                Assert.True(g.Get<Timer>().timeLeft > 1.5f);
                g.Do("wait 6", "key Space", "wait 3");
                Assert.Contains("FLOOR 2: OUT OF TIME", g.Screen);
                break;
            case ModType.Panic:
                // Nothing is infected until 3.1 s are left. 0.2 s later a whole chain is infected
                // at once, with no breach clicked.
                g.WaitForTime(3.1f);
                Assert.DoesNotContain(g.Nodes, n => n.infected);
                g.Do("wait 0.2");
                Node infected = g.Nodes.First(n => n.infected);
                Assert.All(infected.GetChain(), n => Assert.True(n.infected));
                break;
            case ModType.Vulnerability:
                g.Detect();
                // One detection makes every node, the security node included, more than 0.8
                // visible.
                Assert.All(g.Nodes, n => Assert.True(n.visibilityAmount > 0.8f));
                break;
        }
    }
}
