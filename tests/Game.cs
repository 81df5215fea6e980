// Test helper: a fresh start of the game on the scene the example builds, played with the
// example's own commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly GameScene scene;
    public readonly Player player;
    public readonly StringWriter output = new StringWriter();

    public Game(int seed = 1, string saveDir = null)
    {
        this.saveDir = saveDir ?? this.saveDir;
        scene = GameScene.Build(this.saveDir, seed);
        player = new Player(scene, output);
        Host.Frame();
    }

    public Game Do(params string[] commands)
    {
        foreach (string command in commands) player.Run(command);
        return this;
    }

    public T Get<T>() where T : UnityEngine.Object => scene.Get<T>();
    public WorldControl World => Get<WorldControl>();
    public string Screen => player.Screen();

    public Node[] Nodes
    {
        get
        {
            Transform pool = Get<MapControl>().nodePool;
            return Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i).GetChild(0).GetComponent<Node>()).ToArray();
        }
    }

    public Game Click(Vector2 at, int button = 0) => Do($"mouse {at.x} {at.y}", "press " + button);

    /// <summary>A first-time player logs in, skips the tutorial with Escape and waits out the countdown.</summary>
    public Game StartFloor(string name = "ada")
    {
        Do("type NameField " + name, "click Login", "wait 1.5", "key Escape", "wait 5");
        Assert.True(World.gameActive);
        return this;
    }

    /// <summary>Each chain of ordinary nodes once, security node left out.</summary>
    public Node[][] Chains => Nodes.Skip(1).Select(n => n.GetChain()).Distinct().Select(c => c.ToArray()).ToArray();

    /// <summary>INFECT mode, then a click on the first node of each chain; waits for the score summary.</summary>
    public Game Breach(params Node[][] chains)
    {
        Do("key Alpha1");
        foreach (Node[] chain in chains) Click(chain[0].transform.position);
        return this;
    }

    /// <summary>Buys a mod as the shop item's click does.</summary>
    public Game Buy(ModType type)
    {
        ShopUI shop = Get<ShopUI>();
        shop.BuyMod(shop.allMods.Single(m => m.type == type));
        return this;
    }

    /// <summary>A search wave where the first scanner is, so the scanner detects it.</summary>
    public Game Detect() => Do("key Alpha2").Click(Get<BounceScanner>().transform.position).Do("wait 0.2");

    /// <summary>Search clicks in the middle of the map, each after the cooldown.</summary>
    public Game Search(int times)
    {
        for (int i = 0; i < times; i++) Do("mouse 0 0", "press", "wait 0.5");
        return this;
    }

    public Game WaitForTime(float left)
    {
        while (Get<Timer>().timeLeft > left) Do("wait 0.0167");
        return this;
    }

    public Game WinFloor()
    {
        Breach(Chains).Do("wait 3", "key Space", "wait 3");
        Assert.Equal(GameView.ScoreSummary, WorldControl.currentView);
        return this;
    }

    /// <summary>Text of the score summary's rows, e.g. "Actions Remaining 5 x 10 $50".</summary>
    public string[] Rows => Enumerable.Range(1, 8).Select(i => GameObject.Find("Row" + i)).Where(r => r != null)
        .Select(r => string.Join(" ", r.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => Player.Plain(t.text)).Where(t => t != ""))).ToArray();

    public void Dispose()
    {
        Assert.Empty(Host.errors);
        if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
    }
}
