// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine), for this project's callers.
using System;
using System.Collections;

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
        public Animation animation { get { return mGameObject.animation; } }
        public Collider collider { get { return mGameObject.GetComponent<Collider>(); } }
        public Camera camera { get { return mGameObject.GetComponent<Camera>(); } }

        internal virtual bool IsEnabledSelf { get { return true; } }
        internal virtual void OnCloned(Component original) { }

        public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return mGameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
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
        readonly IEnumerator mRoutine;
        internal bool mDone;
        int mResumeFrame;     // resume at this frame or later
        float mResumeTime;    // ... once Time.time reaches this
        WWW mWaitWww;         // ... once this request is done

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mRoutine = routine; }

        internal bool Ready
        {
            get { return Engine.FrameCount >= mResumeFrame && Time.time >= mResumeTime && (mWaitWww == null || mWaitWww.isDone); }
        }

        // Runs the routine to its next yield and records what it waits for; an exception is logged and ends it.
        internal void Step()
        {
            mWaitWww = null; mResumeTime = 0;
            bool more;
            try { more = mRoutine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { mDone = true; return; }
            object y = mRoutine.Current;
            mResumeFrame = Engine.FrameCount + 1;
            // Only WaitForSeconds and WWW delay a routine beyond the next frame. A yielded
            // Coroutine lets its caller resume one frame later, unlike Unity, which waits until
            // the yielded coroutine finishes.
            if (y is WaitForSeconds w) mResumeTime = Time.time + w.mSeconds;
            else if (y is WWW www) mWaitWww = www;
        }
    }

    public class MonoBehaviour : Behaviour
    {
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

    }
}
