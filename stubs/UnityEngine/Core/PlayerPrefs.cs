// Stand-in for Unity's PlayerPrefs (UnityEngine): string, int and float settings kept in memory for the process.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetString(string key, string value) { lock (values) { values[key] = value; } }
        public static void SetInt(string key, int value) { lock (values) { values[key] = value; } }
        public static void SetFloat(string key, float value) { lock (values) { values[key] = value; } }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (values)
            {
                object value;
                return values.TryGetValue(key, out value) && value is string s ? s : defaultValue;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (values)
            {
                object value;
                return values.TryGetValue(key, out value) && value is int i ? i : defaultValue;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (values)
            {
                object value;
                return values.TryGetValue(key, out value) && value is float f ? f : defaultValue;
            }
        }

        public static bool HasKey(string key) { lock (values) { return values.ContainsKey(key); } }
        public static void DeleteKey(string key) { lock (values) { values.Remove(key); } }
        public static void DeleteAll() { lock (values) { values.Clear(); } }

        public static void Save()
        {
        }
    }
}
