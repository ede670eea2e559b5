// Stand-in for the Unity engine's Android bridge (UnityEngine: AndroidJavaObject, AndroidJavaClass): each call is logged and returns a default value, for this project's callers.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string mName;

        internal AndroidJavaObject(string name) { mName = name; }

        protected void Log(string method, object[] args)
        {
            Debug.Log(GetType().Name + "." + method + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => Convert.ToString(a))) + ")");
        }

        public void Call(string methodName, params object[] args) { Log("Call", Prepend(methodName, args)); }
        public T GetStatic<T>(string fieldName) { Log("GetStatic", new object[] { fieldName }); return Default<T>(fieldName); }

        static object[] Prepend(string first, object[] rest)
        {
            object[] all = new object[(rest?.Length ?? 0) + 1];
            all[0] = first;
            rest?.CopyTo(all, 1);
            return all;
        }

        // A Java object result is a stand-in object (so calls on it are logged too); others are default values.
        static T Default<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { Log("new", new object[] { className }); }
    }
}
