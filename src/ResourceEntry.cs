using System;

/// <summary>
/// An amount of one resource: "Money", "Gems" or "Components".
/// </summary>
[Serializable]
public class ResourceEntry
{
    public string resourceId;
    public int amount;
}
