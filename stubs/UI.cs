// Stand-in for Unity's events and UI modules (UnityEngine.Events, UnityEngine.UI,
// UnityEngine.EventSystems). Buttons are pressed by the typed click command; the event system's
// raycast finds the active images under a screen point.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Listeners are kept like Unity's persistent calls: a copied object's event calls the copies.
        internal abstract UnityEventBase Clone(Dictionary<Object, Object> map);

        internal static TDelegate Rebind<TDelegate>(TDelegate call, Dictionary<Object, Object> map) where TDelegate : Delegate
        {
            if (call.Target is Object target && map.ContainsKey(target))
            {
                return (TDelegate)Delegate.CreateDelegate(typeof(TDelegate), Cloner.Remap(target, map), call.Method);
            }
            return call;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToList()) { call(); } }

        /// <summary>
        /// In Unity, listeners added by AddListener are not serialized, so an instantiated copy's
        /// event has none; this stub copies them into the clone and rebinds each one whose target
        /// was copied.
        /// </summary>
        internal override UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            copy.calls.AddRange(calls.Select(c => Rebind(c, map)));
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToList()) { call(arg0); } }

        internal override UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent<T0>();
            copy.calls.AddRange(calls.Select(c => Rebind(c, map)));
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        private float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>From 0 to 1; a change calls onValueChanged.</summary>
        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, 0, 1);
                if (clamped == current) { return; }
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }

        /// <summary>The active images whose rect, position ± sizeDelta / 2, holds the point.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Hits are added in whatever order FindObjectsOfType gives, while Unity sorts
            // RaycastAll results front to back; there is also no raycastTarget check here, as
            // Unity's images have.
            foreach (Image image in FindObjectsOfType<Image>())
            {
                if (!image.enabled || !(image.transform is RectTransform rect)) { continue; }
                Vector3 point = eventData.position;
                Canvas canvas = image.gameObject.GetComponentInParent<Canvas>();
                if (canvas != null && canvas.worldCamera != null)
                {
                    point = canvas.worldCamera.ViewportToWorldPoint(canvas.worldCamera.ScreenToViewportPoint(point));
                }
                Vector3 offset = point - rect.position;
                if (Math.Abs(offset.x) <= rect.sizeDelta.x / 2 && Math.Abs(offset.y) <= rect.sizeDelta.y / 2)
                {
                    raycastResults.Add(new RaycastResult { gameObject = image.gameObject });
                }
            }
        }
    }
}
