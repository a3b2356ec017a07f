/*
 * Shows and hides the splash and versus overlays. instance resolves through GameManager and
 * returns null when there is none; Hide clears both overlays, but Activate brings back only the
 * splash.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public GameObject splashScreen;
    public GameObject versusScreen;

    public static LoadingScreen instance
    {
        get
        {
            if (GameManager.Instance != null)
            {
                return GameManager.Instance.loadingScreen;
            }
            return null;
        }
    }

    void Awake()
    {
        splashScreen.SetActive(true);
    }

    public void Activate()
    {
        splashScreen.SetActive(true);
    }

    public void Hide()
    {
        splashScreen.SetActive(false);
        versusScreen.SetActive(false);
    }
}
