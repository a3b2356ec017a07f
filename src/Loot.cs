/*
 * Builds a chest's contents: a Huge chest gives 300 money and three Rare parts, any other type 100
 * money and one Common part, each part with a random colour and a random part type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a chest gives: money first, then parts.
/// </summary>
public class Loot
{
    public Inventory inventory = new Inventory();
    public List<Part> parts = new List<Part>();

    public static Loot Create(ChestType type)
    {
        Loot loot = new Loot();
        int size = type == ChestType.Huge ? 3 : 1;
        Rarity rarity = type == ChestType.Huge ? Rarity.Rare : Rarity.Common;
        loot.inventory.ReceiveMoney(100 * size);
        for (int i = 0; i < size; i++)
        {
            loot.parts.Add(Part.Create(1, rarity, Gem.RandomNormal(), Part.RandomType()));
        }
        return loot;
    }
}
