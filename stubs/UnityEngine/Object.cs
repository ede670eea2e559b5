// Stand-in for the Unity engine's Object (UnityEngine): names, destroyed-equals-null, Instantiate, Destroy, for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int sNextId = 1;
        [NonSerialized] readonly int mId = sNextId++;
        [NonSerialized] internal bool mDestroyed;
        string mName = "";

        public virtual string name { get { return mName; } set { mName = value; } }
        public int GetInstanceID() { return mId; }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !IsAlive(this)); }
        public override int GetHashCode() { return mId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyObject(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// The body is empty and nothing is recorded, unlike Unity, which marks the object to
        /// survive the loading of a new scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    // Deep clone of a GameObject tree (Object.Instantiate); references into the tree are re-pointed to the clones.
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                GameObject go = (GameObject)Clone(comp.gameObject);
                return go.GetComponent(comp.GetType());
            }
            if (!(original is GameObject src))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Engine.BeginBatch();
            try
            {
                root = CloneTree(src, null, map, pairs);
                root.name = src.name + "(Clone)";
                root.transform.SetWorld(src.transform.position, src.transform.rotation);
                foreach (var p in pairs)
                {
                    CopyFields(p.Key, p.Value, map);
                    p.Value.OnCloned(p.Key);
                }
                foreach (var p in pairs) Engine.Refresh(p.Value);
            }
            finally { Engine.EndBatch(); }
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.mActiveSelf = src.mActiveSelf;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            if (!ReferenceEquals(parent, null)) t.AttachTo(parent);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            foreach (Component c in src.mComponents)
            {
                if (c is Transform) continue;
                Component cc = go.CreateComponent(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in st.mChildren.ToArray())
                CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Copies every instance field of each class level, private ones included,
                    // unless it is [NonSerialized] or readonly. Unity's Instantiate copies only
                    // serialized fields, that is public ones or ones marked SerializeField. So a
                    // private field carries its value into the clone here, where in Unity the
                    // clone keeps its initial value.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    object value = f.GetValue(from);
                    if (value == null || f.FieldType.IsValueType || value is string) { f.SetValue(to, value); continue; }
                    if (value is Delegate) continue;
                    if (value is Object o) { f.SetValue(to, Repoint(o, map)); continue; }
                    if (value is Array arr)
                    {
                        Array copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e) copy.SetValue(Repoint(e, map), i);
                        f.SetValue(to, copy);
                        continue;
                    }
                    Type vt = value.GetType();
                    if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList list = (IList)Activator.CreateInstance(vt);
                        foreach (object e in (IList)value) list.Add(e is Object eo ? Repoint(eo, map) : e);
                        f.SetValue(to, list);
                        continue;
                    }
                    // Other objects: the clone keeps the instance its own initializer made; otherwise shares the reference.
                    if (f.GetValue(to) == null) f.SetValue(to, value);
                }
            }
        }

        static Object Repoint(Object o, Dictionary<Object, Object> map)
        {
            return map.TryGetValue(o, out Object clone) ? clone : o;
        }
    }
}
