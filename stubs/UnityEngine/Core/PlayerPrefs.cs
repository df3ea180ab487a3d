// Stand-in for UnityEngine.PlayerPrefs (Unity engine): only the members this project calls.
// The values live in <Application.persistentDataPath>/playerprefs.json (Newtonsoft.Json), read
// when first used and again whenever persistentDataPath changes; Save() writes the file.
// Each call holds a lock: the game also calls it from the thread the Firebase fetch ends on.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;
        private static string s_File;
        private static readonly object s_Lock = new object();

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                // When persistentDataPath has changed, the values are read again from the new file
                // and any value set since the last Save is dropped; Unity has no such reload.
                if (s_Values == null || file != s_File)
                {
                    s_File = file;
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(file))
                    {
                        foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(file)))
                        {
                            if (p.Value.Type == JTokenType.Integer)
                                s_Values[p.Key] = p.Value.Value<int>();
                            else if (p.Value.Type == JTokenType.Float)
                                s_Values[p.Key] = p.Value.Value<float>();
                            else
                                s_Values[p.Key] = p.Value.Value<string>();
                        }
                    }
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) { lock (s_Lock) Values[key] = value; }
        public static void SetFloat(string key, float value) { lock (s_Lock) Values[key] = value; }
        public static void SetString(string key, string value) { lock (s_Lock) Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            lock (s_Lock)
                return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            lock (s_Lock)
                return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            lock (s_Lock)
                return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
                Values.Remove(key);
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                Dictionary<string, object> values = Values;
                File.WriteAllText(s_File, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }

        /// <summary>
        /// Drops the values in memory without writing them, so anything set since the last Save is
        /// lost.
        /// </summary>
        internal static void Reset()
        {
            lock (s_Lock)
            {
                s_Values = null;
                s_File = null;
            }
        }
    }
}
