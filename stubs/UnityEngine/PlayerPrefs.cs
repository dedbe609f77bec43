// Stand-in for the Unity engine: PlayerPrefs, kept as JSON in persistentDataPath/PlayerPrefs.json (written on every change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values()
        {
            string path = FilePath;
            if (loadedFrom != path)
            {
                loadedFrom = path;
                values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) ?? new Dictionary<string, JsonElement>()
                    : new Dictionary<string, JsonElement>();
            }
            return values;
        }

        internal static void Reload() { loadedFrom = null; }
        public static void SetInt(string key, int value) { Values()[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static bool HasKey(string key) { return Values().ContainsKey(key); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values())); }
    }
}
