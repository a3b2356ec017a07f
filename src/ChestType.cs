/// <summary>
/// Chest kinds; in Loot a Huge chest gives triple money and Rare parts.
/// </summary>
public enum ChestType { Normal, Free, Huge }
