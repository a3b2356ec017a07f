/*
 * Builds the final standings of a race from the racers' controllers and answers where a given
 * player placed. Create decides the local player's outcome and moves that player to first or last
 * place in the caller's list to match. It then copies users and points in the resulting order, and
 * the position lookups scan that copied order by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MatchResult
{
    public MatchResult()
    {
        playersInOrder = new List<User>();
        points = new List<float>();
    }

    public List<User> playersInOrder { get; private set; }
    public List<float> points { get; private set; }

    public int totalParticipants { get; private set; }
    public bool playerQuit { get; private set; }
    public Guid localPlayerId { get; private set; }
    public bool outOfFuel { get; private set; }
    public int localPlayerIndex { get; private set; }
    public RaceResult result { get; private set; }

    public int GetPlayerIndex(Guid id)
    {
        for (int i = 0; i < playersInOrder.Count; i++)
        {
            if (playersInOrder[i].id == id)
            {
                return i;
            }
        }
        Debug.Log("Player was not found from match results.");
        // A missing id yields 0, which cannot be told apart from first place.
        return 0;
    }

    public static MatchResult Create(List<UserController1> players, Guid localPlayerId, bool playerQuit)
    {
        MatchResult r = new MatchResult();
        r.playerQuit = playerQuit;
        r.totalParticipants = players.Count;
        r.localPlayerId = localPlayerId;

        UserController1 localPlayer = LocalPlayer(players);
        // The first entry sets the benchmark, so the list must be non-empty and contain a local
        // controller. Otherwise the indexing, or the null returned by LocalPlayer, throws.
        float first = players[0].points;

        //if local player has most or equal points, it has won
        if (localPlayer.points >= first)
        {
            SetPlayerToPosition(players, 0);
            r.result = RaceResult.Won;
        }
        //otherwise it has lost
        if (localPlayer.points < first)
        {
            // A loss does not reorder the list, so the local player keeps whatever place it
            // already had.
            r.result = RaceResult.Lost;
        }
        
        //check oof
        if (localPlayer.OutOfFuel)
        {
            r.outOfFuel = true;
            SetPlayerToPosition(players, players.Count - 1);
            r.result = RaceResult.OutOfFuel;
        }

        //check quit
        if (playerQuit)
        {
            r.result = RaceResult.Quit;
            SetPlayerToPosition(players, players.Count - 1);
        }

        for (int i = 0; i < players.Count; i++)
        {
            UserController1 pl = players[i];
            r.playersInOrder.Add(pl.user);
            r.points.Add(pl.points);
        }

        r.localPlayerIndex = r.GetPlayerIndex(localPlayerId);

        return r;
    }

    private static UserController1 LocalPlayer(List<UserController1> players)
    {
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].isLocal)
            {
                return players[i];
            }
        }
        Debug.Log("Local player was not among list players.");
        return null;
    }

    private static void SetPlayerToPosition(List<UserController1> players, int position)
    {
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].isLocal)
            {
                UserController1 localPlayer = players[i];
                players.RemoveAt(i);
                // The target index is taken before removal, so passing Count - 1 appends to the
                // shortened list. Other entries keep their relative order, and the caller's own
                // list is changed.
                players.Insert(position, localPlayer);
                break;
            }
        }
    }

    /// <summary>
    /// Return relative value of player position, from 0 to 1, where 1 is first place, 0.75 is second in four, and 0 if the player is not found
    /// </summary>
    /// <param name="playerId"></param>
    public float RelativePlayerPosition(Guid playerId)
    {
        if (playersInOrder != null && playersInOrder.Count > 0)
        {
            for (int i = 0; i < playersInOrder.Count; i++)
            {
                if (playersInOrder[i].id == playerId)
                {
                    // Last of four gives 1 - 3/4 = 0.25, so a player who is found never scores 0.
                    return 1 - (float) i / totalParticipants;
                }
            }
        }
        Debug.Log("Error, matchresult does not contain playerdata with id " + playerId);
        return 0;
    }
}
