/// <summary>
/// How a race ended; Game.RecordMatchEnd counts every result but Lost separately.
/// </summary>
public enum RaceResult { Won, Lost, OutOfFuel, Quit }
