// Stand-in for the Unity engine: PlayerPrefs, kept in <Application.persistentDataPath>/playerprefs.json
// (written on every change, read on first use and again whenever persistentDataPath changes).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object s_Lock = new object();
        static Store s_Store;
        static string s_File;

        static Store Current()
        {
            string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            if (s_Store == null || s_File != file)
            {
                s_File = file;
                s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
            }
            return s_Store;
        }

        static void Write()
        {
            File.WriteAllText(s_File, JsonSerializer.Serialize(s_Store));
        }

        static void Remove(Store s, string key)
        {
            s.Ints.Remove(key);
            s.Floats.Remove(key);
            s.Strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_Lock)
            {
                return Current().Ints.TryGetValue(key, out int v) ? v : defaultValue;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (s_Lock)
            {
                return Current().Floats.TryGetValue(key, out float v) ? v : defaultValue;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (s_Lock)
            {
                return Current().Strings.TryGetValue(key, out string v) ? v : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock)
            {
                Store s = Current();
                Remove(s, key);
                s.Ints[key] = value;
                Write();
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (s_Lock)
            {
                Store s = Current();
                Remove(s, key);
                s.Floats[key] = value;
                Write();
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock)
            {
                Store s = Current();
                Remove(s, key);
                s.Strings[key] = value;
                Write();
            }
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                Store s = Current();
                return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                Remove(Current(), key);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Current();
                s_Store = new Store();
                Write();
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                Current();
                Write();
            }
        }
    }
}
