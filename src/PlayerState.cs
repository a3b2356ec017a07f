/// <summary>
/// A racer's turn state; in UserController1 only a new Init leaves Finished.
/// </summary>
public enum PlayerState { None, ReadyForNewTurn, TakingTurn, TurnCompleted, Finished }
