/*
 * Builds scene objects in code: each helper creates a named GameObject under a parent, places it
 * by local position and returns it or the component it adds. Image builds on Rect, and Button and
 * Slider build on Image, so every control is a sized rect with a picture. Sprites are cached by
 * name, so repeated names share one Sprite, while each Clip call makes a new clip.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's part of a scene file: objects, UI and blank placeholder sprites and clips.
/// </summary>
public static class Make
{
    /// <summary>
    /// Keyed by name; nothing here removes entries, so one cache serves every scene built in a run.
    /// </summary>
    private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public static Sprite Sprite(string name)
    {
        if (!sprites.ContainsKey(name)) { sprites[name] = new Sprite(name); }
        return sprites[name];
    }

    public static AudioClip Clip(string name) { return new AudioClip(name); }

    public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Passing false keeps local values, so the position set next is relative to the parent; a
        // null parent leaves the object at the scene root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A UI object at (x, y) from its parent, w x h in size.</summary>
    public static GameObject Rect(string name, Transform parent, float x, float y, float w, float h, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        go.SetActive(active);
        return go;
    }

    public static Image Image(string name, Transform parent, float x, float y, float w, float h, string sprite = null)
    {
        Image image = Rect(name, parent, x, y, w, h).AddComponent<Image>();
        // With no sprite name the image gets no sprite rather than a cached one.
        image.sprite = sprite == null ? null : Sprite(sprite);
        return image;
    }

    public static TextMeshProUGUI Text(string name, Transform parent, float x, float y, string text = "")
    {
        TextMeshProUGUI label = Rect(name, parent, x, y, 0, 0).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    public static Button Button(string name, Transform parent, float x, float y, float w, float h, params UnityAction[] onClick)
    {
        // The button's picture is the sprite with the button's own name.
        Button button = Image(name, parent, x, y, w, h, name).gameObject.AddComponent<Button>();
        foreach (UnityAction call in onClick) { button.onClick.AddListener(call); }
        return button;
    }

    public static Slider Slider(string name, Transform parent, float x, float y, float w, float h, UnityAction onChange)
    {
        Slider slider = Image(name, parent, x, y, w, h, name).gameObject.AddComponent<Slider>();
        // The new value is dropped; the handler is called with no argument and must read the
        // slider itself.
        slider.onValueChanged.AddListener(value => onChange());
        return slider;
    }

    /// <summary>A button that shows a confirmation panel.</summary>
    public static Button Opens(string name, Transform parent, float x, float y, float w, float h, GameObject panel)
    {
        return Button(name, parent, x, y, w, h, () => panel.SetActive(true));
    }

    public static Sprite[] Sprites(params string[] names)
    {
        var list = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++) { list[i] = Sprite(names[i]); }
        return list;
    }
}
