// Stand-in for the Unity engine's runtime services (UnityEngine: Time, Debug, Input, KeyCode, Screen, SleepTimeout, SystemInfo, Application, AsyncOperation, Resources), for this project's callers.
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static float sDeltaTime, sTime;
        static Stopwatch sClock = Stopwatch.StartNew();

        public static float deltaTime { get { return sDeltaTime; } }
        public static float time { get { return sTime; } }
        public static float realtimeSinceStartup { get { return (float)sClock.Elapsed.TotalSeconds; } }

        internal static void Reset() { sDeltaTime = 0; sTime = 0; sClock = Stopwatch.StartNew(); }
    }

    public static class Debug
    {
        static readonly object sLock = new object();

        static void Write(string prefix, object message)
        {
            // Line breaks become a literal \n so that each message stays on one console line,
            // whereas Unity's log keeps multi-line messages as they are.
            string text = (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", "\\n");
            lock (sLock) Console.WriteLine(prefix + text);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.sKeysDown.Contains(key); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Ignores the fullscreen argument and changes only the stored width and height,
            // whereas Unity also switches the display mode.
            Screen.width = width; Screen.height = height;
        }

        internal static void Reset() { width = 960; height = 640; sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public static class SystemInfo
    {
        static string sId;

        // Stable for this machine and user.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (sId == null)
                {
                    byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes("device/" + Environment.MachineName + "/" + Environment.UserName));
                    sId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return sId;
            }
        }
    }

    public class AsyncOperation
    {
        internal volatile bool mDone;
        public bool isDone { get { return mDone; } }
        /// <summary>
        /// Jumps straight from 0 to 1 when the load is done, while Unity also reports values in
        /// between as a load goes on.
        /// </summary>
        public float progress { get { return mDone ? 1f : 0f; } }
    }

    public static class Application
    {
        // GAME_DATA_DIR overrides the default folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "forest-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // The scene registered under this name is built at the start of the next frame.
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.QueueLoad(levelName, op);
            return op;
        }

        public static void Quit() { Engine.QuitRequested = true; }

        /// <summary>
        /// Only logs the link, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL(" + url + ")"); }
    }

    public static class Resources
    {
        // No assets ship with this build: callers fall back to their defaults.
        public static Object Load(string path) { return null; }
    }
}
