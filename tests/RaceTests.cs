/*
 * Starts the race scene on its fixed test track, with one local human and three computer players,
 * and checks turns, power, fuel, finishing and standings. Most tests call World.Race, which waits
 * until the board is filled and the arena ready, then act through Local. Some make a match with
 * World.RedsOneSwapAway and World.Drag. Others force a finish by loading the first part with power
 * and calling EmptyParts. Results are read from the log with regular expressions and from the
 * screen listing.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The race started alone on the test track: one human and three computer players.</summary>
public class RaceTests
{
    private static UserController1 Local { get { return Race.instance.localPlayer; } }

    private static bool Logged(string text) { return World.Log.ToString().Contains(text); }

    /// <summary>Lines up three reds for the local human, whose car collects every colour.</summary>
    private static void RowMatch()
    {
        World.Race();
        // A new car is given to the local player before the board is set up, so every colour
        // powers one of its parts.
        Local.user.currentCar = Car.New(Local.user.id);
        World.RedsOneSwapAway();
        World.Do("wait 0.1");
        // Moves (2, 1) down to (2, 0), so reds fill (0, 0) to (2, 0). The wait of 0 returns at
        // once, so the checks can follow the turn frame by frame.
        World.Drag(2, 1, 2, 0, 0);
    }

    [Fact]
    public void AHumanTurnPowersThePartsDealsThePowerAndBurnsFuel()
    {
        RowMatch();
        Assert.True(World.Until(() => World.Screen().Contains("Floater(Clone)")));
        Assert.True(World.Until(() => Logged("Human players turn complete.")));
        Assert.Equal(PlayerState.TurnCompleted, Local.state);
        Assert.False(Arena.Instance.isInteractable);
        // Three reds on four parts of level 1: at least 3 x 4 x 1.1 power.
        float dealt = float.Parse(Regex.Match(World.Log.ToString(), Local.user.name + @" deals ([\d.]+) power").Groups[1].Value);
        Assert.True(dealt >= 13.2f);
        Assert.True(Local.points >= 2);
        // One turn burns 3 fuel from a tank of 30, leaving 27.
        Assert.True(Logged(Local.user.name + " fuel -3, tank 27/30"));
        Assert.Contains("Challenge " + (Local.currentChallengeIndex + 1), World.Screen());
    }

    [Fact]
    public void ComputerPlayersDealPowerNearTheirDifficultyAndBurnFuel()
    {
        RowMatch();
        Assert.True(World.Until(() => Logged("Ai players ready.")));
        var deals = Regex.Matches(World.Log.ToString(), @"\(Ai\) deals ([\d.]+) power").Select(m => float.Parse(m.Groups[1].Value)).ToList();
        Assert.Equal(3, deals.Count);
        // Each of the three computer deals falls within 2.5 to 7.5, around the test track's
        // average challenge difficulty of 5.
        Assert.All(deals, d => Assert.InRange(d, 2.5f, 7.5f));
        // FuelAmount is a fraction of the tank, so 0.9 matches 27 of 30 after one turn.
        Assert.All(Race.instance.aiPlayers, p => Assert.Equal(0.9f, p.FuelAmount, 3));
    }

    [Fact]
    public void CompletingTheTrackFinishesThePlayerAndDrivesTheCarToTheEnd()
    {
        World.Race();
        // 100 power is far more than the test track needs, so emptying the parts clears all three
        // challenges in one step.
        Local.PartCurrentPower[0] = 100;
        Local.EmptyParts();
        // One point for each of the test track's three challenges.
        Assert.Equal(3, Local.points);
        Assert.Equal(PlayerState.Finished, Local.state);
        Assert.Null(Local.currentChallenge);
        Assert.True(World.Until(() => Local.transform.position.z == 15));
        Assert.True(Camera.main.transform.position.z > -10);
    }

    [Fact]
    public void TheLocalCarPicksUpTheFuelItDrivesThrough()
    {
        World.Race();
        // With the tank at 10 of 30, the pickup's +60 fills it back to 1.
        Local.AdjustFuel(-20);
        // The fuel item sits at z 12.5 on the road, before the car's stopping point at z 15.
        Assert.Contains("FuelItem(Clone) (0, 0, 12.5)", World.Screen());
        Local.PartCurrentPower[0] = 100;
        Local.EmptyParts();
        Assert.True(World.Until(() => Local.transform.position.z == 15));
        Assert.Equal(1f, Local.FuelAmount);
        Assert.True(Logged(Local.user.name + " fuel +60"));
        Assert.DoesNotContain("FuelItem(Clone)", World.Screen());
    }

    [Fact]
    public void RunningOutOfFuelFinishesThePlayerAndTheRaceEndsOutOfFuel()
    {
        World.Race();
        World.Pattern();
        // Leaves 3 fuel, enough for a single turn.
        Local.AdjustFuel(-27);
        World.Do("wait 0.1");
        // Drags (0, 2) to (3, 2) on the pattern that has no lines, so the turn scores nothing and
        // the last fuel runs out at 0 points.
        World.Drag(0, 2, 3, 2, 0);
        Assert.True(World.Until(() => Logged(Local.user.name + " ran out of fuel with 0 points.")));
        Assert.Equal(PlayerState.Finished, Local.state);
        Assert.True(World.Until(() => Logged("Race result: OutOfFuel, place 4 of 4"), 60));
    }

    [Fact]
    public void TheRaceEndsWithTheStandingsAndContinue()
    {
        World.Race();
        Local.PartCurrentPower[0] = 100;
        Local.EmptyParts();
        Assert.True(World.Until(() => World.Screen().Contains("WinPanel"), 60));
        Assert.Contains("playing=victoryMusic", World.Screen());
        Assert.Contains("Result (3, 9.4, 0) text=\"Won\"", World.Screen());
        Assert.Contains("text=\"1. " + Local.user.name + " 3\\n2.", World.Screen());
        World.Do("click Continue");
        Assert.True(Logged("Game is finished."));
    }

    [Fact]
    public void StandingsPutTheMostPointsFirstAndTiesToTheLaterPlayer()
    {
        World.Race();
        var players = Race.instance.players;
        int[] points = { 5, 3, 5, 0 };
        for (int i = 0; i < 4; i++) { players[i].points = points[i]; }
        // 5, 3, 5, 0 sorts to indexes 2, 0, 1, 3; of the two 5s, the one at index 2 goes before
        // the one at index 0.
        Assert.Equal(new[] { players[2], players[0], players[1], players[3] }, Race.instance.PlayersInOrder);
    }

    [Fact]
    public void AnOnlineRaceWaitsInItsRoomForTheSecondHuman()
    {
        // Set after the scene loads but before its first frame, so the race starts as online.
        World.Start("Race", beforeFirstFrame: () => Race.instance.matchParameters.isOnlineMatch = true);
        World.Do("wait 2");
        Assert.Equal(2, PunClient.Instance.ROOM_MAX_PLAYER_COUNT);
        Assert.True(Logged("Photon: no open room to join."));
        Assert.True(Logged("Joined a room of 2 seats."));
        // With no open room to join, a room of 2 seats is made, and the race waits with 3 players
        // instead of 4.
        Assert.Equal(3, Race.instance.players.Count);
        Assert.False(Logged("All players in game."));
    }
}
