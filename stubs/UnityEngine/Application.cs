// Stand-in for the Unity engine (a host program that is not here): the application, platform,
// console log, time, resources and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        internal static RuntimePlatform s_Platform = MachinePlatform();

        /// <summary>This machine's platform unless the host set EngineHost.Platform.</summary>
        public static RuntimePlatform platform => s_Platform;

        /// <summary>EngineHost.PersistentDataPath, created when read.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineHost.PersistentDataPath);
                return EngineHost.PersistentDataPath;
            }
        }

        internal static RuntimePlatform MachinePlatform()
        {
            return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
                : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
                : RuntimePlatform.LinuxPlayer;
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        Android,
        LinuxPlayer
    }

    /// <summary>The console log: messages to standard output, errors to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[Log] " + message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.Error.WriteLine("[Error] " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("[Exception] " + exception);
    }

    /// <summary>Game time, advanced by EngineHost.Frame in steps of EngineHost.DeltaTime.</summary>
    public static class Time
    {
        public static float deltaTime => EngineHost.DeltaTime;

        /// <summary>Game seconds since EngineHost.Start.</summary>
        public static float time => (float)EngineHost.s_Time;
    }

    /// <summary>Game data: Resources/&lt;path&gt;.json beside the program; art is a placeholder Sprite.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>A registered prefab (or null), a Sprite named after the path's last part, else a TextAsset; the same object for the same path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string name = Path.GetFileName(path);
            if (typeof(T) == typeof(GameObject))
            {
                return EngineHost.Prefabs.GetValueOrDefault(path) as T;
            }
            string key = typeof(T).Name + "/" + path;
            if (!s_Loaded.TryGetValue(key, out Object loaded))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                s_Loaded[key] = loaded = typeof(T) == typeof(Sprite) ? new Sprite { name = name } : new TextAsset(File.ReadAllText(file)) { name = name };
            }
            return loaded as T;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    /// <summary>Unity's JSON serializer, reading only.</summary>
    public static class JsonUtility
    {
        /// <summary>Sets the serialized fields (public or [SerializeField], not [NonSerialized]) from the JSON's same-named members, in base classes too; the others keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                Overwrite(document.RootElement, objectToOverwrite);
            }
        }

        private static object Overwrite(JsonElement json, object target)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && json.TryGetProperty(f.Name, out JsonElement value))
                    {
                        f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
                    }
                }
            }
            return target;
        }

        private static object Read(JsonElement json, Type type, object old)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return json.Deserialize(type);
            }
            if (type.IsArray || type.IsGenericType)
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                Array array = Array.CreateInstance(item, json.GetArrayLength());
                int i = 0;
                foreach (JsonElement e in json.EnumerateArray())
                {
                    array.SetValue(Read(e, item, null), i++);
                }
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            return Overwrite(json, old ?? type.GetConstructor(Type.EmptyTypes).Invoke(null));
        }
    }
}
