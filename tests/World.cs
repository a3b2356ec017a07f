using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene of the game on the stand-in host, as play/ does, and plays typed commands.
/// </summary>
public static class World
{
    private static bool registered;
    public static StringWriter Log;

    public static void Start(string scene, int seed = 1, string data = null, bool mobile = false, Action beforeFirstFrame = null)
    {
        if (!registered)
        {
            Program.Register();
            registered = true;
        }
        Host.Reset();
        Game.instance = null;
        UnityEngine.Random.InitState(seed);
        Application.platform = mobile ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
        Application.persistentDataPath = data ?? NewFolder();
        Log = new StringWriter();
        Console.SetOut(Log);
        Host.LoadScene(scene);
        beforeFirstFrame?.Invoke();
        Host.Frame();
    }

    public static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "race-tests-" + Guid.NewGuid().ToString("N"));
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) { Host.Execute(command); }
    }

    /// <summary>The race scene started alone, its board filled and its first turn begun.</summary>
    public static void Race(int seed = 1)
    {
        Start("Race", seed);
        Do("wait 3");
        Assert.Equal(ArenaState.Ready, Arena.Instance.State);
    }

    /// <summary>The board as the screen shows it: the sprite of each gem at rest in its slot.</summary>
    public static Dictionary<(int, int), string> Board()
    {
        var board = new Dictionary<(int, int), string>();
        foreach (Match m in Regex.Matches(Host.Listing(), @"Arena/Gem\(Clone\) \((\d+), (\d+), 0\) sprite=(\w+)"))
        {
            board[(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))] = m.Groups[3].Value;
        }
        return board;
    }

    /// <summary>Fills the board so that nothing lines up: type (x + 2y) mod 5.</summary>
    public static void Pattern()
    {
        for (int x = 0; x < Arena.arenaSizeX; x++)
        {
            for (int y = 0; y < Arena.arenaSizeY; y++) { Arena.Instance.InsertGem(new Location(x, y), (GemType)((x + 2 * y) % 5)); }
        }
    }

    /// <summary>The pattern with reds at (0, 0), (1, 0) and (2, 1): swapping (2, 1) down lines up three.</summary>
    public static void RedsOneSwapAway()
    {
        Pattern();
        Arena.Instance.InsertGem(new Location(1, 0), GemType.red);
        Arena.Instance.InsertGem(new Location(2, 1), GemType.red);
    }

    /// <summary>Drags the gem in one slot to another, one typed command a step.</summary>
    public static void Drag(int fromX, int fromY, int toX, int toY, float wait = 3)
    {
        Do("press " + (100 + 100 * fromX) + " " + (100 + 100 * fromY), "move " + (100 + 100 * toX) + " " + (100 + 100 * toY), "wait 0.3", "release", "wait " + wait);
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    public static bool Until(Func<bool> condition, float seconds = 5)
    {
        for (int frame = 0; frame < seconds * 30 && !condition(); frame++) { Host.Frame(); }
        return condition();
    }

    public static string Screen()
    {
        return Host.Listing();
    }
}
