/*
 * Runs the game through its command-line entry point: it starts the race scene, feeds typed
 * commands through standard input, and returns the log. The arguments choose the scene, seed,
 * platform and save folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start: both scenes from the command line, playing typed commands to the end.</summary>
public class StartTests
{
    private static string Play(string input, params string[] args)
    {
        World.Start("Race");
        // Program.Main reads its commands from this input until the end of the text.
        Console.SetIn(new StringReader(input));
        Program.Main(args);
        return World.Log.ToString();
    }

    [Fact]
    public void TheRaceStartsAloneOnASeedAndListsItsScreen()
    {
        string log = Play("wait 3\nscreen\nfly away\nclick Nowhere\n", "Race", "--seed", "3", "--mobile");
        Assert.Equal(RuntimePlatform.Android, Application.platform);
        // 35 slots, the full 7 × 5 board.
        Assert.Equal(35, World.Board().Count);
        Assert.Contains("Human players ready. (1)", log);
        Assert.Contains("RaceCanvas/ChallengeDialog/Challenge/Leg (0.5, 9, 0) text=\"Challenge 1\"", log);
        Assert.Contains("unknown command: fly", log);
        Assert.Contains("cannot do that: click Nowhere", log);
    }

    [Fact]
    public void TheMenuStartsOnItsSaveFolderAndSavesAtTheEnd()
    {
        string data = World.NewFolder();
        string log = Play("click CloseNotification\nscreen\n", "--data", data);
        Assert.Contains("Canvas/InfoBar/PlayerName (460, 1230, 0) image=PlayerName text=\"Bjorn Powers\"", log);
        // The notice is checked only in the listing after the close command, since the log before
        // that still shows it.
        Assert.DoesNotContain("Notification ", log.Substring(log.IndexOf("> screen")));
        Assert.True(File.Exists(Path.Combine(data, "game.json")));
        // Saving is the last thing logged, after the input runs out.
        Assert.EndsWith("Game saved.\n", log.Replace("\r", ""));
    }
}
