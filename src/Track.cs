/*
 * Builds a track of parameters.length challenges, the i-th taking its affinity, difficulty and
 * fuel bonus from MatchParameters; a length of 0 or less gives an empty track.
 */
using System.Collections.Generic;

public class Track
{
    public List<Challenge> challenges = new List<Challenge>();

    /// <summary>
    /// One challenge a km of the match's length.
    /// </summary>
    public static Track New(MatchParameters parameters)
    {
        Track track = new Track();
        for (int i = 0; i < parameters.length; i++)
        {
            track.challenges.Add(new Challenge(parameters.ChallengeAffinity(i), parameters.ChallengeDifficulty(i), parameters.ChallengeFuelBonus(i)));
        }
        return track;
    }
}
