// Stand-in for the Unity engine (UnityEngine): Animation/AnimationState (blank 1-second clips), AudioSource/AudioClip (silent, remembered), ParticleSystem.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// The art is missing: every clip name is a blank placeholder clip of length 1 second.
    public sealed class AnimationState
    {
        public const float ClipLength = 1f;
        internal Animation owner;
        public string name { get; internal set; }
        public float length => ClipLength;
        public float time;
        public float speed = 1f;
        public float weight;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode = WrapMode.Default;

        internal WrapMode Effective => wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : WrapMode.Once;
    }

    public class Animation : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { owner = this, name = name };
                return s;
            }
        }

        public bool isPlaying => states.Values.Any(s => s.enabled);

        /// No default clip is ever assigned.
        public bool Play() => false;
        public bool Play(PlayMode mode) => false;

        /// Starts the clip (not rewound if it is already playing) and stops the others.
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[animation];
            foreach (var o in states.Values) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; }
            s.enabled = true; s.weight = 1f;
            return true;
        }

        /// No blending: the target plays at once and the others stop.
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);

        public void Stop() { foreach (var s in states.Values) { s.enabled = false; s.time = 0; } }

        internal override void Tick(float dt)
        {
            foreach (var s in states.Values.ToList())
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                var w = s.Effective;
                if ((w == WrapMode.Once) && (s.time >= s.length || s.time < 0)) { s.enabled = false; s.time = 0; }
                else if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
            }
        }
    }

    /// A silent clip (no sound data); its length defaults to 0 seconds.
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length = 0f) { this.name = name; this.length = length; }
        public float length { get; set; }
    }

    /// Nothing is heard; `played` remembers the clip names in the order they were played.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public List<string> played = new List<string>();

        public void Play() { if (clip != null) played.Add(clip.name); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) played.Add(clip.name); }
        public void Pause() { }

        internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }
    }

    public class ParticleSystem : Component
    {
        public void Play(bool withChildren = true) { }
    }
}
