/*
 * Spawns short-lived visual feedback: coloured particle bursts, rising text that fades out, and
 * floaters built by Floater on the effects canvas. Other code reaches it through a static lookup
 * that is cached after the first scene search. Particle bursts and text are destroyed by
 * coroutines on this component, after the particle duration or the one-second text animation.
 * Coroutines stop if this GameObject is deactivated, so such objects would then remain.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Effects : MonoBehaviour {
    public Camera effectsCamera;
    public RectTransform effectsCanvas;
    public GameObject effectsContainer;

    private static Effects effects;
    public static Effects instance
    {
        get
        {
            if (effects == null)
            {
                effects = FindObjectOfType<Effects>();
                if (effects == null)
                {
                    Debug.Log("You must have at least one effects system in the scene.");
                }
            }
            return effects;
        }
    }

    public GameObject effect1;
    public GameObject textEffect;

    public void PlayEffect1(Vector3 position,Color color)
    {
        // The burst is parented under this object, and its start colour is set through the main
        // module before it plays.
        GameObject instance = Instantiate(effect1, position, Quaternion.identity);
        instance.transform.SetParent(gameObject.transform);
        ParticleSystem particles = instance.GetComponent<ParticleSystem>();
        ParticleSystem.MainModule main = instance.GetComponent<ParticleSystem>().main;
        main.startColor = color;
        particles.Play(true);
        // The instance is removed once the particle system's configured duration has passed.
        StartCoroutine(ClearEffect(instance,particles.main.duration));
    }

    //Text effect
    public void PlayText(Vector3 position, string content)
    {
        GameObject textObject = Instantiate(textEffect, position, Quaternion.identity);
        textObject.GetComponent<TextMeshProUGUI>().text = content;
        // Passing false keeps the text's local layout under the canvas; Utility then places it to
        // match the given world position through the effects camera.
        textObject.transform.SetParent(effectsCanvas.transform, false);
        textObject.name = "TextEffect";
        Utility.UIObjectToWorldPos(textObject, position, effectsCanvas, effectsCamera);
        StartCoroutine(MoveText(textObject, 1));
    }

    public void AddGemToPart(Vector3 posStart, Vector3 endPos, float life, GemType type)
    {
        Floater.NewFloater(posStart, endPos, string.Empty, string.Empty, Assets.instance.Sprite(type),life, effectsCanvas, effectsCamera);
    }

    public void FuelFloater(Vector3 position)
    {
        // Shows a "-3" fuel icon that floats one unit upward over one second.
        Floater.NewFloater(position, position + Vector3.up, "-3", string.Empty, Assets.instance.fuelIcon, 1, effectsCanvas, effectsCamera);
    }

    private IEnumerator ClearEffect(GameObject effect, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(effect);
    }

    /// <summary>
    /// Over time seconds the text rises 0.5 units, grows to 1.25 times its scale and fades from
    /// full to zero alpha; at the halfway point it is 0.25 up, at 1.125 scale and at 0.5 alpha. The
    /// text object is destroyed when the time is up.
    /// </summary>
    private IEnumerator MoveText(GameObject text, float time)
    {
        float timer = 0;
        Vector3 origin = text.transform.position;
        Vector3 target = text.transform.position + Vector3.up * 0.5f;
        Vector3 sizeStart = text.transform.localScale;
        Vector3 sizeTarget = text.transform.localScale * 1.25f;

        while (timer < time)
        {
            timer += Time.deltaTime;
            float progress = timer / time;
            text.transform.position = Vector3.Lerp(origin, target,progress);
            text.transform.localScale = Vector3.Lerp(sizeStart, sizeTarget, progress);
            text.GetComponent<TextMeshProUGUI>().alpha = Mathf.Lerp(1, 0, progress);
            yield return null;
        }
        Destroy(text);
    }
}
