/*
 * Serializable player or AI record holding name, id, rank and current car, saved and loaded as
 * JSON through Newtonsoft. The factory methods build the player, a random opponent or an AI
 * opponent, each with a car created for the new id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// User class should be a save game for ranked users.
/// </summary>
[Serializable]
public class User
{
    public string name;
    public Guid id;
    public int rank;
    public Car currentCar;
    public bool isAi;
    public int aiDifficulty;
    public DateTime gameStartDate;
    public TimeSpan timeSpentIngame;

    private const float RANK_STEP = 6f;

    /// <summary>
    /// Each instance gets a new Guid and a UTC start time, which ElapsedTime measures from.
    /// </summary>
    public User()
    {
        name = "Placeholder";
        id = System.Guid.NewGuid();
        gameStartDate = DateTime.UtcNow;
    }

    public TimeSpan ElapsedTime{get{
        return System.DateTime.UtcNow - gameStartDate;
    }}

    public static User Instance{get{
        return Game.instance.user;
    }}

    public void AdjustRank(float racePosition)
    {
        // Positions of 1 or more are doubled before scaling. Examples: 0 gives −6, 0.75 gives +3,
        // and 1 is doubled to 2, giving +18.
        if(racePosition >= 1f)
            racePosition *=2f;
        int adjust = Mathf.RoundToInt((racePosition-0.5f)*2f*RANK_STEP);
        Debug.Log("Player rank adjusted by "+adjust);
        // With min 0 and max rank+adjust, this only floors the rank at 0: a rank of 2 adjusted by
        // −6 becomes 0.
        rank = Mathf.Clamp(rank+adjust,0,rank+adjust);
    }

    public void SetName(string newName)
    {
        name = newName;
    }

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static User FromJson(string json)
    {
        return JsonConvert.DeserializeObject<User>(json, new JsonSerializerSettings
        {
            Error = delegate (System.Object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
            {
                Debug.Log("Error occured during deserialization.");
                // Marking each error handled lets deserialization skip bad members and continue,
                // so the returned user may be only partly filled.
                args.ErrorContext.Handled = true;
                return;
            }
        });
    }

    public static string RandomName()
    {
        List<string> basenames = new List<string>();
        basenames.Add("Jerry");
        basenames.Add("Tom");
        basenames.Add("Billetta");
        basenames.Add("Grendel");
        basenames.Add("John");
        basenames.Add("Terry");
        basenames.Add("Fischer");
        basenames.Add("Ray");
        // Random.Range with int bounds excludes the upper bound, so each name is equally likely.
        return basenames[UnityEngine.Random.Range(0,basenames.Count)];
    }

    public static User New()
    {
        User user = new User();
        user.name = "Bjorn Powers";
        user.currentCar = Car.New(user.id);
        return user;
    }

    public static User Random()
    {
        User user = new User();
        user.name = RandomName();
        user.currentCar = Car.Random(user.id);
        return user;
    }

    public static User CreateAi(int difficulty)
    {
        User user = new User();
        user.name = RandomName()+"(Ai)";
        user.currentCar = Car.Random(user.id);
        user.isAi = true;
        user.aiDifficulty = difficulty;
        return user;
    }
}
