/// <summary>
/// The phases an arena can be in, from Setup to Finished.
/// </summary>
public enum ArenaState { Setup, TurnStart, Spawning, Moving, Matching, ShowMatches, CleanUp, ApplyMatches, TurnEnd, Ready, Finished }
