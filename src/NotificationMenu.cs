/*
 * Toggles a notification panel, which is hidden on Awake.
 */
using UnityEngine;

public class NotificationMenu : MonoBehaviour
{
    public GameObject content;

    void Awake()
    {
        content.SetActive(false);
    }

    public void Show()
    {
        content.SetActive(true);   
    }

    public void Close()
    {
        content.SetActive(false);
        // Set before Save so the saved settings record the notification as shown.
        GameManager.Instance.gameSettings.updateNotificationShown = true;
        GameManager.Instance.Save();
    }
}
