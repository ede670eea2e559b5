// Stand-in for the Unity engine's GameObject (UnityEngine), for this project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    /// <summary>
    /// Members of a destroyed object still work in this stub, and Refresh merely skips its
    /// components. Unity instead throws MissingReferenceException.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        readonly Transform mTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        // ---- activation ----
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; !ReferenceEquals(t, null); t = t.mParent)
                    if (!t.mGameObject.mActiveSelf) return false;
                return true;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            Engine.RefreshTree(this);
        }

        public void SetActiveRecursively(bool state)
        {
            SetSelfRecursively(mTransform, state);
            Engine.RefreshTree(this);
        }

        static void SetSelfRecursively(Transform t, bool state)
        {
            t.mGameObject.mActiveSelf = state;
            foreach (Transform c in t.mChildren) SetSelfRecursively(c, state);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = CreateComponent(type);
            Engine.Refresh(c);
            return c;
        }

        internal Component CreateComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            Engine.RegisterComponent(c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var result = new List<Component>();
            Collect(mTransform, typeof(T), includeInactive, result);
            return result.ConvertAll(c => (T)c).ToArray();
        }

        static void Collect(Transform t, Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !t.mGameObject.activeInHierarchy) return;
            foreach (Component c in t.mGameObject.mComponents) if (type.IsInstanceOfType(c)) result.Add(c);
            foreach (Transform child in t.mChildren) Collect(child, type, includeInactive, result);
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        // Calls methodName on every MonoBehaviour of this object; returns whether any had it.
        internal bool Deliver(string methodName, object value)
        {
            bool found = false;
            foreach (Component c in mComponents.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.mDestroyed) continue;
                MethodInfo m = Engine.FindMessageMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                Engine.Call(mb, m, ps.Length == 0 ? null : new[] { value });
            }
            return found;
        }
    }
}
