// Stand-in for UnityEngine.PlayerPrefs: a key-value store of ints and strings kept in a
// JSON file. The file's path is the stand-in's setting (StandIn.Player sets it); Save writes it,
// and so does quitting.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string s_Path = "playerprefs.json";
        private static Dictionary<string, object> s_Values = new Dictionary<string, object>();

        /// <summary>Points the store at a file and reads what it holds.</summary>
        internal static void Open(string path)
        {
            s_Path = path;
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty p in doc.RootElement.GetProperty("ints").EnumerateObject())
                {
                    s_Values[p.Name] = p.Value.GetInt32();
                }
                foreach (JsonProperty p in doc.RootElement.GetProperty("strings").EnumerateObject())
                {
                    s_Values[p.Name] = p.Value.GetString();
                }
            }
        }

        public static void Save()
        {
            Dictionary<string, int> ints = new Dictionary<string, int>();
            Dictionary<string, string> strings = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> kv in s_Values)
            {
                if (kv.Value is int)
                {
                    ints[kv.Key] = (int)kv.Value;
                }
                else
                {
                    strings[kv.Key] = (string)kv.Value;
                }
            }
            var all = new { ints = ints, strings = strings };
            File.WriteAllText(s_Path, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static bool HasKey(string key)
        {
            return s_Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            s_Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return s_Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static void SetString(string key, string value)
        {
            s_Values[key] = value ?? "";
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return s_Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }
    }
}
