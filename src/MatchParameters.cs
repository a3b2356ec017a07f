/*
 * Generates and stores the layout of one race as per-segment lists indexed by challenge position.
 * Create derives a length and total difficulty from the user's rank and hands them to GenerateAll,
 * which fills the affinity, difficulty and fuel bonus lists. The Challenge accessors then read
 * those lists by index, except fuel consumption and hazard, which return constants while their
 * lists stay empty. ToJson and FromJson round-trip the object through Json.NET.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class MatchParameters
{
    public bool isOnlineMatch;
    public int playerCount;
    public int hazardLevel;
    public int difficulty;
    public int length;
    public GemType challengeColor;
    public List<GemType> affinityStack;
    public List<int> difficultyStack;
    public List<int> fuelConsumptionStack;
    public List<int> fuelBonusStack;
    public List<int> hazardStack;

    /// <summary>
    /// Json.NET calls this constructor before filling members, so lists absent from the JSON stay
    /// empty rather than null.
    /// </summary>
    public MatchParameters()
    {
        affinityStack = new List<GemType>();
        difficultyStack = new List<int>();
        fuelConsumptionStack = new List<int>();
        fuelBonusStack = new List<int>();
        hazardStack = new List<int>();
    }

    public int AverageChallengeDifficulty
    {
        // Integer division truncates, so difficulty 37 over length 5 gives 7. A length of 0, as on
        // a newly constructed instance, throws DivideByZeroException.
        get { return difficulty / length; }
    }

    public string Description
    {
        get { return "Difficulty " + difficulty + " " + challengeColor + " Road, " + length + "km"; }
    }

    public GemType ChallengeAffinity(int index)
    {
        return affinityStack[index];
    }

    public int ChallengeDifficulty(int index)
    {
        return difficultyStack[index];
    }

    public int ChallengeFuelConsumption(int index)
    {
        return 3;
    }

    public int ChallengeFuelBonus(int index)
    {
        return fuelBonusStack[index];
    }

    public int ChallengeHazard(int index)
    {
        return 0;
    }


    public string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static MatchParameters FromJson(string json)
    {
        return JsonConvert.DeserializeObject<MatchParameters>(json, new JsonSerializerSettings
        {
            Error = delegate(object sender, ErrorEventArgs args)
            {
                Debug.Log("Error occured during deserialization.");
                // Marking each error handled makes Json.NET carry on instead of throwing, so a
                // partly broken string still yields an object.
                args.ErrorContext.Handled = true;
            },
        });
    }

    public static MatchParameters Create(User user, bool isOnline)
    {
        GemType color = Gem.RandomNormal();
        float affinityPercentage = Random.Range(0.3f, 0.9f);
        int length = Random.Range(4, 10);
        // The integer Random.Range excludes its upper bound, so length is 4 to 9. Example: rank
        // 10, scale 1 and length 5 give (5 + 2) * 1 * 5 = 35 total difficulty.
        int difficulty = Mathf.RoundToInt((5 + user.rank * 0.2f) * Random.Range(0.75f, 1.3333334f) * length);
        
        return GenerateAll(isOnline, 3, difficulty, 0, length, color, affinityPercentage);
    }
    
    public static MatchParameters Test(bool isOnline)
    {
        return GenerateAll(isOnline, 4, 15, 0, 3, GemType.yellow, 0.5f);
    }

    static MatchParameters GenerateAll(bool isOnline, int playerCount, int difficulty, int hazardLevel, int length, 
        GemType roadAffinity, float affinityPercentage)
    {
        MatchParameters parameters = new MatchParameters();
        
        parameters.isOnlineMatch = isOnline;
        
        parameters.playerCount = playerCount;
        parameters.difficulty = difficulty;
        parameters.length = length;
        
        parameters.challengeColor = roadAffinity;
        parameters.affinityStack = GenerateAffinityStack(parameters.length, roadAffinity, affinityPercentage);
        
        parameters.difficultyStack = CalculateChallengeDifficulties(parameters.length, parameters.difficulty);
        parameters.fuelBonusStack = GenerateBonusFuelStack(length, 20);
        
        return parameters;
    }

    static List<GemType> GenerateAffinityStack(int length, GemType affinity, float mainAffinityPercentage)
    {
        List<GemType> affinityStack = new List<GemType>();

        // Example: length 5 at 0.6 puts 3 copies of the road color in the pool. The next loop runs
        // from 3 to 5 inclusive and adds 3 random colors, giving a pool of 6, one more than the
        // number drawn.
        int mainAffinityChance = Mathf.RoundToInt(length * mainAffinityPercentage);

        for (int i = 0; i < mainAffinityChance; i++)
        {
            affinityStack.Add(affinity);
        }

        for (int i = mainAffinityChance; i <= length; i++)
        {
            affinityStack.Add(Gem.RandomNormal());
        }

        List<GemType> finalStack = new List<GemType>();

        for (int i = 0; i < length; i++)
        {
            // Drawing a random entry and removing the first equal value amounts to drawing without
            // replacement, since equal colors are interchangeable. The result always has exactly
            // length entries.
            GemType newAffinity = affinityStack[Random.Range(0, affinityStack.Count)];
            finalStack.Add(newAffinity);
            affinityStack.Remove(newAffinity);
        }

        return finalStack;
    }

    static List<int> GenerateBonusFuelStack(int trackLength, int fuelPerTile)
    {
        List<int> temporaryFuelStack = new List<int>();
        int totalFuelPerStretch = trackLength * fuelPerTile;

        // The upper bound is exclusive, so length 6 gives 1 to 7 refuel events. With 4 events,
        // each holds 120 / 4 = 30. Integer division drops any remainder, so 7 events hold 17 each,
        // 119 in total.
        int refuelEvents = Random.Range(Mathf.FloorToInt(trackLength * 0.25f), Mathf.FloorToInt(trackLength / 0.75f));
        // If refuelEvents exceeds trackLength, this goes negative, the zero loop does not run, and
        // the list holds refuelEvents entries.
        int noRefuelEvents = trackLength - refuelEvents;

        for (int i = 0; i < refuelEvents; i++)
        {
            temporaryFuelStack.Add(totalFuelPerStretch / refuelEvents);
        }

        for (int i = 0; i < noRefuelEvents; i++)
        {
            temporaryFuelStack.Add(0);
        }

        List<int> finalFuelStack = new List<int>();
        
        while (temporaryFuelStack.Count > 0) 
        {
            int fuelPoint = temporaryFuelStack[Random.Range(0, temporaryFuelStack.Count)];
            finalFuelStack.Add(fuelPoint);
            temporaryFuelStack.Remove(fuelPoint);
        }

        return finalFuelStack;
    }

    private static float GetRelativeDifficulty(int index, int trackLength)
    {
        index = Mathf.Clamp(index, 0, trackLength);

        float position = (float) index / trackLength;

        // Weights follow a linear ramp of 0.27 plus half the position, with two ripples of
        // amplitude 0.05 and 0.18 on top. At index 0 the weight is 0.05 + 0.27 = 0.32. Since the
        // ripples total at most 0.23, every weight stays above zero.
        float oscillationA = Mathf.Cos(position / 0.0318f) * 0.05f;
        float oscillationB = Mathf.Sin(position / 0.127f) * 0.18f;
        float difficulty = oscillationA + oscillationB + (position*0.5f + 0.27f);
        
        return difficulty;
    }

    static List<int> CalculateChallengeDifficulties(int length, int trackDifficulty)
    {
        List<int> challengeDifficulties = new List<int>();
        //Calculate total track difficulty
        float totalTrackDifficulty = 0.0f;
        for (int i = 0; i < length; i++)
        {
            totalTrackDifficulty += GetRelativeDifficulty(i, length);
        }
        
        for (int i = 0; i < length; i++)
        {
            // Each segment gets its share of the summed weights, so the values add up to roughly
            // trackDifficulty, off only by per-segment rounding. A length of 1 gives the whole
            // difficulty to that segment.
            int segmentDifficulty =
                Mathf.RoundToInt(GetRelativeDifficulty(i, length) / totalTrackDifficulty * trackDifficulty);
            
            challengeDifficulties.Add(segmentDifficulty);
        }

        return challengeDifficulties;
    }
}
