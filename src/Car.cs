using System;

/// <summary>
/// A car: one part slot a PartType, null when empty.
/// </summary>
[Serializable]
public class Car
{
    public Guid ownerId;
    public Part[] parts = new Part[Part.Types];

    /// <summary>
    /// A new player's car: a level 1 part of Normal affinity in every slot.
    /// </summary>
    public static Car New(Guid ownerId)
    {
        Car car = new Car { ownerId = ownerId };
        foreach (PartType type in Enum.GetValues(typeof(PartType)))
        {
            car.AttachPart(Part.Create(1, Rarity.Common, GemType.Normal, type));
        }
        return car;
    }

    public static Car Random(Guid ownerId)
    {
        Car car = new Car { ownerId = ownerId };
        foreach (PartType type in Enum.GetValues(typeof(PartType)))
        {
            car.AttachPart(Part.Create(UnityEngine.Random.Range(1, 4), Rarity.Common, Gem.RandomNormal(), type));
        }
        return car;
    }

    public Part GetPart(PartType type)
    {
        return parts[(int)type];
    }

    public void AttachPart(Part part)
    {
        parts[(int)part.type] = part;
    }

    public void RemovePart(Part part)
    {
        if (parts[(int)part.type] == part)
        {
            parts[(int)part.type] = null;
        }
    }
}
