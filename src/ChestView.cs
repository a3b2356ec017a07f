using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chest slot of the race menu.
/// </summary>
public class ChestView : MonoBehaviour
{
    public Image slot;
    public Image chestImage;

    public void Draw(Chest chest)
    {
        slot.sprite = chest == null ? RaceMenu.instance.emptyChestSlot : RaceMenu.instance.chestSlot;
        chestImage.sprite = RaceMenu.instance.chestSprite;
        chestImage.gameObject.SetActive(chest != null);
    }
}
