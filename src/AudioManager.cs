/*
 * Plays music and effects through two separate sources, so a one-shot effect does not stop the
 * current track. The instance is found by scene search on first use and kept; if none is found it
 * logs, returns null and searches again on the next call.
 */
using UnityEngine;

/// <summary>
/// The "Audio" prefab: music on one looping source, effects as one-shots.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioSource musicSource;
    public AudioSource effectsSource;
    public AudioClip gameMusic;
    public AudioClip menuMusic;
    public AudioClip victoryMusic;
    public AudioClip revealContenderNeutral;
    public AudioClip endTurn;

    private static AudioManager audioManager;
    public static AudioManager instance
    {
        get
        {
            if (audioManager == null)
            {
                audioManager = FindObjectOfType<AudioManager>();
                if (audioManager == null)
                {
                    Debug.Log("You must have at least one audio manager in the scene.");
                }
            }
            return audioManager;
        }
    }

    public void PlayGameMusic()
    {
        PlayMusic(gameMusic);
    }

    public void PlayMenuMusic()
    {
        PlayMusic(menuMusic);
    }

    public void PlayVictoryMusic()
    {
        PlayMusic(victoryMusic);
    }

    public void PlayRevealContenderNeutral()
    {
        effectsSource.PlayOneShot(revealContenderNeutral);
    }

    public void PlayEndTurn()
    {
        effectsSource.PlayOneShot(endTurn);
    }

    private void PlayMusic(AudioClip clip)
    {
        // Assigning the clip and calling Play restarts the track even if it is already playing;
        // loop is set again on every call.
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }
}
