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

        /// <summary>
        /// The file is rewritten on every Set. Unity writes preferences to disk only on
        /// PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Write()
        {
            File.WriteAllText(s_File, JsonSerializer.Serialize(s_Store));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_Lock)
            {
                return Current().Ints.TryGetValue(key, out int v) ? v : defaultValue;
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
            Set(key, s => s.Ints[key] = value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, s => s.Strings[key] = value);
        }

        // A key holds one value: setting it under one type drops it under the other.
        static void Set(string key, System.Action<Store> put)
        {
            lock (s_Lock)
            {
                Store s = Current();
                s.Ints.Remove(key);
                s.Strings.Remove(key);
                put(s);
                Write();
            }
        }
    }
}
