/*
 * Spawns a short-lived UI label from the floater resource, places it on a canvas at a given spawn
 * point, and slides it in a straight line to targetPos over its life before destroying itself.
 * NewFloater fills every field, and Update does the movement each frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Floater : MonoBehaviour {

	public TextMeshProUGUI textField;
	public TextMeshProUGUI prefixField;
	public Image image;
	private RectTransform menuCanvas;
	private Camera effectsCamera;
	private float lifeCurrent;
	private float lifeMax = 1f;
	/// <summary>
	/// Both positions are in the RectTransform's world-position space.
	/// </summary>
	private Vector3 startPos ;
	private Vector3 EndPos ;
	
	public Sprite Sprite {
		set {
			this.image.sprite = value;
		}
		get {
			return this.image.sprite;
		}
	}
	public string Message {
		set {
			this.textField.text = value;
		}
		get {
			return this.textField.text;
		}
	}
	public string Prefix {
		set {
			this.prefixField.text = value;
		}
		get {
			return this.prefixField.text;
		}
	}

	void Update() {
		lifeCurrent += Time.deltaTime;
		// Vector3.Lerp clamps the fraction to 1, so the label stops exactly at EndPos on its final
		// frame.
		Vector3 pos = Vector3.Lerp(startPos, EndPos, lifeCurrent/lifeMax);
		gameObject.GetComponent<RectTransform>().position = pos;
		// The object is destroyed on the same frame it reaches the end position.
		if (lifeCurrent >= lifeMax) {
			Destroy(gameObject);
		}
	}
	public static GameObject NewFloater(Vector3 spawnPos, Vector3 targetPos, string message, string prefix, Sprite sprite, float life, RectTransform myCanvas, Camera myCamera) {
		GameObject template = (GameObject) Instantiate(Resources.Load("Effects/floater"), Vector3.zero, Quaternion.identity);
		template.transform.SetParent(myCanvas.transform, false);
		
		// startPos is read back from the RectTransform below, so this placement has to happen
		// before that read.
		Utility.UIObjectToWorldPos(template, spawnPos, myCanvas, myCamera);
		
		Floater floater = template.GetComponent<Floater>();
		floater.menuCanvas = myCanvas;
		floater.effectsCamera = myCamera;
		floater.Message = message;
		floater.Prefix = prefix;
		floater.startPos = template.GetComponent<RectTransform>().position;
		floater.EndPos = targetPos;
		floater.lifeCurrent = 0f;
		floater.lifeMax = life;
		// When sprite is null, the prefab's own image is kept.
		if (sprite != null) {
			floater.Sprite = sprite;
		}
		return template;
	}
}
