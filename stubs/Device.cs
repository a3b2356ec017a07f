// Stand-in for the device the Unity engine runs on: Input (mouse and touches), Screen (an 800 x
// 1280 portrait phone), Application, Debug on standard output, and the typed commands that play
// it: one command a line, and a text listing of the screen in place of rendering.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Screen
    {
        /// <summary>
        /// This size is fixed here; Unity reports the real display or window size, which can change
        /// with orientation or resizing.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 1280; } }
    }

    public static class Application
    {
        /// <summary>
        /// This can be set here; Unity's Application.platform is read-only and reports the platform
        /// the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        /// <summary>
        /// This is a settable relative folder here; Unity's persistentDataPath is read-only and
        /// points to a platform-specific user data folder.
        /// </summary>
        public static string persistentDataPath { get; set; } = "save";
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Device.mouse; } }
        /// <summary>
        /// Only button 0 is ever pressed in this stub, so buttons 1 and 2 always read false; Unity
        /// also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Device.held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Device.down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Device.up; }
        public static Touch[] touches { get { return Device.fingers.Values.OrderBy(t => t.fingerId).ToArray(); } }
        public static int touchCount { get { return Device.fingers.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    /// <summary>The input state that the typed commands set; it moves on at each frame's end.</summary>
    internal static class Device
    {
        internal static Vector3 mouse;
        internal static bool held, down, up;
        internal static readonly SortedDictionary<int, Touch> fingers = new SortedDictionary<int, Touch>();

        internal static void Reset()
        {
            held = down = up = false;
            fingers.Clear();
        }

        internal static void Touch(int finger, Vector2 position)
        {
            bool known = fingers.TryGetValue(finger, out Touch touch) && touch.phase != TouchPhase.Ended;
            // A repeated touch is always reported as Moved here, even at the same position; Unity
            // gives Stationary when the finger has not moved since the last frame.
            fingers[finger] = new Touch { fingerId = finger, position = position, phase = known ? TouchPhase.Moved : TouchPhase.Began };
            if (finger == 0) { mouse = position; }
        }

        internal static void Lift(int finger)
        {
            if (fingers.TryGetValue(finger, out Touch touch)) { touch.phase = TouchPhase.Ended; fingers[finger] = touch; }
        }

        internal static void EndFrame()
        {
            down = up = false;
            foreach (int finger in fingers.Keys.ToList())
            {
                Touch touch = fingers[finger];
                if (touch.phase == TouchPhase.Ended) { fingers.Remove(finger); }
                else { touch.phase = TouchPhase.Stationary; fingers[finger] = touch; }
            }
        }
    }

    public static partial class Host
    {
        /// <summary>
        /// Plays typed commands, one a line, until the input ends; then the application quits.
        /// The first frame runs before the first command; every command but wait and screen is
        /// followed by one frame.
        /// </summary>
        public static void Run(TextReader input)
        {
            Frame();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) { continue; }
                Console.WriteLine("> " + line.Trim());
                Execute(line);
            }
            Quit();
        }

        public static void Execute(string line)
        {
            string[] word = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            Action act;
            try
            {
                switch (word[0])
                {
                    case "wait": Wait(Number(word[1])); return;
                    case "screen": Console.Write(Listing()); return;
                    case "press":
                        Vector3 pressed = new Vector3(Number(word[1]), Number(word[2]));
                        act = () => { Device.mouse = pressed; Device.held = Device.down = true; };
                        break;
                    case "move":
                        Vector3 moved = new Vector3(Number(word[1]), Number(word[2]));
                        act = () => Device.mouse = moved;
                        break;
                    case "release": act = () => { Device.held = false; Device.up = true; }; break;
                    case "touch":
                        string[] at = word[2].Split(' ');
                        int finger = (int)Number(word[1]);
                        Vector2 touched = new Vector2(Number(at[0]), Number(at[1]));
                        act = () => Device.Touch(finger, touched);
                        break;
                    case "lift":
                        int lifted = (int)Number(word[1]);
                        act = () => Device.Lift(lifted);
                        break;
                    case "click":
                        Button button = Named<Button>(word[1], word.Length > 2 ? (int)Number(word[2]) : 1);
                        act = () =>
                        {
                            if (button.interactable) { button.onClick.Invoke(); }
                            else { Console.WriteLine(word[1] + " is not interactable"); }
                        };
                        break;
                    case "type":
                        TMP_InputField field = Named<TMP_InputField>(word[1], 1);
                        act = () => field.text = word.Length > 2 ? word[2] : string.Empty;
                        break;
                    case "slide":
                        Slider slider = Named<Slider>(word[1], 1);
                        float value = Number(word[2]);
                        act = () => slider.value = value;
                        break;
                    default: Console.WriteLine("unknown command: " + word[0]); return;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("cannot do that: " + line.Trim() + " (" + e.Message + ")");
                return;
            }
            try { act(); }
            catch (Exception e) { Report(e); }
            Frame();
        }

        private static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

        private static T Named<T>(string name, int k) where T : Component
        {
            T found = objects.Where(go => go.name == name && go.activeInHierarchy)
                .Select(go => go.GetComponent<T>()).Where(c => c != null).Skip(k - 1).FirstOrDefault();
            if (found == null) { throw new ArgumentException("no active " + typeof(T).Name + " named " + name); }
            return found;
        }

        /// <summary>Each active object with its path, position and what it shows.</summary>
        public static string Listing()
        {
            var text = new System.Text.StringBuilder();
            foreach (GameObject go in objects.Where(g => g.transform.parent is null).ToList()) { List(go.transform, "", text); }
            return text.ToString();
        }

        private static void List(Transform t, string path, System.Text.StringBuilder text)
        {
            if (!t.gameObject.activeSelf) { return; }
            path += t.name;
            text.Append(path).Append(' ').Append(t.position);
            foreach (Component c in t.gameObject.components)
            {
                switch (c)
                {
                    case TextMeshProUGUI label: text.Append(" text=\"").Append(label.text.Replace("\n", "\\n")).Append('"'); break;
                    case TMP_InputField field: text.Append(" input=\"").Append(field.text).Append('"'); break;
                    case Image image:
                        text.Append(" image=").Append(image.sprite == null ? "none" : image.sprite.name);
                        if (image.fillAmount < 0.995f) { text.Append(" fill=").Append(image.fillAmount.ToString("0.00")); }
                        if (image.color.r < 1 || image.color.g < 1 || image.color.b < 1 || image.color.a < 1) { text.Append(" color=").Append(image.color); }
                        break;
                    case SpriteRenderer sprite: text.Append(" sprite=").Append(sprite.sprite == null ? "none" : sprite.sprite.name); break;
                    case ParticleSystem particles: text.Append(" particles=").Append(particles.main.startColor); break;
                    case Slider slider: text.Append(" slider=").Append(slider.value.ToString("0.00")); break;
                    case AudioSource audio when audio.isPlaying && audio.clip != null:
                        text.Append(" playing=").Append(audio.clip.name).Append(" volume=").Append(audio.volume.ToString("0.00"))
                            .Append(" pitch=").Append(audio.pitch.ToString("0.00"));
                        break;
                }
            }
            text.Append('\n');
            foreach (Transform child in t.children.ToList()) { List(child, path + "/", text); }
        }
    }
}
