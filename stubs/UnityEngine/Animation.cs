// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState, WrapMode): legacy clips play for their length
// (placeholder clips 1 s) as Time moves; a clip that does not loop stops at its end, its time back to 0. A clip asked for by a name it does not hold is made up (1 s).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationState
    {
        internal float startTime, startOffset;
        internal bool playing;
        float stateSpeed = 1f;

        public AnimationClip clip { get; internal set; }
        public string name { get { return clip.name; } }
        /// <summary>
        /// A clip whose length is zero or less counts as 1 s here, while Unity reports the clip's
        /// own length.
        /// </summary>
        public float length { get { return clip.length > 0f ? clip.length : 1f; } }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get { return playing; } set { if (value) Start(); else playing = false; } }

        public float speed
        {
            get { return stateSpeed; }
            set { float t = time; stateSpeed = value; time = t; }
        }

        float Played() { return playing ? startOffset + (Time.time - startTime) * stateSpeed : startOffset; }

        public float time
        {
            get { Running(); return Played(); }
            set { startOffset = value; startTime = Time.time; }
        }

        public float normalizedTime
        {
            get { return time / length; }
            set { time = value * length; }
        }

        internal void Start() { playing = true; startOffset = 0f; startTime = Time.time; }

        internal bool Running()
        {
            if (!playing) return false;
            WrapMode w = wrapMode == WrapMode.Default ? clip.wrapMode : wrapMode;
            if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
            if (Played() >= length) { playing = false; startOffset = 0f; }
            return playing;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip;
        // The clips the object holds, as the scene or prefab gives them.
        public AnimationClip[] animations = new AnimationClip[0];
        public WrapMode wrapMode = WrapMode.Default;

        AnimationState StateOf(string name, bool make)
        {
            foreach (AnimationState s in states) if (s.name == name) return s;
            if (!make) return null;
            AnimationClip c = clip != null && clip.name == name ? clip : null;
            if (c == null && animations != null) foreach (AnimationClip a in animations) if (a != null && a.name == name) c = a;
            // An unknown name gets a new 1 s clip and a state, where Unity's indexer and GetClip
            // give null.
            if (c == null) c = new AnimationClip { name = name };
            var st = new AnimationState { clip = c, wrapMode = wrapMode };
            states.Add(st);
            return st;
        }

        public AnimationState this[string name] { get { return StateOf(name, true); } }

        public bool isPlaying
        {
            get
            {
                bool any = false;
                foreach (AnimationState s in states) any |= s.Running();
                return any;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = StateOf(name, false);
            return s != null && s.Running();
        }

        public bool Play()
        {
            // With no clip, this makes one named after the object and plays it, where Unity's Play
            // returns false.
            if (clip == null) clip = new AnimationClip { name = name };
            return Play(clip.name);
        }

        public bool Play(string animation)
        {
            foreach (AnimationState s in states) s.playing = false;
            StateOf(animation, true).Start();
            // Gives true even when no clip had that name, while Unity returns false then.
            return true;
        }

        public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.startOffset = 0f; } }

        public AnimationClip GetClip(string name)
        {
            return StateOf(name, true).clip;
        }

        public int GetClipCount()
        {
            var names = new List<string>();
            if (animations != null) foreach (AnimationClip a in animations) if (a != null && !names.Contains(a.name)) names.Add(a.name);
            foreach (AnimationState st in states) if (!names.Contains(st.name)) names.Add(st.name);
            return names.Count;
        }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }
}
