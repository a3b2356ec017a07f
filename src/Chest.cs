/*
 * Tracks whether one chest is ready: a free chest by a UTC time, a huge chest by points, and any
 * other type always. Opening a ready chest pays out its loot, then resets that condition.
 */
using System;
using UnityEngine;

[Serializable]
public class Chest
{
    public ChestType type;
    public DateTime readyTime;
    public int points;

    public const int HUGE_CHEST_GOAL = 3;
    private static readonly TimeSpan FREE_CHEST_WAIT = TimeSpan.FromHours(4);

    /// <summary>
    /// A free chest is ready at once.
    /// </summary>
    public static Chest Create(ChestType type)
    {
        return new Chest { type = type, readyTime = DateTime.UtcNow };
    }

    public string TimeLeftString
    {
        get
        {
            TimeSpan left = readyTime - DateTime.UtcNow;
            // At or past the ready time this shows "Ready!"; otherwise 1 h 5 min 9 s left shows as
            // 01:05:09.
            return left <= TimeSpan.Zero ? "Ready!" : left.ToString(@"hh\:mm\:ss");
        }
    }

    public bool IsReady
    {
        get
        {
            if (type == ChestType.Free)
            {
                return DateTime.UtcNow >= readyTime;
            }
            if (type == ChestType.Huge)
            {
                return points >= HUGE_CHEST_GOAL;
            }
            return true;
        }
    }

    /// <summary>
    /// A ready chest gives its loot to the inventory, starts over and shows the loot on the
    /// reward screen.
    /// </summary>
    public void Open(Inventory inventory)
    {
        if (!IsReady)
        {
            Debug.Log("The " + type + " chest is not ready yet.");
            return;
        }
        Loot loot = Loot.Create(type);
        inventory.ReceiveMoney(loot.inventory.Money);
        inventory.parts.AddRange(loot.parts);
        if (type == ChestType.Free)
        {
            // The wait counts from this opening, not from the old ready time.
            readyTime = DateTime.UtcNow + FREE_CHEST_WAIT;
        }
        if (type == ChestType.Huge)
        {
            // Subtracting rather than zeroing keeps surplus points: 5 points leave 2 after
            // opening.
            points -= HUGE_CHEST_GOAL;
        }
        Debug.Log("Opened the " + type + " chest.");
        MenuController.instance.rewardScreen.Activate(loot);
    }
}
