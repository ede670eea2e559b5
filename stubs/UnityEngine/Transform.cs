// Stand-in for the Unity engine's Transform (UnityEngine): the object tree and local/world placement, for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Children live in mChildren and the parent link in mParent; AttachTo keeps the two in step,
    /// and the world-space getters and setters recurse up the mParent chain.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return mParent; }
            set
            {
                // As in Unity, the world placement is kept.
                Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
                AttachTo(value);
                SetWorld(pos, rot);
                Vector3 ps = ReferenceEquals(mParent, null) ? Vector3.one : mParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        internal void AttachTo(Transform newParent)
        {
            if (ReferenceEquals(newParent, mParent)) return;
            for (Transform t = newParent; !ReferenceEquals(t, null); t = t.mParent)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a transform under itself"); return; }
            bool wasActive = gameObject.activeInHierarchy;
            if (!ReferenceEquals(mParent, null)) mParent.mChildren.RemoveAll(c => ReferenceEquals(c, this));
            mParent = newParent;
            if (!ReferenceEquals(newParent, null)) newParent.mChildren.Add(this);
            if (wasActive != gameObject.activeInHierarchy) Engine.RefreshTree(gameObject);
        }

        internal void SetWorld(Vector3 pos, Quaternion rot)
        {
            position = pos;
            rotation = rot;
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }
        /// <summary>
        /// The enumerator runs over a copy of the child list, so reparenting inside a foreach does
        /// not disturb it. Unity's Transform enumerator instead reads each child by index from the
        /// live list.
        /// </summary>
        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

        // Find by name or by path "a/b/c" below this transform.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.mChildren.Find(c => c.name == part);
                if (ReferenceEquals(t, null)) return null;
            }
            return t;
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(mParent, null) ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(mParent, null) ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = ReferenceEquals(mParent, null) ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(mParent, null) ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = ReferenceEquals(mParent, null) ? value : mParent.InverseTransformPoint(value); }
        }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        /// <summary>
        /// Internal in this stub, whereas Unity makes TransformPoint and InverseTransformPoint
        /// public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        // Deprecated Unity API: angle in radians, axis in local space.
        public void RotateAroundLocal(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }

    }
}
