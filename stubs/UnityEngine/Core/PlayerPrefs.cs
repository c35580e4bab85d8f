// Stand-in for UnityEngine's PlayerPrefs and JsonUtility (Unity is not available here).
// PlayerPrefs keeps int, float and string values by key and writes them on Save to prefs.json in
// Application.persistentDataPath; the values are read again from there whenever that folder changes.
// JsonUtility hands on to System.Text.Json with public fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine {
    public static class PlayerPrefs {
        class Store {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static readonly JsonSerializerOptions options = new JsonSerializerOptions {
            IncludeFields = true, WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };
        static readonly object gate = new object();
        static Store store;
        static string folder;

        static Store Current {
            get {
                var dir = Application.persistentDataPath;
                if (store == null || dir != folder) {
                    folder = dir;
                    var file = Path.Combine(dir, "prefs.json");
                    store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) : new Store();
                }
                return store;
            }
        }

        static void Set<T>(Func<Store, Dictionary<string, T>> pick, string key, T value) {
            lock (gate) {
                var s = Current;
                s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key);
                pick(s)[key] = value;
            }
        }
        static T Get<T>(Func<Store, Dictionary<string, T>> pick, string key, T defaultValue) {
            lock (gate) return pick(Current).TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(s => s.ints, key, value);
        public static void SetFloat(string key, float value) => Set(s => s.floats, key, value);
        public static void SetString(string key, string value) => Set(s => s.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(s => s.ints, key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(s => s.floats, key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(s => s.strings, key, defaultValue);

        public static bool HasKey(string key) {
            lock (gate) { var s = Current; return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); }
        }
        public static void DeleteKey(string key) {
            lock (gate) { var s = Current; s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); }
        }
        public static void DeleteAll() { lock (gate) { Current.ints.Clear(); store.floats.Clear(); store.strings.Clear(); } }

        /// <summary>
        /// Values reach prefs.json only when Save is called. Unity also saves PlayerPrefs on
        /// application quit, which this class does not do by itself.
        /// </summary>
        public static void Save() {
            lock (gate) {
                var s = Current;
                File.WriteAllText(Path.Combine(folder, "prefs.json"), JsonSerializer.Serialize(s, options));
            }
        }
    }

    public static class JsonUtility {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions {
            IncludeFields = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, options);
        /// <summary>
        /// System.Text.Json also writes public properties and skips private [SerializeField]
        /// fields, whereas Unity's JsonUtility writes only public and [SerializeField] fields and
        /// no properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static string ToJson(object obj, bool prettyPrint) =>
            JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
    }
}
