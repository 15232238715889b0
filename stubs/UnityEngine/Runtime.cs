// Stand-in for the Unity engine's runtime services: time, input, application, screen, quality,
// player prefs, logging and resource loading. The host's part sets time, input and platform.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; } = 0.02f;
        /// <summary>Simulated as well, so that runs repeat.</summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Virtual buttons and axes by name. The host's part presses and releases them; a button is
    /// Down or Up for the one frame in which it changed.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<string> sHeld = new HashSet<string>();
        private static readonly HashSet<string> sDown = new HashSet<string>();
        private static readonly HashSet<string> sUp = new HashSet<string>();
        private static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
        private static string[] sJoystickNames = new string[0];

        public static bool anyKeyDown => sDown.Count > 0;
        public static bool GetButton(string name) => sHeld.Contains(name);
        public static bool GetButtonDown(string name) => sDown.Contains(name);
        public static bool GetButtonUp(string name) => sUp.Contains(name);
        public static float GetAxis(string name) => sAxes.GetValueOrDefault(name);
        public static string[] GetJoystickNames() => sJoystickNames;

        public static void Press(string name)
        {
            if (sHeld.Add(name))
                sDown.Add(name);
        }

        public static void Release(string name)
        {
            if (sHeld.Remove(name))
                sUp.Add(name);
        }

        public static void SetAxis(string name, float value) => sAxes[name] = value;
        public static void ConnectJoysticks(params string[] names) => sJoystickNames = names;

        internal static void EndFrame()
        {
            sDown.Clear();
            sUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            sHeld.Clear();
            sAxes.Clear();
            sJoystickNames = new string[0];
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        PS4,
        XboxOne
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>Set by Quit; the host's part ends its run on it.</summary>
        public static bool isQuitting;

        public static void Quit() => isQuitting = true;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; private set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        private static int sLevel;

        public static int GetQualityLevel() => sLevel;
        public static void SetQualityLevel(int index) => sLevel = index;
    }

    /// <summary>Kept in memory; a missing key reads as 0 or "".</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

        public static void SetString(string key, string value) => sValues[key] = value;
        public static string GetString(string key) => sValues.GetValueOrDefault(key) as string ?? "";
        public static void SetInt(string key, int value) => sValues[key] = value;
        public static int GetInt(string key) => sValues.GetValueOrDefault(key) is int value ? value : 0;
        public static void DeleteAll() => sValues.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public enum KeyCode
    {
        None
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: a Sprite from a .png (its size read from
    /// the PNG header), a Material from a .mat file. The request is done on the next frame.
    /// </summary>
    public static class Resources
    {
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
            {
                var header = File.ReadAllBytes(file + ".png").AsSpan();
                int width = BinaryPrimitives.ReadInt32BigEndian(header.Slice(16));
                int height = BinaryPrimitives.ReadInt32BigEndian(header.Slice(20));
                asset = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            }
            else if (typeof(T) == typeof(Material) && File.Exists(file + ".mat"))
            {
                asset = new Material();
            }
            if (asset)
                asset.name = Path.GetFileName(path);
            return new ResourceRequest { asset = asset, mFrame = Time.frameCount };
        }
    }

    public class ResourceRequest
    {
        internal int mFrame;

        public Object asset { get; internal set; }
        public bool isDone => Time.frameCount > mFrame;
    }
}
