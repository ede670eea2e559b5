// Stand-in for the Unity engine's legacy animation (UnityEngine: Animation, AnimationState, AnimationClip, AnimationEvent, AnimationCurve, Keyframe), for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// PingPong is treated as Loop below, so the time wraps back to 0 and runs forward again. Unity
    /// instead plays a PingPong clip backwards after it reaches its end.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
        public float length;
        public WrapMode wrapMode;
        public void AddEvent(AnimationEvent e) { mEvents.Add(e); }
        public AnimationEvent[] events
        {
            get { return mEvents.ToArray(); }
            set { mEvents.Clear(); mEvents.AddRange(value); }
        }
    }

    public sealed class AnimationState
    {
        internal Animation mOwner;
        internal bool mFresh;      // started at time 0: events at exactly 0 fire on the first advance
        internal int mVersion;     // bumped by Play/Stop/time changes, so a firing event that changes the state ends the advance
        float mTime;
        WrapMode mWrapMode;

        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public bool enabled;

        public float length { get { return clip.length; } }
        public float time { get { return mTime; } set { mTime = value; mFresh = false; mVersion++; } }
        public float normalizedTime
        {
            get { return clip.length > 0f ? mTime / clip.length : 0f; }
            set { time = value * clip.length; }
        }
        public WrapMode wrapMode
        {
            get
            {
                if (mWrapMode != WrapMode.Default) return mWrapMode;
                if (clip.wrapMode != WrapMode.Default) return clip.wrapMode;
                return mOwner.wrapMode == WrapMode.Default ? WrapMode.Once : mOwner.wrapMode;
            }
            set { mWrapMode = value; }
        }

        internal void Start() { if (!enabled) { enabled = true; mFresh = mTime == 0f; mVersion++; } }
        internal void Halt() { enabled = false; mTime = 0f; mVersion++; }
        internal void Rewind() { mTime = 0f; mFresh = enabled; mVersion++; }

        // Advances by dt, firing the clip's events whose time is crossed; Once clips stop at their end, Loop clips wrap.
        internal void Advance(float dt)
        {
            float len = clip.length;
            float from = mTime, to = mTime + dt * speed;
            bool inclusive = mFresh;
            mFresh = false;
            int version = mVersion;
            WrapMode mode = wrapMode;
            bool loop = mode == WrapMode.Loop || mode == WrapMode.PingPong;
            if (loop && len > 0f)
            {
                while (to >= len)
                {
                    mTime = len;
                    if (!Fire(from, len, inclusive, version)) return;
                    from = 0f; to -= len; inclusive = false;
                }
                mTime = to;
                Fire(from, to, inclusive, version);
                return;
            }
            if (to >= len)
            {
                mTime = len;
                if (!Fire(from, len, inclusive, version)) return;
                if (mode == WrapMode.ClampForever) return;
                Halt();
                return;
            }
            mTime = to;
            Fire(from, to, inclusive, version);
        }

        bool Fire(float from, float to, bool inclusive, int version)
        {
            foreach (AnimationEvent e in clip.events)
            {
                if (e.time > to || e.time < from || (e.time == from && !inclusive)) continue;
                if (mOwner.mDestroyed || !mOwner.gameObject.activeInHierarchy) return false;
                mOwner.gameObject.SendMessage(e.functionName, e.stringParameter);
                if (version != mVersion || !enabled) return false;
            }
            return true;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [NonSerialized] List<AnimationState> mStates = new List<AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode;

        internal override void OnCloned(Component original)
        {
            mStates = new List<AnimationState>();
            foreach (AnimationState s in ((Animation)original).mStates) AddClip(s.clip, s.name);
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null) { s = new AnimationState { mOwner = this, name = newName }; mStates.Add(s); }
            s.clip = clip;
        }

        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = mStates.Find(x => x.name == name);
                if (s == null && clip != null && clip.name == name)
                {
                    s = new AnimationState { mOwner = this, name = name, clip = clip };
                    mStates.Add(s);
                }
                return s;
            }
        }

        public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }

        public bool isPlaying { get { return mStates.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = mStates.Find(x => x.name == name); return s != null && s.enabled; }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return clip == null ? false : Play(clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            // This stub has no layers, so every other playing state is stopped whatever the mode.
            // In Unity, StopSameLayer stops only states on the same layer.
            foreach (AnimationState s in mStates.ToArray()) if (s != state && s.enabled) s.Halt();
            state.Start();
            return true;
        }

        /// <summary>
        /// Each CrossFade ignores fadeLength and switches at once through Play. Unity instead
        /// blends the new state in over fadeLength, which defaults to 0.3 seconds.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public void Stop() { foreach (AnimationState s in mStates) s.Halt(); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Halt(); }

        public void Rewind() { foreach (AnimationState s in mStates) s.Rewind(); }

        // No curves are evaluated here, so sampling has nothing to apply.
        public void Sample() { }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in mStates.ToArray())
                if (s.enabled && s.clip != null) s.Advance(dt);
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public sealed class AnimationCurve
    {
        Keyframe[] mKeys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get { return (Keyframe[])mKeys.Clone(); }
            set { mKeys = (Keyframe[])value.Clone(); Array.Sort(mKeys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public int length { get { return mKeys.Length; } }

        // Linear interpolation between keys, clamped outside them.
        public float Evaluate(float time)
        {
            // Unity's curves follow each key's tangents, but this Keyframe has none, so values
            // between keys can differ from Unity's; for example, keys (0,0) and (2,4) give 2 at
            // time 1 here.
            if (mKeys.Length == 0) return 0f;
            if (time <= mKeys[0].time) return mKeys[0].value;
            for (int i = 1; i < mKeys.Length; i++)
            {
                Keyframe a = mKeys[i - 1], b = mKeys[i];
                if (time <= b.time)
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return mKeys[mKeys.Length - 1].value;
        }
    }
}
