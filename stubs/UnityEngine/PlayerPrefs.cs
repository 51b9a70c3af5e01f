// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, string and int preferences kept in the
// file PlayerPrefs.json under Application.persistentDataPath (written on Save and on every set).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string Location
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, JsonElement> Load()
        {
            return File.Exists(Location) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Location)) : new Dictionary<string, JsonElement>();
        }

        private static void Set(string key, object value)
        {
            var prefs = Load();
            prefs[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(Location, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key)
        {
            return Load().ContainsKey(key);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Load().TryGetValue(key, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Load().TryGetValue(key, out var value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        /// <summary>
        /// Does nothing here because each set already writes the file; in Unity, Save writes
        /// pending changes to disk, which otherwise happens when the application quits.
        /// </summary>
        public static void Save()
        {
        }
    }
}
