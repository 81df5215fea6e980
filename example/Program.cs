// Starts the game as Unity would: builds the scene, then plays it with commands read one a line
// from standard input (see README.md), until the input ends or the game quits.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string saveDir = Environment.GetEnvironmentVariable("SAVE_DIR");
        if (string.IsNullOrEmpty(saveDir))
            saveDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tower-game");

        var player = new Player(GameScene.Build(saveDir, Environment.TickCount), Console.Out);
        Host.Frame();
        Console.Write(player.Screen());

        string line;
        while ((line = Console.ReadLine()) != null && player.Run(line)) { }
        // The end of input closes the game as closing its window would.
        if (!Host.quit) Application.Quit();
    }
}
