/*
 * Shows the player's rank, money, gems, name and chest status from Game.instance. It redraws every
 * frame and also when a RefreshUi event arrives. Most button handlers only log; the quests and
 * huge-chest buttons open chests, and the ad buttons forward to AdManager.
 */
using UnityEngine;
using TMPro;

public class InfoBar : MonoBehaviour
{
    public TextMeshProUGUI rank;
    public TextMeshProUGUI money;
    public TextMeshProUGUI gems;
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI freeChest;
    public TextMeshProUGUI hugeChest;

    void Awake()
    {
        EventManager.StartListening(GameEvent.RefreshUi, Draw);
    }

    public void Update()
    {
       Draw();
    }

    public void Draw() {
        // Returns before a Game exists, and leaves the previous text in place while no user is
        // set.
        if (Game.instance == null) { return; }
        var user = Game.instance.user;
        if (user != null)
        {
            rank.text = user.rank.ToString();
            money.text = Game.instance.inventory.Money.ToString();
            gems.text = Game.instance.inventory.Gems.ToString();
            playerName.text = user.name;
            freeChest.text = Game.instance.inventory.freeChest.TimeLeftString;
            hugeChest.text = Game.instance.inventory.HugeChestProgress;
        }
    }

    public void PushRank()
    {
        Debug.Log("Click");
    }
    public void PushMoney()
    {
        Debug.Log("Click");
    }
    public void PushGems()
    {
        Debug.Log("Click");
    }
    public void PushInfo()
    {
        Debug.Log("Click");
    }
    public void PushOptions()
    {
        Debug.Log("Click");
    }
    public void PushQuests()
    {
        // Opens the free chest with the current inventory.
        Game.instance.inventory.freeChest.Open(Game.instance.inventory);
    }
    public void PushHugeChest()
    {
        Debug.Log("Click");
        Game.instance.inventory.hugeChest.Open(Game.instance.inventory);
    }
    public void GemAd()
    {
        AdManager.instance.ShowGemAd();
    }
    public void MoneyAd()
    {
        AdManager.instance.ShowMoneyAd();
    }
}
