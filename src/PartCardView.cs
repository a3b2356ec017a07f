/*
 * Renders one card in one of four looks: a revealed part, a revealed resource entry, a face-down
 * back, or an empty slot. Each Draw overload records what the card holds and its type, then picks
 * a look. Activate later flips a face-down card to its content or, for a revealed part, opens the
 * part popup. Upgrade availability is read from Game.instance.inventory at draw time, so the card
 * needs a redraw after the inventory changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class PartCardView : MonoBehaviour
{
    public Image                    cardBg;
    public GameObject[]             stars; 
    public Image                    partSprite;
    public TextMeshProUGUI          level;
    public Button                   UpgradeButton;
    public TextMeshProUGUI          upgradeText;
    
    private bool                    isHidden;
    private Part                    part;
    /// <summary>
    /// Tells Activate which content to draw on reveal; set by whichever Draw overload was used.
    /// </summary>
    private CardType                cardType;
    private ResourceEntry           inventoryEntry;

    public bool IsHidden{get{return isHidden;}}
    
    public void Draw(Part myPart, bool isRevealed)
    {
        cardType = CardType.Part;
        inventoryEntry = null;
        part = myPart;
        // A null part gets the empty look whatever isRevealed is.
        if(part != null && isRevealed == false)
        {
            isHidden = true;
            DrawHidden();
        }
        else if(part != null && isRevealed == true)
        {
            isHidden = false;
            DrawPart(part);
        }
        else
        {
            DrawNull();
        }
    }
    public void Draw(ResourceEntry entry, bool isRevealed)
    {
        cardType = CardType.Money;
        inventoryEntry = entry;
        part = null;
        if(inventoryEntry != null && isRevealed == false)
        {
            isHidden = true;
            DrawHidden();
        }
        else if(inventoryEntry != null && isRevealed == true)
        {
            isHidden = false;
            DrawMoney(inventoryEntry);
        }
        else
        {
            DrawNull();
        }
    }

    private void DrawMoney(ResourceEntry entry)
    {
        // Background index 2 is used for resource cards, while DrawPart indexes the same array by
        // affinity and the upgrade button uses 0 and 3, so the sprite order in cardBackgrounds
        // matters.
        cardBg.sprite = MenuAssets.instance.cardBackgrounds[2];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(false);
        }
        partSprite.gameObject.SetActive(true);
        partSprite.sprite = MenuAssets.instance.moneySprite ;

        level.transform.parent.gameObject.SetActive(true);
        level.text = entry.resourceId + ": " + entry.amount.ToString();

        UpgradeButton.gameObject.SetActive(false);
    }

    private void DrawHidden()
    {
        cardBg.sprite = MenuAssets.instance.cardBack;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(false);
        }
        partSprite.gameObject.SetActive(false);

        level.transform.parent.gameObject.SetActive(false);

        UpgradeButton.gameObject.SetActive(false);
    }

    private void DrawPart(Part myPart)
    {
        // Backgrounds and part sprites are indexed by the enum values of affinity and type, so
        // both arrays must follow the enum order.
        cardBg.sprite = MenuAssets.instance.cardBackgrounds[(int)part.affinity];
        for (int i = 0; i < stars.Length; i++)
        {
            // The first rarity-many stars are shown; rarity 3 lights stars 0 to 2.
            if(i < (int)part.rarity)
                stars[i].SetActive(true);
            else
                stars[i].SetActive(false);
        }
        partSprite.gameObject.SetActive(true);
        partSprite.sprite = MenuAssets.instance.partSprites[(int)part.type];

        level.transform.parent.gameObject.SetActive(true);
        level.text = "Level" + part.level.ToString();

        // The button is visible in both branches; only its interactable state, sprite and arrow
        // show whether the inventory covers both costs. Find needs a child named upgradeArrow.
        if(Game.instance.inventory.Money >= part.neededMoney && part.CanUpgrade(Game.instance.inventory) )
        {
            UpgradeButton.gameObject.SetActive(true);
            UpgradeButton.interactable = true;
            UpgradeButton.GetComponent<Image>().sprite = MenuAssets.instance.cardBackgrounds[3];
            UpgradeButton.transform.Find("upgradeArrow").gameObject.SetActive(true);
            upgradeText.text = part.UpgradeString(Game.instance.inventory);
        }
        else
        {
            UpgradeButton.gameObject.SetActive(true);
            UpgradeButton.interactable = false;
            UpgradeButton.GetComponent<Image>().sprite = MenuAssets.instance.cardBackgrounds[0];
            UpgradeButton.transform.Find("upgradeArrow").gameObject.SetActive(false);
            upgradeText.text = part.UpgradeString(Game.instance.inventory);
        }
        
    }

    private void DrawNull()
    {
        // Clearing part and entry makes Activate do nothing on an empty card.
        part = null;
        inventoryEntry = null;
        isHidden = false;
        cardBg.sprite = MenuAssets.instance.cardEmpty;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(false);
        }
        partSprite.gameObject.SetActive(false);
        level.transform.parent.gameObject.SetActive(false);
        UpgradeButton.gameObject.SetActive(false);
    }

    public void Upgrade()
    {
    }

    public void Activate()
    {
        // The first activation only reveals a hidden card; a later one on a part card opens the
        // popup.
        if(isHidden)
        {
            isHidden = false;
            AudioManager.instance.PlayRevealContenderNeutral();
            if(cardType == CardType.Money)
                DrawMoney(inventoryEntry);
            else if(cardType == CardType.Part)
                DrawPart(part);
        }
        else if(cardType == CardType.Part && part != null) 
        {
            MenuController.instance.partInterfacePopup.Draw(part, Game.instance.inventory, Game.instance.user);
        }
    }
}
