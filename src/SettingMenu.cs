/*
 * Settings popup that pauses menu dragging while open. It loads the stored master volume into the
 * slider, writes slider changes back, and can reset the game.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class SettingMenu : MonoBehaviour
{
    public GameObject                   content;
    public GameObject                   resetConfirmationMenu;
    public Slider                       volumeSlider;
    
    public void Open()
    {
        MenuDrag.instance.Active(false);
        content.SetActive(true);
        resetConfirmationMenu.SetActive(false);
        volumeSlider.value = GameManager.Instance.gameSettings.masterVolume;
    }

    public void Close()
    {
        content.SetActive(false);
        resetConfirmationMenu.SetActive(false);
        MenuDrag.instance.Active(true);
    }

    public void AdjustVolume()
    {
        GameManager.Instance.gameSettings.AdjustVolume(volumeSlider.value);
    }

    public void ResetGame()
    {
        GameManager.ResetGame();        
        // RefreshUi follows the reset so views redraw from the reset state; Close then re-enables
        // dragging.
        EventManager.TriggerEvent(GameEvent.RefreshUi);
        Close();
    }
}
