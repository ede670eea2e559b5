// Part of the Unity-player stand-in (stubs/Player): what the scene editor would have done, in code.
// Helpers the scene builders use to create objects and wire their fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
    static class SceneKit
    {
        /// <summary>A new object under parent (a root object when parent is null).</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>A new child object carrying T, its null fields filled.</summary>
        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            return (T)Add(parent, name, typeof(T));
        }

        public static Component Add(GameObject parent, string name, Type type)
        {
            GameObject go = Child(parent, name);
            Component c = go.AddComponent(type);
            Fill(c);
            return c;
        }

        /// <summary>
        /// Fills every null public field of c whose type is a GameObject or a concrete component with
        /// a new child object named after the field (recursively for the new components), the way a
        /// scene holds them. Arrays, lists and fields already set are left to the caller.
        /// A field typed as a component that is being filled further up points back at it (a panel's
        /// owner page); pages themselves are never created as fillers. In engine and NGUI components
        /// only component fields are filled (their GameObject/Transform fields, such as a checkbox's
        /// eventReceiver or radioButtonRoot, keep their defaults). Fields named ...Template or
        /// ...Prefab are left to the caller: templates and prefabs live outside the hierarchy.
        /// </summary>
        public static T Fill<T>(T c) where T : Component
        {
            Fill(c, new List<Component>());
            return c;
        }

        static void Fill(Component c, List<Component> chain)
        {
            if (chain.Count > 6)
                return;
            chain.Add(c);
            bool game = c.GetType().Assembly == typeof(MenuPage).Assembly;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(c);
                if (f.IsInitOnly || (v is UnityEngine.Object u ? u != null : v != null)
                    || f.Name.EndsWith("Template") || f.Name.EndsWith("Prefab"))
                    continue;
                Type t = f.FieldType;
                Component owner = chain.FindLast(x => t.IsInstanceOfType(x));
                if (owner != null && typeof(Component).IsAssignableFrom(t))
                {
                    f.SetValue(c, owner);
                }
                else if (game && t == typeof(GameObject))
                {
                    f.SetValue(c, Child(c.gameObject, f.Name));
                }
                else if (game && t == typeof(Transform))
                {
                    f.SetValue(c, Child(c.gameObject, f.Name).transform);
                }
                else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component)
                    && t != typeof(Transform) && !typeof(MenuPage).IsAssignableFrom(t))
                {
                    Component child = Child(c.gameObject, f.Name).AddComponent(t);
                    f.SetValue(c, child);
                    Fill(child, chain);
                }
            }
            chain.RemoveAt(chain.Count - 1);
        }

        /// <summary>Adds a clip of that length to the object's Animation, with events (time, functionName).</summary>
        public static AnimationClip Clip(GameObject go, string name, float length, params object[] events)
        {
            Animation anim = go.GetComponent<Animation>();
            if (anim == null)
                anim = go.AddComponent<Animation>();
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.length = length;
            for (int i = 0; i + 1 < events.Length; i += 2)
            {
                AnimationEvent e = new AnimationEvent();
                e.time = Convert.ToSingle(events[i]);
                e.functionName = (string)events[i + 1];
                clip.AddEvent(e);
            }
            anim.AddClip(clip, name);
            if (anim.clip == null)
                anim.clip = clip;
            return clip;
        }
    }
}
