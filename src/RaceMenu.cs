/*
 * Shows the current match description and the inventory's chests in a fixed set of chest slots,
 * redrawing at Start and on RefreshUi. Both push handlers start a match.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class RaceMenu : MonoBehaviour
{
    static RaceMenu raceMenu;
    static public RaceMenu instance
    {
        get{
            if(raceMenu == null)
            {
                raceMenu = FindObjectOfType<RaceMenu>();
                if(raceMenu == null)
                    Debug.Log("1 racemenu in the scene!");
            }
            return raceMenu;
        }
    }

    public TextMeshProUGUI          levelDescription;
    public ChestView[]              chestViews;
    public Sprite                   emptyChestSlot;
    public Sprite                   chestSlot;
    public Sprite                   chestSprite;

    public void Awake()
    {
        EventManager.StartListening(GameEvent.RefreshUi,Draw);
    }
    
    public void Start()
    {
        Draw();
    }

    public void Update()
    {
        
    }

    public void Draw()
    {
        // Game.instance.match and its parameters must exist whenever RefreshUi fires.
        levelDescription.text = Game.instance.match.parameters.Description;
        User user = Game.instance.user;
        if(user != null)
        {
            for (int i = 0; i < chestViews.Length; i++)
            {
                Chest chest = null;
                // Slots beyond the number of chests are drawn with null, and chests beyond the
                // number of slots are not shown.
                if(i < Game.instance.inventory.chests.Count)
                {
                   chest = Game.instance.inventory.chests[i]; 
                }
                chestViews[i].Draw(chest);
            } 
        }
    }

    public void PushLevelIcon()
    {
        Game.instance.StartMatch();
    }

    public void PushRace()
    {
        Game.instance.StartMatch();
    }
}
