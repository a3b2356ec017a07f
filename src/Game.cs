using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The saved game. The GameManager sets instance; it is null when the race scene runs alone.
/// </summary>
[Serializable]
public class Game
{
    public static Game instance;

    public User user;
    public Inventory inventory;
    public CurrentMatch match;
    public int totalGamesPlayed;
    public int totalGamesWon;
    public int totalGamesOOF;
    public int totalGamesQuit;

    /// <summary>
    /// A new player with the car's parts also in the inventory, a small purse, the free chest
    /// ready and a first match.
    /// </summary>
    public static Game New()
    {
        Game game = new Game();
        game.user = User.New();
        game.inventory = new Inventory();
        game.inventory.parts.AddRange(game.user.currentCar.parts);
        game.inventory.ReceiveMoney(500);
        game.inventory.ReceiveGems(20);
        game.inventory.ReceiveComponents(20);
        game.inventory.freeChest = Chest.Create(ChestType.Free);
        game.inventory.hugeChest = Chest.Create(ChestType.Huge);
        game.match = CurrentMatch.Create(game.user, false);
        return game;
    }

    public void RecordMatchEnd(RaceResult result)
    {
        totalGamesPlayed++;
        if (result == RaceResult.Won)
        {
            totalGamesWon++;
        }
        else if (result == RaceResult.OutOfFuel)
        {
            totalGamesOOF++;
        }
        else if (result == RaceResult.Quit)
        {
            totalGamesQuit++;
        }
    }

    public void StartMatch()
    {
        LoadingScreen.instance.Activate();
        SceneManager.LoadScene("Race");
    }

    public void EndMatch(MatchResult result)
    {
        match.Finish(result, this);
        GameManager.Instance.Save();
        SceneManager.LoadScene("Menu");
    }
}
