using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One part slot of PartsUI.
/// </summary>
public class UiPart : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI partName;
    public TextMeshProUGUI powerText;
    public Sprite emptySlot;

    /// <summary>
    /// Shows the part, or an empty slot, with its power; true when it holds power.
    /// </summary>
    public bool Draw(Part part, float power)
    {
        if (part == null)
        {
            icon.sprite = emptySlot;
            partName.text = string.Empty;
            powerText.text = string.Empty;
            return false;
        }
        icon.sprite = Assets.instance.Sprite(part.affinity);
        partName.text = part.name;
        powerText.text = Mathf.CeilToInt(power).ToString();
        return power > 0;
    }
}
