// Stand-in for the Unity engine's sound, sprites, particles and canvas. Nothing is heard or
// drawn: sprites and clips are blank named placeholders, and the state shows in the screen listing.
using System;

namespace UnityEngine
{
    /// <summary>A blank placeholder sprite: only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A blank placeholder clip: only its name.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        private float level = 1f;
        [NonSerialized] private bool playing;

        public float volume { get { return level; } set { level = Mathf.Clamp(value, 0, 1); } }
        public bool isPlaying { get { return playing && enabled; } }

        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
        /// <summary>Nothing is heard: a one-shot leaves no state behind.</summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float duration = 1f;

        public MainModule main { get { return new MainModule(this); } }

        /// <summary>Nothing is drawn: the start colour shows in the screen listing.</summary>
        public void Play(bool withChildren = true) { }

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get { return system.startColor; } set { system.startColor = value; } }
            public float duration { get { return system.duration; } }
        }
    }

    /// <summary>
    /// A canvas; with a worldCamera it is laid out in that camera's world units (screen space -
    /// camera), else in screen pixels.
    /// </summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
