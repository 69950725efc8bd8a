// Stand-in for UnityEngine's PlayerPrefs (Unity engine, not rebuilt): kept in a file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        static Store store;

        // A reset forgets what is in memory; the next use reads the file again, as a new start would.
        static PlayerPrefs() { EngineLoop.Resetting += () => store = null; }

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;

        // Each write goes to the file at once, so a later start sees it even without Save.
        public static void SetInt(string key, int value) { Data.floats.Remove(key); Data.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Data.ints.Remove(key); Data.floats[key] = value; Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }
}
