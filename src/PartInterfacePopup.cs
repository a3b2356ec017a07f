/*
 * Draw stores the part, inventory and user, switches MenuDrag off and shows the panel; Close hides
 * it and switches MenuDrag back on. Upgrade redraws with the same arguments so the level and
 * upgrade text follow the change, while Scrap closes the panel. The buttons rely on Draw having
 * run, since it sets the fields they use.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The panel of one part, with buttons that call the part's own Upgrade, Scrap and Equip.
/// </summary>
public class PartInterfacePopup : MonoBehaviour
{
    public GameObject content;
    public TextMeshProUGUI partName;
    public TextMeshProUGUI level;
    public TextMeshProUGUI upgradeText;

    private Part part;
    private Inventory inventory;
    private User user;

    public void Draw(Part myPart, Inventory myInventory, User myUser)
    {
        part = myPart;
        inventory = myInventory;
        user = myUser;
        MenuDrag.instance.Active(false);
        content.SetActive(true);
        partName.text = part.name;
        level.text = "Level " + part.level;
        upgradeText.text = part.UpgradeString(inventory);
    }

    public void Upgrade()
    {
        part.Upgrade(inventory);
        Draw(part, inventory, user);
    }

    public void Scrap()
    {
        part.Scrap(inventory, user);
        Close();
    }

    public void Equip()
    {
        // Equip leaves the panel open and does not redraw it.
        part.Equip(inventory, user);
    }

    public void Close()
    {
        content.SetActive(false);
        MenuDrag.instance.Active(true);
    }
}
