// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, RectTransform, Behaviour, MonoBehaviour, Resources). No rendering: objects live in
// Host's list and are shown by the screen listing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool IsNull(Object o) { return o is null || o.destroyed; }

        // Unity's null: a destroyed object equals null and is false as a bool.
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other is null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Only the name is returned here; Unity's ToString appends the type in brackets, as in
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, null, position); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Instantiate(original, parent, position); }

        private static T Instantiate<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.Clone(source, map);
            clone.name = source.name + "(Clone)";
            if (parent != null) { clone.transform.SetParent(parent, false); }
            if (position.HasValue) { clone.transform.position = position.Value; }
            Host.WakeTree(clone);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0) { if (!IsNull(obj)) { Host.Doom(obj, t); } }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Host.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) { continue; }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c)) { return c; }
                }
            }
            return null;
        }

        internal static List<T> FindObjectsOfType<T>() where T : Component
        {
            return Host.objects.Where(go => !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool template;
        [NonSerialized] internal bool kept;
        private bool active = true;
        /// <summary>
        /// Any string is accepted here; Unity throws when a tag that is not defined in the project
        /// is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) { AddComponent(type); }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Host.WakeTree(this);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Inactive objects are searched too here; Unity by default returns only components on
        /// active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) { return found; }
            }
            return null;
        }

        internal void SetActiveQuiet(bool value) { active = value; }

        /// <summary>
        /// Deactivating sends nothing here, and activating only sends Awake to behaviours not yet
        /// awake; Unity also sends OnDisable and OnEnable.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) { Host.WakeTree(this); }
        }

        /// <summary>
        /// Every shape gets a BoxCollider and nothing else here; Unity adds a mesh filter, a mesh
        /// renderer and a collider matching the shape, such as a SphereCollider for a sphere.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        private Vector3 facing = Vector3.forward;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        // The parent's position is added; rotation and scale of parents are not applied.
        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Only LookAt changes this value, and setting rotation leaves it as it is; Unity derives
        /// forward from the rotation.
        /// </summary>
        public Vector3 forward { get { return facing; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            parentTransform = newParent;
            if (newParent != null) { newParent.children.Add(this); }
            if (worldPositionStays) { position = world; }
        }

        /// <summary>
        /// Only a direct child's exact name is matched here; Unity's Find also accepts a path such
        /// as "a/b" to reach deeper descendants.
        /// </summary>
        public Transform Find(string childName) { return children.FirstOrDefault(c => !c.destroyed && c.name == childName); }

        public void LookAt(Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction.magnitude > 0) { facing = direction.normalized; }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 offsetMax;

        /// <summary>
        /// This is simply the local x and y here; Unity measures anchoredPosition from the anchors,
        /// which depend on the parent's size.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        internal bool Running { get { return !destroyed && enabledFlag && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awake;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines) { if (c.owner == this) { c.done = true; } }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path) { return prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null; }

        /// <summary>
        /// The host's part: makes a built hierarchy a prefab template (never woken, found or run)
        /// and serves it under a Resources path.
        /// </summary>
        public static GameObject Register(string path, GameObject prefab)
        {
            Cloner.MakeTemplate(prefab);
            prefabs[path] = prefab;
            return prefab;
        }
    }

    /// <summary>
    /// Instantiate's copy: the whole hierarchy with its components' serialized fields; references
    /// into the copied hierarchy point at the copies, all others are kept.
    /// </summary>
    internal static class Cloner
    {
        internal static void MakeTemplate(GameObject go)
        {
            go.template = true;
            Host.objects.Remove(go);
            foreach (Transform child in go.transform.children) { MakeTemplate(child.gameObject); }
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = Copy(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) { CopyFields(from, (Component)pair.Value, map); }
            }
            return clone;
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.tag = source.tag;
            clone.SetActiveQuiet(source.activeSelf);
            map[source] = clone;
            Transform from = source.transform, to = clone.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            if (from is RectTransform rectFrom)
            {
                ((RectTransform)to).sizeDelta = rectFrom.sizeDelta;
                ((RectTransform)to).offsetMax = rectFrom.offsetMax;
            }
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in from.children.ToList())
            {
                Transform childCopy = Copy(child.gameObject, map).transform;
                childCopy.SetParent(to, false);
            }
            return clone;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineField = t.Assembly == engine;
                    // Non-public fields of types outside the engine assembly are skipped, even
                    // when marked SerializeField; Unity's Instantiate copies those fields.
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || !(engineField || f.IsPublic)) { continue; }
                    object value = f.GetValue(from);
                    if (Remap(value, map, engineField, out object copied)) { f.SetValue(to, copied); }
                }
            }
        }

        private static bool Remap(object value, Dictionary<Object, Object> map, bool engineField, out object copied)
        {
            copied = value;
            switch (value)
            {
                case null:
                case string _:
                case ValueType _:
                    return true;
                case Object o:
                    copied = map.TryGetValue(o, out Object mapped) ? mapped : o;
                    return true;
                case Events.UnityEventBase e:
                    copied = e.Clone(map);
                    return true;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) { Remap(array.GetValue(i), map, true, out object item); newArray.SetValue(item, i); }
                    copied = newArray;
                    return true;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object entry in list) { Remap(entry, map, true, out object item); newList.Add(item); }
                    copied = newList;
                    return true;
                // Unity deep-copies fields of classes marked Serializable; here a component's own
                // field of such a class is left as the copy's constructor made it, and inside
                // arrays and lists the copy shares the original's instance.
                default:
                    // Other classes are not serialized by a prefab: the copy keeps its own.
                    return engineField;
            }
        }

        internal static Object Remap(Object o, Dictionary<Object, Object> map)
        {
            return map.TryGetValue(o, out Object mapped) ? mapped : o;
        }
    }
}
