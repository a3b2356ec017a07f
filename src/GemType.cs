/// <summary>
/// The colours come first: Arena reads every type from Fuel upward as None.
/// </summary>
public enum GemType { red, green, blue, yellow, purple, Fuel, Normal, None }
