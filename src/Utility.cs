using UnityEngine;

public static class Utility
{
    /// <summary>
    /// The viewport point (0 to 1 across the screen) of a screen point.
    /// </summary>
    public static Vector2 CurrentPointToScreenPoint(Vector3 point, Camera camera)
    {
        return camera.ScreenToViewportPoint(point);
    }

    /// <summary>
    /// The world point on the z = 0 plane under a viewport point.
    /// </summary>
    public static Vector3 ViewportPosToWorldPos(Vector2 viewportPosition, Camera camera)
    {
        Vector3 world = camera.ViewportToWorldPoint(viewportPosition);
        return new Vector3(world.x, world.y, 0);
    }

    /// <summary>
    /// Places a UI object, a child of the canvas, over the spot where the camera shows a world
    /// position.
    /// </summary>
    public static void UIObjectToWorldPos(GameObject uiObject, Vector3 worldPos, RectTransform canvas, Camera camera)
    {
        Vector3 viewport = camera.WorldToViewportPoint(worldPos);
        uiObject.GetComponent<RectTransform>().anchoredPosition = new Vector2((viewport.x - 0.5f) * canvas.sizeDelta.x, (viewport.y - 0.5f) * canvas.sizeDelta.y);
    }
}
