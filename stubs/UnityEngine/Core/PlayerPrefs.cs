// Stand-in for the Unity engine (UnityEngine): the saved key-value store. Save() writes it to PlayerPrefs.json under
// Application.persistentDataPath; it is read back at first use, so a later launch finds what was saved.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly object s_Lock = new object();
        private static Store s_Store;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Store Values
        {
            get
            {
                if (s_Store == null)
                {
                    Reload();
                }
                return s_Store;
            }
        }

        /// <summary>Drops unsaved changes and reads the saved file again.</summary>
        internal static void Reload()
        {
            lock (s_Lock)
            {
                string path = FilePath;
                s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock)
            {
                Values.Strings.Remove(key);
                Values.Ints[key] = value;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_Lock)
            {
                int value;
                return Values.Ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock)
            {
                Values.Ints.Remove(key);
                Values.Strings[key] = value;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (s_Lock)
            {
                string value;
                return Values.Strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                return Values.Ints.ContainsKey(key) || Values.Strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                Values.Ints.Remove(key);
                Values.Strings.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Values.Ints.Clear();
                Values.Strings.Clear();
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                // In this file only Save writes the store out, whereas Unity also writes
                // PlayerPrefs to disk by itself when the application quits.
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
        }
    }
}
