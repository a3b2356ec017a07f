/*
 * A serializable move of one gem between two arena cells. Execute moves it from start to end, and
 * Undo moves it back by calling MoveGem in reverse. Random picks a random cell and a random
 * neighbouring cell that lies on the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Move
{

    public Arena arena;
    public Location start;
    public Location end;
    public int value;
    public GemType type;

    public GemType Type
    {
        get { return type; }
        set { type = value; }
    }

    /// <summary>
    /// Both locations are left at the default Location until the caller fills them.
    /// </summary>
    public Move(Arena arena)
    {
        start = new Location();
        end = new Location();
        this.arena = arena;
    }
    public Move(Arena arena, Location start, Location end)
    {
        this.start = start;
        this.end = end;
        this.arena = arena;

        // Out-of-range coordinates are pulled to the nearest edge cell; for example, x = -1
        // becomes 0 and x = arenaSizeX becomes arenaSizeX - 1.
        this.start.x = Mathf.Clamp(this.start.x, 0, Arena.arenaSizeX - 1);
        this.start.y = Mathf.Clamp(this.start.y, 0, Arena.arenaSizeY - 1);
        this.end.x = Mathf.Clamp(this.end.x, 0, Arena.arenaSizeX - 1);
        this.end.y = Mathf.Clamp(this.end.y, 0, Arena.arenaSizeY - 1);
    }

    public void Execute()
    {
        arena.MoveGem(start, end);
    }

    public void Undo()
    {
        arena.MoveGem(end, start);
    }

    public static Move Random(Arena arena)
    {
        Move move = new Move(arena);
        move.start.x = UnityEngine.Random.Range(0, Arena.arenaSizeX);
        move.start.y = UnityEngine.Random.Range(0, Arena.arenaSizeY);
        // Only directions that stay on the grid are offered, so a corner cell gets two options, an
        // edge cell three and an interior cell four.
        List<Direction> options = new List<Direction>();
        if (move.start.x > 0) { options.Add(Direction.Left); }
        if (move.start.x < Arena.arenaSizeX - 1) { options.Add(Direction.Right); }
        if (move.start.y > 0) { options.Add(Direction.Down); }
        if (move.start.y < Arena.arenaSizeY - 1) { options.Add(Direction.Up); }
        // The integer Range excludes its maximum, so each offered direction is equally likely; Up
        // means y + 1.
        Direction dir = options[UnityEngine.Random.Range(0, options.Count)];
        if (dir == Direction.Up)
        {
            move.end = new Location(move.start.x, move.start.y + 1);
        }
        else if (dir == Direction.Down)
        {
            move.end = new Location(move.start.x, move.start.y - 1);
        }
        else if (dir == Direction.Left)
        {
            move.end = new Location(move.start.x - 1, move.start.y);
        }
        else if (dir == Direction.Right)
        {
            move.end = new Location(move.start.x + 1, move.start.y);
        }
        return move;
    }
}
