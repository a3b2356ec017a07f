/*
 * Popup for entering a new player name; while it is open, menu dragging is paused so swipes inside
 * it do not turn the pages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class NameChangeScreen : MonoBehaviour
{
    public GameObject                   content;
    public TMP_InputField               nameField;

    public void Open()
    {
        MenuDrag.instance.Active(false);
        nameField.text = string.Empty;
        content.SetActive(true);
    }

    public void Close()
    {
        content.SetActive(false);
        MenuDrag.instance.Active(true);
    }

    public void ChangeName()
    {
        Debug.Log("Name set to "+nameField.text);
        // The name is applied without closing the popup; Close is a separate call.
        Game.instance.user.SetName(nameField.text);
    }
}
