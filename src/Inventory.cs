/*
 * The player's resources, parts and chests as serialisable lists. Money, gems and components are
 * ResourceEntry records found by id string; a missing id reads as 0 and is created on first
 * receipt. Paying is receiving a negative amount, so a balance can go below zero.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Inventory
{
    public List<ResourceEntry> entries = new List<ResourceEntry>();
    public List<Part> parts = new List<Part>();
    public List<Chest> chests = new List<Chest>();
    public Chest freeChest;
    public Chest hugeChest;

    public int Money { get { return Amount("Money"); } }
    public int Gems { get { return Amount("Gems"); } }
    public int Components { get { return Amount("Components"); } }
    /// <summary>
    /// hugeChest stays null in an inventory made by new Inventory(), such as Loot's, so this
    /// property and ReceiveHugeChestPoints need it set first, as Game.New does.
    /// </summary>
    public string HugeChestProgress { get { return hugeChest.points + "/" + Chest.HUGE_CHEST_GOAL; } }

    public void ReceiveMoney(int amount)
    {
        Receive("Money", amount);
    }

    public void ReceiveGems(int amount)
    {
        Receive("Gems", amount);
    }

    public void ReceiveComponents(int amount)
    {
        Receive("Components", amount);
    }

    public void PayMoney(int amount)
    {
        Receive("Money", -amount);
    }

    public void PayComponents(int amount)
    {
        Receive("Components", -amount);
    }

    /// <summary>
    /// Removes the first matching entry; nothing happens when the part is absent.
    /// </summary>
    public void RemovePart(Part part)
    {
        parts.Remove(part);
    }

    public void ReceiveChest(Chest chest)
    {
        chests.Add(chest);
    }

    public void ReceiveHugeChestPoints(int points)
    {
        hugeChest.points += points;
    }

    private int Amount(string resourceId)
    {
        // Linear search by id; with duplicated ids the first entry wins.
        ResourceEntry entry = entries.Find(e => e.resourceId == resourceId);
        return entry == null ? 0 : entry.amount;
    }

    private void Receive(string resourceId, int amount)
    {
        ResourceEntry entry = entries.Find(e => e.resourceId == resourceId);
        if (entry == null)
        {
            // Created lazily, so PayMoney(50) on an empty inventory makes a Money entry of -50.
            entry = new ResourceEntry { resourceId = resourceId };
            entries.Add(entry);
        }
        entry.amount += amount;
    }
}
