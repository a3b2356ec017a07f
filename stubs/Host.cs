// Stand-in for the Unity engine's player loop: frames of 1/30 s, the life cycle messages,
// coroutines and their yield instructions, delayed destruction, Time and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// This is a constant 1/30 s here; Unity measures each frame's real duration, so its
        /// deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = Host.FrameTime;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitingFor;
        internal int since;
        internal float due;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static partial class Host
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static string pendingScene;
        private static bool loading;

        /// <summary>Registers the code that builds a scene, as the scene file would.</summary>
        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Destroys every object and coroutine and sets the clock back to 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) { Kill(go); }
            coroutines.Clear();
            doomed.Clear();
            pendingScene = null;
            Time.time = 0;
            Time.frameCount = 0;
            Device.Reset();
            Physics.Reset();
        }

        /// <summary>
        /// Replaces the loaded scene at once: every object not kept goes, the scene's builder runs,
        /// then the new objects wake.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.transform.parent is null && !go.kept) { Kill(go); }
            }
            Build(scenes[name]);
        }

        /// <summary>
        /// Runs code that builds objects as a scene file would: nothing wakes until every field is
        /// set, then the new objects wake in the order they were made.
        /// </summary>
        public static void Build(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToList()) { Wake(go); }
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Physics.Step();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.Running) { b.started = true; Send(b, "Start"); }
            }
            // Each frame sends only Start, Update and LateUpdate; Unity's loop also sends
            // FixedUpdate and, on enabling, disabling and destruction, OnEnable, OnDisable and
            // OnDestroy.
            Broadcast("Update");
            StepCoroutines(false);
            Broadcast("LateUpdate");
            StepCoroutines(true);
            foreach (var entry in doomed.ToList())
            {
                if (Time.time >= entry.Value - 0.0001f) { doomed.Remove(entry); Kill(entry.Key); }
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
            Device.EndFrame();
        }

        public static void Wait(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) { Frame(); }
        }

        public static void Quit() { Broadcast("OnApplicationQuit"); }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>().ToList()).Where(b => b.awake);
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours()) { if (b.Running) { Send(b, message); } }
        }

        internal static void Wake(GameObject go)
        {
            if (loading || go.template || go.destroyed || !go.activeInHierarchy) { return; }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awake && !b.destroyed) { b.awake = true; Send(b, "Awake"); }
            }
        }

        internal static void WakeTree(GameObject go)
        {
            Wake(go);
            if (loading || !go.activeInHierarchy) { return; }
            foreach (Transform child in go.transform.children.ToList()) { WakeTree(child.gameObject); }
        }

        internal static MethodInfo FindMethod(Type type, string name, int arguments)
        {
            if (messages.TryGetValue((type, name, arguments), out MethodInfo found)) { return found; }
            for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
            }
            messages[(type, name, arguments)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = FindMethod(b.GetType(), message, args.Length);
            if (method == null) { return; }
            try { method.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e) { Console.WriteLine("Exception: " + e); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.done = true; return; }
            c.waitingFor = c.routine.Current;
            c.since = Time.frameCount;
            if (c.waitingFor is WaitForSeconds wait) { c.due = Time.time + wait.seconds; }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; }
                if (!c.done && Ready(c, endOfFrame)) { Step(c); }
                if (c.done) { coroutines.Remove(c); }
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.waitingFor is WaitForEndOfFrame) { return endOfFrame; }
            if (endOfFrame || c.since >= Time.frameCount) { return false; }
            switch (c.waitingFor)
            {
                case WaitForSeconds _: return Time.time >= c.due - 0.0001f;
                case Coroutine other: return other.done;
                case WaitUntil until:
                    try { return until.predicate(); }
                    catch (Exception e) { Report(e); c.done = true; return false; }
                default: return true;
            }
        }

        internal static void Doom(Object obj, float delay) { doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        private static void Kill(Object obj)
        {
            if (obj.destroyed) { return; }
            if (obj is GameObject go)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                KillTree(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else { obj.destroyed = true; }
        }

        private static void KillTree(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) { c.destroyed = true; }
            foreach (Transform child in go.transform.children) { KillTree(child.gameObject); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }
    }
}
