/// <summary>
/// What EngineAudio's fake driver does; idle comes first, for its first two seconds.
/// </summary>
public enum DriveDecision { idle, RevUp, RevDown, throttle, clutch, brake }
