/*
 * Checks the game rules without playing: building and serializing match parameters, ordering match
 * results, rank changes, user JSON, Power, Move and StringCipher. xUnit creates a new instance for
 * each test, so the constructor starts the race scene before every test. Move uses Arena.Instance
 * from that scene, and the log checks read World.Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FingerClient;
using UnityEngine;
using Xunit;

/// <summary>The first commit's rules that run by themselves.</summary>
public class RulesTests
{
    public RulesTests() { World.Start("Race"); }

    [Fact]
    public void MatchParametersCreateScalesWithRankAndLength()
    {
        User user = User.New();
        user.rank = 10;
        MatchParameters p = MatchParameters.Create(user, false);
        // At rank 10, the length must fall between 4 and 9 and the difficulty must scale with it.
        // For length 4, that is 7 × 0.75 × 4 − 1 = 20 up to 7 × 1.3333334 × 4 + 1 ≈ 38.3.
        Assert.InRange(p.length, 4, 9);
        Assert.Equal(3, p.playerCount);
        Assert.InRange(p.difficulty, 7 * 0.75f * p.length - 1, 7 * 1.3333334f * p.length + 1);
        Assert.Equal(p.length, p.affinityStack.Count);
        Assert.Equal(p.length, p.difficultyStack.Count);
        Assert.True(p.fuelBonusStack.Count >= p.length);
        // The difficulty is split across the challenges, so their sum may differ from the total by
        // up to 1 per challenge.
        Assert.InRange(p.difficultyStack.Sum(), p.difficulty - p.length, p.difficulty + p.length);
        // Every fuel bonus above zero has the same value, the largest in the stack.
        Assert.All(p.fuelBonusStack.Where(f => f > 0), f => Assert.Equal(p.fuelBonusStack.Max(), f));
    }

    [Fact]
    public void MatchParametersTestIsTheFixedTestTrack()
    {
        MatchParameters p = MatchParameters.Test(true);
        Assert.True(p.isOnlineMatch);
        Assert.Equal(4, p.playerCount);
        Assert.Equal(3, p.length);
        Assert.Equal(5, p.AverageChallengeDifficulty);
        Assert.True(p.affinityStack.Count(a => a == GemType.yellow) >= 1);
        // An average of 5 over 3 challenges gives the difficulty of 15 in the description.
        Assert.Equal("Difficulty 15 yellow Road, 3km", p.Description);
        Assert.Equal(3, p.ChallengeFuelConsumption(2));
    }

    [Fact]
    public void MatchParametersJsonRoundTripAndBadField()
    {
        MatchParameters p = MatchParameters.Test(false);
        MatchParameters back = MatchParameters.FromJson(p.ToJson());
        Assert.Equal(p.affinityStack, back.affinityStack);
        Assert.Equal(p.difficultyStack, back.difficultyStack);
        Assert.Equal(p.fuelBonusStack, back.fuelBonusStack);

        // The text value for length fails to parse, so length stays 0; difficulty 12 still loads
        // and an error is logged.
        MatchParameters partial = MatchParameters.FromJson("{\"length\":\"long\",\"difficulty\":12}");
        Assert.Equal(12, partial.difficulty);
        Assert.Equal(0, partial.length);
        Assert.Contains("Error occured during deserialization.", World.Log.ToString());
    }

    private static UserController1 Racer(string name, int points, bool local)
    {
        UserController1 racer = new GameObject(name).AddComponent<UserController1>();
        racer.user = User.New();
        racer.user.name = name;
        racer.points = points;
        racer.isLocal = local;
        // Starts each racer with a full tank, so no racer is ranked as out of fuel unless a test
        // drains the tank.
        racer.AdjustFuel(UserController1.FUEL_TANK);
        return racer;
    }

    [Fact]
    public void MatchResultOrdersWonAndLost()
    {
        // "a" and "me" are tied at 3, and the local "me" is placed first; the local id passed here
        // is Guid.Empty.
        var won = MatchResult.Create(new List<UserController1> { Racer("a", 3, false), Racer("me", 3, true), Racer("b", 1, false) }, Guid.Empty, false);
        Assert.Equal(RaceResult.Won, won.result);
        Assert.Equal(new[] { "me", "a", "b" }, won.playersInOrder.Select(u => u.name));
        Assert.Equal(new[] { 3f, 3f, 1f }, won.points);

        UserController1 me = Racer("me", 1, true);
        var lost = MatchResult.Create(new List<UserController1> { Racer("a", 3, false), me }, me.user.id, false);
        Assert.Equal(RaceResult.Lost, lost.result);
        Assert.Equal(1, lost.localPlayerIndex);
        // Second of two places gives 0.5; an id that is not in the result gives 0.
        Assert.Equal(0.5f, lost.RelativePlayerPosition(me.user.id));
        Assert.Equal(0f, lost.RelativePlayerPosition(Guid.NewGuid()));
    }

    [Fact]
    public void MatchResultPutsOutOfFuelAndQuitLast()
    {
        UserController1 me = Racer("me", 5, true);
        // Draining 100 empties the tank, so even with the most points "me" is placed last and the
        // result is OutOfFuel.
        me.AdjustFuel(-100);
        var oof = MatchResult.Create(new List<UserController1> { me, Racer("a", 1, false), Racer("b", 0, false) }, me.user.id, false);
        Assert.Equal(RaceResult.OutOfFuel, oof.result);
        Assert.True(oof.outOfFuel);
        Assert.Equal("me", oof.playersInOrder.Last().name);

        // Passing true for the last argument marks the race as quit, and the quitter comes last
        // despite leading on points.
        var quit = MatchResult.Create(new List<UserController1> { Racer("me", 5, true), Racer("a", 1, false) }, Guid.Empty, true);
        Assert.Equal(RaceResult.Quit, quit.result);
        Assert.True(quit.playerQuit);
        Assert.Equal("me", quit.playersInOrder.Last().name);
    }

    [Fact]
    public void UserRankAdjustsAndStopsAtZero()
    {
        User user = User.New();
        user.rank = 5;
        user.AdjustRank(1f);
        // A result of 1 adds 18 (5 to 23), 0.25 takes away 3 (23 to 20), and 0 from rank 2 stops
        // at 0 instead of going below it.
        Assert.Equal(23, user.rank);
        user.AdjustRank(0.25f);
        Assert.Equal(20, user.rank);
        user.rank = 2;
        user.AdjustRank(0f);
        Assert.Equal(0, user.rank);
    }

    [Fact]
    public void UserJsonRoundTrip()
    {
        User user = User.CreateAi(7);
        User back = User.FromJson(user.ToJson());
        Assert.Equal(user.id, back.id);
        Assert.Equal(user.name, back.name);
        Assert.True(back.isAi);
        Assert.Equal(7, back.aiDifficulty);
        Assert.Equal(user.currentCar.parts.Select(p => p.affinity), back.currentCar.parts.Select(p => p.affinity));
    }

    [Fact]
    public void PowerRisesToItsTargetAndDrains()
    {
        Power power = new Power();
        power.Add(4);
        Assert.False(power.isReady);
        // Power climbs towards its target over frames; 30 updates of 1 reach the full 4.
        for (int i = 0; i < 30; i++) { power.UpdatePower(1); }
        Assert.Equal(4f, power.Current);
        Assert.True(power.isReady);
        for (int i = 0; i < 60; i++) { power.Drain(); power.UpdatePower(1); }
        Assert.True(power.isEmpty);
        // AddQuick makes power ready at once, without the frames that Add needs.
        power.AddQuick(2);
        Assert.True(power.isReady);
        power.Reset();
        Assert.True(power.isEmpty);
    }

    [Fact]
    public void MoveClampsOntoTheBoardAndRandomStaysOnIt()
    {
        Move move = new Move(Arena.Instance, new Location(-2, 9), new Location(8, -1));
        // Off-board ends are clamped to the 7 × 5 board: (−2, 9) becomes (0, 4) and (8, −1)
        // becomes (6, 0).
        Assert.Equal((0, 4, 6, 0), (move.start.x, move.start.y, move.end.x, move.end.y));
        for (int i = 0; i < 200; i++)
        {
            Move random = Move.Random(Arena.Instance);
            Assert.InRange(random.end.x, 0, 6);
            Assert.InRange(random.end.y, 0, 4);
            // Each random move goes one step to a slot next to its start.
            Assert.Equal(1, Math.Abs(random.end.x - random.start.x) + Math.Abs(random.end.y - random.start.y));
        }
    }

    [Fact]
    public void StringCipherRoundTrip()
    {
        string secret = StringCipher.Encrypt2("fuel 27/30");
        Assert.NotEqual("fuel 27/30", secret);
        // Decrypt2 is given the secret with every '+' turned into a space, and still returns the
        // plain text.
        Assert.Equal("fuel 27/30", StringCipher.Decrypt2(secret.Replace("+", " ")));
    }
}
