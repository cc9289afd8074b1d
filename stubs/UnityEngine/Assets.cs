// Stand-in for the Unity engine (UnityEngine): PlayerPrefs (a JSON file under the user's home),
// Resources (files in Resources/ next to the build output), TextAsset, JsonUtility, and the
// inspector's serialization rules that AddComponent, Instantiate and prefabs follow.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath
        {
            get
            {
                string home = Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                return Path.Combine(home, ".config", "unity3d", "PlayerPrefs.json");
            }
        }

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), Serialization.Options)
                        : new Store();
                }
                return store;
            }
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.floats[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value;
        }

        public static void DeleteAll()
        {
            store = new Store();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, Serialization.Options));
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text { get { return content; } }

        public override string ToString()
        {
            return content;
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Only GameObject and TextAsset are built. For any other T nothing is made, so null is
        /// cached under the key and returned, where Unity would load sprites, textures, audio and
        /// other asset types.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (!loaded.TryGetValue(typeof(T).Name + ":" + path, out asset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
                string file = Directory.Exists(dir)
                    ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault()
                    : null;
                if (file == null)
                {
                    return null;
                }
                string text = File.ReadAllText(file);
                if (typeof(T) == typeof(GameObject))
                {
                    asset = Serialization.LoadPrefab(Path.GetFileName(path), text);
                }
                else if (typeof(T) == typeof(TextAsset))
                {
                    asset = new TextAsset(text);
                }
                loaded[typeof(T).Name + ":" + path] = asset;
            }
            return asset as T;
        }

        /// <summary>
        /// Does nothing and returns void; Unity's version frees the assets nothing references and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // System.Text.Json with IncludeFields also fills public properties, skips private
            // [SerializeField] fields and reads top-level arrays. Unity's JsonUtility fills only
            // serialized fields and rejects JSON that is not an object.
            return JsonSerializer.Deserialize<T>(json, Serialization.Options);
        }
    }

    /// <summary>
    /// Unity's serializer, as far as the game sees it: the public fields the inspector shows of a
    /// new component are never null (empty strings, lists, arrays, events and [Serializable]
    /// classes), and Instantiate copies fields pointing references inside the
    /// copied hierarchy at the copies.
    /// </summary>
    internal static class Serialization
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        static bool Shown(FieldInfo f)
        {
            // Private fields marked [SerializeField] count as not shown here, so they are never
            // filled; Unity's serializer treats them as serialized.
            return f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
        }

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 4)
            {
                return;
            }
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!Shown(f) || f.GetValue(target) != null)
                {
                    continue;
                }
                object value = Default(f.FieldType, depth);
                if (value != null)
                {
                    f.SetValue(target, value);
                }
            }
        }

        static object Default(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (typeof(Object).IsAssignableFrom(type) || type.IsValueType || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type))
            {
                return null;
            }
            bool serializable = typeof(Events.UnityEventBase).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false);
            if (serializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = Activator.CreateInstance(type);
                FillDefaults(value, depth + 1);
                return value;
            }
            return null;
        }

        internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                // Every instance field is copied, private and [NonSerialized] ones included, and a
                // [Serializable] class or other plain object is shared by reference. Unity's
                // Instantiate copies only serialized fields, deep-copies serializable classes and
                // leaves the rest as the new component's constructor set them.
                f.SetValue(to, Map(f.GetValue(from), map));
            }
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Events.UnityEventBase evt = value as Events.UnityEventBase;
            if (evt != null)
            {
                Events.UnityEventBase copy = (Events.UnityEventBase)Activator.CreateInstance(evt.GetType());
                for (int i = 0; i < evt.persistentMethods.Count; i++)
                {
                    copy.AddPersistentListener((Object)Map(evt.persistentTargets[i].Key, map), evt.persistentMethods[i], (Object)Map(evt.persistentTargets[i].Value, map));
                }
                return copy;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Map(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Map(item, map));
                }
                return copy;
            }
            return value;
        }

        /// <summary>
        /// A prefab file maps a component's type name to its fields' values, as JSON.
        /// </summary>
        internal static GameObject LoadPrefab(string name, string json)
        {
            GameObject prefab = Host.Prefab(name);
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                foreach (JsonProperty component in doc.RootElement.EnumerateObject())
                {
                    Type type = AppDomain.CurrentDomain.GetAssemblies()
                        .Select(a => a.GetType(component.Name))
                        .FirstOrDefault(t => t != null);
                    Component c = prefab.AddComponent(type);
                    foreach (JsonProperty field in component.Value.EnumerateObject())
                    {
                        FieldInfo f = Fields(type).First(fi => fi.Name == field.Name);
                        f.SetValue(c, JsonSerializer.Deserialize(field.Value.GetRawText(), f.FieldType, Options));
                    }
                }
            }
            return prefab;
        }
    }
}
