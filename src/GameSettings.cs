/*
 * Player settings saved as JSON; AdjustVolume stores the volume and applies it to the global
 * AudioListener immediately.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSettings
{
    public float masterVolume = 1f;
    public bool tutorialPlayed;
    public bool updateNotificationShown;

    public void AdjustVolume(float volume)
    {
        masterVolume = volume;
        AudioListener.volume = volume;
    }
}
