/// <summary>
/// Kinds of car part; Loot picks one through Part.RandomType.
/// </summary>
public enum PartType { Engine, Tires, Turbo, Suspension }
