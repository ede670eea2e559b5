// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): typed key/values kept in a text file under Application.persistentDataPath, for this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object sLock = new object();
        static Dictionary<string, object> sValues;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        // File format: one "type<TAB>key<TAB>value" line per key, with \\, \t, \n, \r escaped.
        static Dictionary<string, object> Values
        {
            get
            {
                if (sValues != null) return sValues;
                sValues = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return sValues;
                foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[1]), value = Unescape(p[2]);
                    if (p[0] == "i") sValues[key] = int.Parse(value, CultureInfo.InvariantCulture);
                    else if (p[0] == "f") sValues[key] = float.Parse(value, CultureInfo.InvariantCulture);
                    else sValues[key] = value;
                }
                return sValues;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (sLock) return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        static void Set(string key, object value)
        {
            // Each Set rewrites the whole file straight away, while Unity keeps changes in memory
            // until Save or until the application quits.
            lock (sLock) { Values[key] = value; Save(); }
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void Save()
        {
            lock (sLock)
            {
                var sb = new StringBuilder();
                foreach (var kv in Values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
                }
                File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
            }
        }

        // Engine.Reset: forget the loaded values; the file is read again at the next use.
        internal static void Reset() { lock (sLock) sValues = null; }
    }
}
