/*
 * Keeps the state carried between races: the parameters for the next match and a growing list of
 * the player's relative finishing positions. Create builds the first parameters. Finish takes a
 * race result and adjusts the user's rank. For a race that was not quit, it also records the
 * outcome, sends an analytics event, grants rewards on a win, decides whether to generate fresh
 * parameters, and then triggers a UI refresh.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Analytics;

[Serializable]
public class CurrentMatch
{
    public List<float> resultHistory;

    public CurrentMatch()
    {
        resultHistory = new List<float>();
    }

    [JsonProperty] public MatchParameters parameters { get; private set; }

    public static CurrentMatch Create(User user, bool isOnline)
    {
        return new CurrentMatch {parameters = MatchParameters.Create(user, isOnline)};
    }

    public void Finish(MatchResult newResult, Game game)
    {
        if (newResult != null)
        {
            float relativePlayerPosition = newResult.RelativePlayerPosition(game.user.id);
            
            // Rank is adjusted before the quit check, so a quit race still changes rank but leaves
            // history, rewards and parameters untouched.
            game.user.AdjustRank(relativePlayerPosition);
            
            Debug.Log("Your position was " + relativePlayerPosition);
            if (!newResult.playerQuit)
            {
                resultHistory.Add(relativePlayerPosition);

                // Only first place reaches 1, because the position is 1 minus index over
                // participants. A win always replaces the parameters with newly generated offline
                // ones.
                if (relativePlayerPosition >= 1)
                {
                    game.inventory.ReceiveChest(Chest.Create(ChestType.Normal));
                    game.inventory.ReceiveHugeChestPoints(1);

                    game.RecordMatchEnd(newResult.result);
                    ReportEvent(game, newResult.result);

                    parameters = MatchParameters.Create(game.user, false);
                }
                else
                {
                    game.RecordMatchEnd(newResult.result);
                    ReportEvent(game, newResult.result);

                    // The history is never cleared here, so after three counted races every loss
                    // also regenerates the parameters. Before that, a loss keeps the same
                    // parameters.
                    if (resultHistory.Count >= 3)
                    {
                        parameters = MatchParameters.Create(game.user, false);
                    }
                }

                EventManager.TriggerEvent(GameEvent.RefreshUi);
            }
        }
    }
    
    private void ReportEvent(Game game, RaceResult result)
    {
        Debug.Log("Sent analytics event on result: " + result);
        //report to analytics system here
        AnalyticsResult analyticsResult = Analytics.CustomEvent("RaceCompleted", new Dictionary<string, object>
        {
            {"CurrentRank", game.user.rank},
            {"TimeInGame", game.user.timeSpentIngame},
            {"TotalGamesPlayer", game.totalGamesPlayed},
            {"TotalGamesWon", game.totalGamesWon},
            {"TotalGamesOOF", game.totalGamesOOF},
            {"totalGamesQuit", game.totalGamesQuit},
        });
    }
}
