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

    public Game(int seed = 1, Action<string> beforeStart = null)
    {
        beforeStart?.Invoke(saveDir);
        scene = GameScene.Build(saveDir, seed);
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

    public void Dispose()
    {
        if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
    }
}
