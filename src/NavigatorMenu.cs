/*
 * Each frame, fades and raises the two navigation buttons according to how close their menu page
 * is to screen centre, and sends button presses to MenuDrag.SetMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class NavigatorMenu : MonoBehaviour
{
    public RectTransform                raceMenuButton;
    public Image                        raceButtonOff;
    public Image                        raceButtonOn;
    public RectTransform                carMenuButton;
    public Image                        carButtonOff;
    public Image                        carButtonOn;

    private void Update()
    {
        // The distance is clamped to 0..1. For example, 0.2 gives the "on" image alpha 0.8, the
        // "off" image alpha 0.2 and a top offset of −10, so the centred page's button is fully lit
        // and highest.
        float distance = Mathf.Clamp(MenuDrag.instance.DistanceToMenu(MenuDrag.Menu.CarMenu),0f,1f);
        carButtonOn.color = new Color(1f, 1f, 1f,1f-distance);
        carButtonOff.color = new Color(1f,1f,1f,distance);
        carMenuButton.offsetMax = new Vector2(1f,-distance*50f);
        
        distance = Mathf.Clamp(MenuDrag.instance.DistanceToMenu(MenuDrag.Menu.RaceMenu),0f,1f);
        raceButtonOn.color = new Color(1f, 1f, 1f,1f-distance);
        raceButtonOff.color = new Color(1f,1f,1f,distance);
        raceMenuButton.offsetMax = new Vector2(1f,-distance*50f);
    }

    public void PushCarMenu()
    {
        MenuDrag.instance.SetMenu(MenuDrag.Menu.CarMenu);
    }

    public void PushRaceMenu()
    {
        MenuDrag.instance.SetMenu(MenuDrag.Menu.RaceMenu);
    }
}
