// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine), for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject mGameObject;
        [NonSerialized] internal bool mAwoken;   // Awake has run (or the object first became active)
        [NonSerialized] internal bool mRunning;  // OnEnable has run and OnDisable has not since
        [NonSerialized] internal bool mStarted;  // Start has run

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
        public Animation animation { get { return mGameObject.animation; } }
        public AudioSource audio { get { return mGameObject.audio; } }
        public Renderer renderer { get { return mGameObject.renderer; } }
        public Collider collider { get { return mGameObject.collider; } }
        public Camera camera { get { return mGameObject.camera; } }
        public ParticleSystem particleSystem { get { return mGameObject.particleSystem; } }

        internal virtual bool IsEnabledSelf { get { return true; } }
        internal virtual void OnCloned(Component original) { }

        public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
        public T[] GetComponents<T>() where T : Component { return mGameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return mGameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() where T : Component { return mGameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return mGameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() where T : Component { return mGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return mGameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return mGameObject.GetComponentsInChildren(type, includeInactive); }

        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { mGameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { mGameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, parameter, options); }
        public void SendMessageUpwards(string methodName) { mGameObject.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { mGameObject.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { mGameObject.SendMessageUpwards(methodName, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;
        public bool enabled
        {
            get { return mEnabled; }
            set { if (mEnabled == value) return; mEnabled = value; Engine.Refresh(this); }
        }
        internal override bool IsEnabledSelf { get { return mEnabled; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal readonly IEnumerator mRoutine;
        internal bool mDone;
        internal int mResumeFrame;     // resume at this frame or later
        internal float mResumeTime;    // ... and once Time.time reaches this
        internal WWW mWaitWww;
        internal AsyncOperation mWaitOp;
        internal Coroutine mWaitCoroutine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mRoutine = routine; mStack.Push(routine); }

        internal bool Ready
        {
            get
            {
                if (Engine.FrameCount < mResumeFrame || Time.time < mResumeTime) return false;
                if (mWaitWww != null && !mWaitWww.isDone) return false;
                if (mWaitOp != null && !mWaitOp.isDone) return false;
                if (mWaitCoroutine != null && !mWaitCoroutine.mDone) return false;
                return true;
            }
        }

        // Runs the routine to its next yield and records what it waits for.
        internal void Step()
        {
            mWaitWww = null; mWaitOp = null; mWaitCoroutine = null; mResumeTime = 0;
            while (mStack.Count > 0)
            {
                IEnumerator top = mStack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (!more) { mStack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { mStack.Push(nested); continue; }
                mResumeFrame = Engine.FrameCount + 1;
                if (y is WaitForSeconds w) mResumeTime = Time.time + w.mSeconds;
                else if (y is WWW www) mWaitWww = www;
                else if (y is AsyncOperation op) mWaitOp = op;
                else if (y is Coroutine c) mWaitCoroutine = c;
                return;
            }
            Finish();
        }

        internal void Finish() { mDone = true; mStack.Clear(); }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Engine.AddCoroutine(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Finish(); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
    }
}
