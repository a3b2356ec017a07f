/*
 * Each test drives a race through World's typed commands and drags, then takes the board as a map
 * from (x, y) slot to colour name and checks it with Lines, which finds any three of one colour in
 * a row or column. The match tests set up a board, make one swap, wait for the clear and refill,
 * and check the slot count, the match count and that nothing is left lined up. The gesture tests
 * start a fresh race for each recording and read the gesture that GameInput holds once the first
 * command has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board, its input and the gestures.</summary>
public class BoardTests
{
    /// <summary>
    /// Only these names can form a line in Lines, so slots holding anything else, such as fuel, are
    /// never counted.
    /// </summary>
    private static readonly string[] Colours = { "red", "green", "blue", "yellow", "purple" };

    [Fact]
    public void TheBoardFillsInOneCascadeWithNothingLinedUp()
    {
        World.Race();
        var board = World.Board();
        // 35 slots means 7 columns by 5 rows, the same grid that the other tests index with x from
        // 0 to 6 and y from 0 to 4.
        Assert.Equal(35, board.Count);
        Assert.Empty(Lines(board));
    }

    [Fact]
    public void ARowMatchClearsAndTheBoardRefills()
    {
        World.Race();
        World.RedsOneSwapAway();
        World.Do("wait 0.1");
        World.Drag(2, 1, 2, 0, 0);
        Assert.True(World.Until(() => World.Screen().Contains("Nice!")));
        World.Do("wait 3");
        // At least three, not exactly three, because the refill may cascade into further matches
        // during the 3 s wait.
        Assert.True(Arena.Instance.TurnMatchCount >= 3);
        var board = World.Board();
        Assert.Equal(35, board.Count);
        Assert.Empty(Lines(board));
    }

    [Fact]
    public void ADragOnABoardAwayFromTheOriginSwapsTheGemsUnderTheFinger()
    {
        World.Race();
        // The board moves one world unit to the right, and the press coordinates below account for
        // that shift.
        Arena.Instance.transform.position = new Vector3(1, 0, 0);
        World.RedsOneSwapAway();
        World.Do("wait 0.1");
        // One slot to the right, slot (2, 1) shows at pixel (400, 200).
        World.Do("press 400 200", "move 400 100", "wait 0.3", "release");
        Assert.True(World.Until(() => World.Screen().Contains("Nice!")));
    }

    [Fact]
    public void AColumnMatchClearsAndTheGemsAboveFall()
    {
        World.Race();
        World.Pattern();
        Arena.Instance.InsertGem(new Location(0, 0), GemType.green);
        Arena.Instance.InsertGem(new Location(0, 1), GemType.green);
        Arena.Instance.InsertGem(new Location(1, 2), GemType.green);
        World.Do("wait 0.1");
        World.Drag(1, 2, 0, 2);
        var board = World.Board();
        // Four greens line up in column 0; the yellow on top falls to the bottom.
        Assert.True(Arena.Instance.TurnMatchCount >= 4);
        Assert.Equal("yellow", board[(0, 0)]);
        Assert.Equal(35, board.Count);
        Assert.Empty(Lines(board));
    }

    [Fact]
    public void ADragCarriesTheGemAlongItsPathAndDrainsTheTimer()
    {
        World.Race();
        World.Pattern();
        World.Do("wait 0.1", "press 100 300", "move 400 300", "wait 1");
        // The timer is read while the finger is still down, one second into the drag.
        Assert.InRange(Arena.Instance.timeLeft, 0.75f, 0.82f);
        World.Do("release", "wait 1");
        var board = World.Board();
        // Row 2 is read left to right after the release, with x running from 0 to 6.
        Assert.Equal(new[] { "red", "green", "blue", "purple", "yellow", "purple", "red" }, Enumerable.Range(0, 7).Select(x => board[(x, 2)]));
        // The log must show the fuel change that the drag brought about.
        Assert.Contains("fuel -3", World.Log.ToString());
    }

    [Fact]
    public void InsertGemClampsAndReplaces()
    {
        World.Race();
        World.Pattern();
        World.Do("wait 0.1");
        Arena.Instance.InsertGem(new Location(9, -3), GemType.purple);
        World.Do("wait 0.1");
        // (9, -3) lands at (6, 0): x is clamped to the last column and y to the bottom row, and
        // the count stays 35 because the gem replaces the one already there.
        Assert.Equal("purple", World.Board()[(6, 0)]);
        Assert.Equal(35, World.Board().Count);
    }

    [Fact]
    public void FindMatch3MovesReturnsExactlyTheSwapsThatLineUpThree()
    {
        World.Race();
        World.RedsOneSwapAway();
        Arena.Instance.InsertGem(new Location(6, 4), GemType.Fuel);
        World.Do("wait 0.1");
        var board = World.Board();
        // Each pair is tried from both ends, and either end may line up: both moves are listed.
        var found = new HashSet<(int, int, int, int)>(Arena.Instance.FindMatch3Moves().Select(m => (m.start.x, m.start.y, m.end.x, m.end.y)));
        var expected = new HashSet<(int, int, int, int)>();
        foreach (var slot in board.Keys)
        {
            // Only the right and upper neighbours are tried, so each adjacent pair is visited
            // exactly once; both directions are then added below.
            foreach (var other in new[] { (slot.Item1 + 1, slot.Item2), (slot.Item1, slot.Item2 + 1) })
            {
                if (!board.ContainsKey(other)) { continue; }
                // The initializer runs after the copy is made, so only the copy's two slots change
                // and board itself is left untouched.
                var swapped = new Dictionary<(int, int), string>(board) { [slot] = board[other], [other] = board[slot] };
                if (Lines(swapped).Any())
                {
                    expected.Add((slot.Item1, slot.Item2, other.Item1, other.Item2));
                    expected.Add((other.Item1, other.Item2, slot.Item1, slot.Item2));
                }
            }
        }
        Assert.Contains((2, 0, 2, 1), expected);
        Assert.Equal(expected, found);
    }

    /// <summary>The slots in a line of three or more of one colour.</summary>
    private static List<(int, int)> Lines(Dictionary<(int, int), string> board)
    {
        // A slot is added once for each direction in which it starts a line, so it can appear
        // twice; for example, reds at (0,0), (1,0) and (2,0) add only (0,0). Callers test only for
        // emptiness.
        var lined = new List<(int, int)>();
        foreach (var (slot, colour) in board)
        {
            if (!Colours.Contains(colour)) { continue; }
            foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
            {
                // Off-board neighbours give null from GetValueOrDefault, which never equals a
                // colour name, so edges need no bounds checks.
                if (board.GetValueOrDefault((slot.Item1 + dx, slot.Item2 + dy)) == colour && board.GetValueOrDefault((slot.Item1 + 2 * dx, slot.Item2 + 2 * dy)) == colour)
                {
                    lined.Add(slot);
                }
            }
        }
        return lined;
    }

    private static Gesture Record(bool mobile, params string[] commands)
    {
        // A new race on each call, so earlier recordings never leak into this one.
        World.Start("Race", 1, null, mobile);
        World.Do(commands[0]);
        // The gesture is captured right after the first command, and that same object is checked
        // after the remaining commands and a 0.5 s wait.
        Gesture gesture = GameInput.Instance.gesture;
        World.Do(commands.Skip(1).ToArray());
        World.Do("wait 0.5");
        Assert.True(gesture.ready);
        return gesture;
    }

    [Fact]
    public void MouseGestures()
    {
        Assert.True(Record(false, "press 100 1100", "release").singleTap);
        Assert.True(Record(false, "press 100 1100", "release", "press 100 1100", "release").doubleTap);
        Assert.True(Record(false, "press 100 1100", "wait 0.7", "release").longTap);
        Gesture drag = Record(false, "press 100 1100", "move 700 1100", "wait 0.3", "release");
        Assert.True(drag.drag);
        // Moving the finger 600 px to the right records -600, so touchDelta's sign is the opposite
        // of the finger's motion.
        Assert.Equal(-600f, drag.touchDelta.x);
        // The same 600 px move with no 0.3 s hold counts as a swipe rather than a drag.
        Assert.True(Record(false, "press 100 1100", "move 700 1100", "release").swipe);
    }

    [Fact]
    public void TouchGestures()
    {
        Assert.True(Record(true, "touch 0 100 1100", "lift 0").singleTap);
        // Moving the touch 300 px before lifting it turns the tap into a swipe.
        Assert.True(Record(true, "touch 0 100 1100", "touch 0 400 1100", "lift 0").swipe);
        Assert.True(Record(true, "touch 0 100 1100", "wait 0.4", "lift 0").longTap);
        Gesture resize = Record(true, "touch 0 100 1100", "touch 1 300 1100", "touch 1 350 1100", "touch 1 400 1100", "lift 0", "lift 1");
        // The first ratio is against the distance where the pinch began (200 px), the next against 250.
        Assert.Contains("Resize change magnitude is 1.25", World.Log.ToString());
        // The last step goes from 250 px to 300 px, giving 1.2, which is checked to three decimal
        // places.
        Assert.Equal(300f / 250f, resize.resizeDelta, 3);
    }
}
