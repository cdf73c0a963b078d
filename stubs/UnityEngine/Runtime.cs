// Stand-in for Unity's UnityEngine: Time, Input, KeyCode, Debug, Application, Resources and the
// inspector attributes. Input reads a state the host sets; Debug writes to the console; Resources
// loads what ships in the program's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Every frame lasts the same 0.02 s.</summary>
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        /// <summary>True while the key is held; the name is the key's, such as "escape".</summary>
        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode key) && held.Contains(key);

        /// <summary>True during the frame in which the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        /// <summary>Host lever: the value an axis reads until it is set again.</summary>
        public static void SetAxisRaw(string axisName, float value) => axes[axisName] = value;

        /// <summary>Host lever: holds or releases a key; a key that goes down reads as pressed for the next frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down)
            {
                held.Remove(key);
            }
        }

        internal static void EndFrame() => pressed.Clear();

        internal static void Clear()
        {
            axes.Clear();
            held.Clear();
            pressed.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        /// <summary>Nothing is drawn: the line is written out.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) =>
            Console.WriteLine("Line " + start + " -> " + end);
    }

    public static class Application
    {
        /// <summary>The host stops playing once it sees Host.QuitRequested.</summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// The asset at path (no extension) under the program's Resources folder, the same object at
        /// every load; null when there is none. A .mat file gives a Material.
        /// </summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(folder)
                ? Array.Find(Directory.GetFiles(folder), f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file != null && Path.GetExtension(file) == ".mat")
            {
                asset = new Material(Shader.Find("Standard")) { name = Path.GetFileName(path) };
                loaded[path] = asset;
            }
            return asset;
        }

        /// <summary>Forgets the loaded assets, as a new scene load unloads them: the next Load reads the folder again.</summary>
        internal static void UnloadAll() => loaded.Clear();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspectorAttribute : Attribute
    {
    }
}
