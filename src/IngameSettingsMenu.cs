/*
 * Provides the in-race pause menu. Open pauses the arena, switches to menu music and syncs the
 * slider to the stored master volume. Close undoes the pause and music change. AdjustVolume writes
 * the slider value back to the settings, and ExitGame ends the race through QuitRace.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameSettingsMenu : MonoBehaviour
{
    public GameObject content;
    public GameObject exitConfirmationMenu;
    
    public Slider volumeSlider;

    public void Open()
    {
        AudioManager.instance.PlayMenuMusic();
        Arena.Instance.isPaused = true;
        content.SetActive(true);
        // The exit confirmation is hidden on every open, and again on close.
        exitConfirmationMenu.SetActive(false);
        volumeSlider.value = GameManager.Instance.gameSettings.masterVolume;
    }

    public void Close()
    {
        content.SetActive(false);
        exitConfirmationMenu.SetActive(false);
        Arena.Instance.isPaused = false;
        AudioManager.instance.PlayGameMusic();
    }

    public void AdjustVolume()
    {
        GameManager.Instance.gameSettings.AdjustVolume(volumeSlider.value);
    }
    
    public void ExitGame()
    {
        Debug.Log("Player Quit.");
        Race.instance.QuitRace();
    }
}
