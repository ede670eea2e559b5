// Stand-in for the Unity player loop (not Unity API): the host-facing engine that loads scenes, runs frames and keeps every live object.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> sObjects = new List<GameObject>();
        static readonly List<Component> sComponents = new List<Component>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, AsyncOperation>> sPendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly List<Object> sPendingDestroy = new List<Object>();
        static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> sLifecycle = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> sMessages = new Dictionary<(Type, string, Type), MethodInfo>();

        static int sBatchDepth;
        static List<Component> sPending = new List<Component>();
        static HashSet<Component> sPendingSet = new HashSet<Component>(ReferenceEqualityComparer.Instance);
        static bool sQuitSent;

        internal static int FrameCount;

        // ---------------- host API ----------------
        public static void RegisterScene(string name, Action build) { sScenes[name] = build; }

        public static void LoadScene(string name)
        {
            Action build;
            if (!sScenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // LoadScene runs only the registered builder and destroys no existing objects. Unity's
            // level load destroys the current scene's objects other than those marked to survive
            // loading.
            BeginBatch();
            try { build(); }
            finally { EndBatch(); }
        }

        public static bool QuitRequested { get; internal set; }

        public static void PressKey(KeyCode key) { sPressed.Add(key); }

        public static IEnumerable<GameObject> RootObjects
        {
            get { return sObjects.FindAll(g => !g.mDestroyed && ReferenceEquals(g.transform.mParent, null)); }
        }

        public static void Step(float deltaTime)
        {
            FrameCount++;
            Time.sDeltaTime = deltaTime;
            Time.sTime += Time.sDeltaTime;
            sKeysDown.Clear();
            sKeysDown.UnionWith(sPressed);
            sPressed.Clear();

            var loads = sPendingLoads.ToArray();
            sPendingLoads.Clear();
            foreach (var load in loads)
            {
                try { LoadScene(load.Key); }
                catch (Exception e) { Debug.LogException(e); }
                load.Value.mDone = true;
            }

            for (bool any = true; any;)
            {
                any = false;
                foreach (Component c in sComponents.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.mRunning && !mb.mStarted && !mb.mDestroyed)
                    {
                        mb.mStarted = true;
                        CallLifecycle(mb, "Start");
                        any = true;
                    }
                }
            }

            // FixedUpdate runs exactly once per Step whatever deltaTime is. Unity runs it zero or
            // more times per frame at its fixed timestep.
            RunAll("FixedUpdate");
            RunAll("Update");

            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (c.mDone) continue;
                if (c.mOwner.mDestroyed) { c.mDone = true; continue; }
                if (c.Ready) c.Step();
            }
            sCoroutines.RemoveAll(c => c.mDone);

            foreach (Component c in sComponents.ToArray())
                if (c is Animation a && a.mRunning && !a.mDestroyed) a.Advance(Time.sDeltaTime);

            RunAll("LateUpdate");

            while (sPendingDestroy.Count > 0)
            {
                Object o = sPendingDestroy[0];
                sPendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            sComponents.RemoveAll(c => c.mDestroyed);
            sObjects.RemoveAll(g => g.mDestroyed);
            sKeysDown.Clear();
        }

        // Sends OnApplicationQuit to the active behaviours, then destroys every object (OnDisable, OnDestroy).
        public static void Shutdown()
        {
            if (!sQuitSent)
            {
                sQuitSent = true;
                foreach (Component c in sComponents.ToArray())
                    if (c is MonoBehaviour mb && !mb.mDestroyed && mb.mAwoken && mb.gameObject.activeInHierarchy)
                        CallLifecycle(mb, "OnApplicationQuit");
            }
            foreach (GameObject go in RootObjects) DestroyNow(go);
        }

        public static void Reset()
        {
            foreach (GameObject go in sObjects)
            {
                go.mDestroyed = true;
                foreach (Component c in go.mComponents) c.mDestroyed = true;
            }
            sObjects.Clear(); sComponents.Clear(); sCoroutines.Clear(); sScenes.Clear();
            sPendingLoads.Clear(); sPendingDestroy.Clear(); sPressed.Clear(); sKeysDown.Clear();
            sBatchDepth = 0; sPending = new List<Component>(); sPendingSet = new HashSet<Component>(ReferenceEqualityComparer.Instance);
            sQuitSent = false; QuitRequested = false; FrameCount = 0;
            Time.Reset();
            Screen.Reset();
            PlayerPrefs.Reset();
        }

        // ---------------- internals ----------------
        internal static void Register(GameObject go) { sObjects.Add(go); }
        internal static void RegisterComponent(Component c) { sComponents.Add(c); }
        internal static void AddCoroutine(Coroutine c) { sCoroutines.Add(c); }
        internal static void QueueLoad(string name, AsyncOperation op) { sPendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op)); }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in sCoroutines) if (ReferenceEquals(c.mOwner, owner)) c.mDone = true;
        }

        // While a batch is open (scene build, Instantiate), Awake/OnEnable wait; the batch end runs them in creation order.
        internal static void BeginBatch() { sBatchDepth++; }
        internal static void EndBatch()
        {
            if (--sBatchDepth > 0) return;
            List<Component> pending = sPending;
            sPending = new List<Component>();
            sPendingSet = new HashSet<Component>(ReferenceEqualityComparer.Instance);
            foreach (Component c in pending) Refresh(c);
        }

        // Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity and enabled flag.
        internal static void Refresh(Component c)
        {
            if (c.mDestroyed || c.mGameObject.mDestroyed) return;
            if (sBatchDepth > 0) { if (sPendingSet.Add(c)) sPending.Add(c); return; }
            GameObject go = c.mGameObject;
            if (!c.mAwoken)
            {
                if (!go.activeInHierarchy) return;
                c.mAwoken = true;
                if (c is MonoBehaviour awake) CallLifecycle(awake, "Awake");
                if (c.mDestroyed) return;
            }
            bool want = go.activeInHierarchy && c.IsEnabledSelf;
            if (want == c.mRunning) return;
            c.mRunning = want;
            if (c is MonoBehaviour mb)
            {
                if (want) CallLifecycle(mb, "OnEnable");
                else
                {
                    CallLifecycle(mb, "OnDisable");
                    if (!go.activeInHierarchy) StopCoroutines(mb);
                }
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.mChildren.ToArray()) RefreshTree(child.mGameObject);
        }

        static void RunAll(string method)
        {
            foreach (Component c in sComponents.ToArray())
                if (c is MonoBehaviour mb && mb.mRunning && mb.mStarted && !mb.mDestroyed)
                    CallLifecycle(mb, method);
        }

        internal static void DestroyLater(Object o)
        {
            if (Object.IsAlive(o) && !sPendingDestroy.Exists(p => ReferenceEquals(p, o))) sPendingDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o)) return;
            if (o is GameObject go)
            {
                go.transform.AttachTo(null);
                var all = new List<Component>();
                CollectTree(go, all);
                foreach (Component c in all) Disable(c);
                foreach (Component c in all)
                    if (c is MonoBehaviour mb && mb.mAwoken) CallLifecycle(mb, "OnDestroy");
                foreach (Component c in all) { c.mDestroyed = true; c.mGameObject.mDestroyed = true; }
            }
            else if (o is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component comp)
            {
                Disable(comp);
                if (comp is MonoBehaviour mb && mb.mAwoken) CallLifecycle(mb, "OnDestroy");
                comp.mDestroyed = true;
                comp.mGameObject.mComponents.RemoveAll(c => ReferenceEquals(c, comp));
            }
            else o.mDestroyed = true;
        }

        static void CollectTree(GameObject go, List<Component> all)
        {
            all.AddRange(go.mComponents);
            foreach (Transform child in go.transform.mChildren) CollectTree(child.mGameObject, all);
        }

        static void Disable(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.mRunning) { mb.mRunning = false; CallLifecycle(mb, "OnDisable"); }
                StopCoroutines(mb);
            }
            c.mRunning = false;
        }

        // ---------------- reflection ----------------
        static MethodInfo FindLifecycle(Type type, string name)
        {
            MethodInfo m;
            if (sLifecycle.TryGetValue((type, name), out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            sLifecycle[(type, name)] = m;
            return m;
        }

        internal static void CallLifecycle(MonoBehaviour mb, string name)
        {
            // Unity lets Start return IEnumerator and runs it as a coroutine. Here the method is
            // invoked and its returned enumerator is discarded, so the body of such a Start never
            // runs.
            MethodInfo m = FindLifecycle(mb.GetType(), name);
            if (m != null) Call(mb, m, null);
        }

        // A one-parameter method taking the value, else a method without parameters, else any one-parameter method.
        internal static MethodInfo FindMessageMethod(Type type, string name, object value)
        {
            Type vt = value?.GetType();
            MethodInfo found;
            if (sMessages.TryGetValue((type, name, vt), out found)) return found;
            MethodInfo none = null, loose = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) { if (none == null) none = m; }
                    else if (ps.Length == 1)
                    {
                        if (value != null && ps[0].ParameterType.IsInstanceOfType(value)) { found = m; break; }
                        if (loose == null && (value == null || !ps[0].ParameterType.IsValueType)) loose = m;
                    }
                }
            }
            found = found ?? none ?? loose;
            sMessages[(type, name, vt)] = found;
            return found;
        }

        // Runs a script method; an exception is logged and the caller goes on, as in Unity.
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }
}
