/*
 * Gives scene code one cached reference to the menu's part popup and reward screen, found by a
 * scene search on first access; it stays null and logs when the scene has none.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public PartInterfacePopup partInterfacePopup;
    public RewardScreen rewardScreen;

    private static MenuController menuController;
    public static MenuController instance
    {
        get
        {
            if (menuController == null)
            {
                menuController = FindObjectOfType<MenuController>();
                if (menuController == null)
                {
                    Debug.Log("Menucontroller missing from the scene!");
                }
            }
            return menuController;
        }
    }
}
