/*
 * Serializable car part whose level and rarity set its stat multiplier and its upgrade costs.
 * Upgrade, Scrap and Equip change the given Inventory or the user's current car and then fire
 * RefreshUi so open views redraw. Create and RandomType build new parts.
 */
using System;
using UnityEngine;

[Serializable]
public class Part
{
    public string name;
    public string description;
    public Rarity rarity;
    public PartType type;
    public GemType affinity;
    public int amountCollected;
    public int level;

    /// <summary>
    /// The two rarity terms are equal, so this is 1 + level×0.1×(1 + 0.2×rarity); for example,
    /// level 5 at rarity 2 gives 1 + 0.5×1.4 = 1.7.
    /// </summary>
    public float Multiplier{get{return (1f + level * 0.1f * (1f + 0.1f*(int)rarity + (int)rarity*0.1f));}}
    /// <summary>
    /// Cost grows a little faster than linearly with level: level 1 at rarity 0 needs 10
    /// components, and level 0 needs 0. neededMoney uses the same curve times 100.
    /// </summary>
    public int neededComponents{get{return Mathf.RoundToInt(Mathf.Pow(level,1.05f)*10.0f * (1f+(0.1f * (int)rarity)));}}
    public int neededMoney{get{return Mathf.RoundToInt(Mathf.Pow(level,1.05f)*100.0f * (1 + (0.1f * (int)rarity)));}}

    public string UpgradeString(Inventory myInventory)
    {
        return(myInventory.Components.ToString()+"/"+neededComponents.ToString());
    }

    public bool CanUpgrade(Inventory myInventory)
    {
        if(neededComponents <= myInventory.Components && neededMoney <= myInventory.Money)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Upgrade(Inventory myInventory)
    {
        // Both costs are checked before anything is paid, so a refused upgrade changes nothing.
        if(CanUpgrade(myInventory))
        {
            myInventory.PayMoney(neededMoney);
            myInventory.PayComponents(neededComponents);
            level += 1;
            EventManager.TriggerEvent(GameEvent.RefreshUi);
            Debug.Log("Upgraded "+name+"!");
        }
    }

    public void Scrap(Inventory myInventory, User myUser)
    {
        myInventory.ReceiveComponents(1);
        myInventory.RemovePart(this);
        // Scrapping gives 1 component and, if this part is the one fitted to the current car, also
        // detaches it so it does not stay on the car.
        Part carPart = myUser.currentCar.GetPart(type);
        if(carPart == this)
        {
            myUser.currentCar.RemovePart(this);
        }
        EventManager.TriggerEvent(GameEvent.RefreshUi);
        Debug.Log("Scrapped "+name+"!");
    }

    public void Equip(Inventory myInventory, User myUser)
    {
        Part carPart = myUser.currentCar.GetPart(type);
        // Equip works as a toggle: on the fitted part it removes it, otherwise it calls AttachPart
        // with this part.
        if(carPart == this)
        {
            AudioManager.instance.PlayRevealContenderNeutral();
            myUser.currentCar.RemovePart(this);
        }
        else
        {
            AudioManager.instance.PlayRevealContenderNeutral();
            myUser.currentCar.AttachPart(this);
        }
        EventManager.TriggerEvent(GameEvent.RefreshUi);
    }

    public static Part Create(int myLevel, Rarity myRarity, GemType myAffinity, PartType myPartType)
    {
        return new Part
        {
            name = Adjective(myAffinity) + " " + myPartType.ToString(),
            description = "TODO",
            level = myLevel,
            rarity = myRarity,
            type = myPartType,
            affinity = myAffinity,
            amountCollected = 0
        };

    }

    public static void DrawRandomPart()
    {
    }

    private static string Adjective(GemType affinity)
    {
        // Every affinity yields "Normal", so created names read "Normal <PartType>".
        switch(affinity)
        {
            case GemType.Normal: return "Normal";
        }
        return "Normal";
    }

    public static PartType RandomType()
    {
        System.Array values = System.Enum.GetValues(typeof(PartType));
        // Random.Range with int bounds excludes the upper bound, so each PartType value is equally
        // likely.
        return (PartType)values.GetValue(UnityEngine.Random.Range(0,values.Length));
    }

    public static int Types
    {
        get{
            return System.Enum.GetValues(typeof(PartType)).Length;
        }
    }
}
