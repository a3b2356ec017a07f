/// <summary>
/// Events sent through EventManager; Tutorial hides its hint on MovedAGem.
/// </summary>
public enum GameEvent { RefreshUi, StartGame, MovedAGem, ChallengeCompleted }
