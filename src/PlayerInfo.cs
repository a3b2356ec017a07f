/*
 * Keeps this UI object floating two units above the local player each frame, by projecting that
 * world point onto the canvas through myCamera.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour
{
    public RectTransform canvas;
    public Camera myCamera;

    private void Update()
    {
        if(Race.instance.localPlayer != null)
        {
            Utility.UIObjectToWorldPos(this.gameObject, Race.instance.localPlayer.transform.position + Vector3.up * 2, canvas, myCamera);
        }
    }
}
