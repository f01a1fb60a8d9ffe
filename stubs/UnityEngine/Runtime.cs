// Stand-in for the Unity engine's application, time, screen, input and resources (UnityEngine is a
// host program that can't run here). host/ sets what the engine would set each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CubeGame.Host")]
[assembly: InternalsVisibleTo("CubeGame.Tests")]

namespace UnityEngine
{
    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        /// <summary>The level asked for by LoadLevel, a name or a build index; host/ loads it at the end of the frame.</summary>
        internal static object levelToLoad;
        internal static bool quitRequested;

        public static string persistentDataPath { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }

        public static void LoadLevel(string name) { levelToLoad = name; }
        public static void LoadLevel(int index) { levelToLoad = index; }
        public static void Quit() { quitRequested = true; }
        /// <summary>
        /// Only writes the address to the console in this stub, whereas Unity opens it in the
        /// system's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed at 1280, 800 and 160 in this stub, whereas Unity reports
        /// the actual screen or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 800; } }
        public static float dpi { get { return 160; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
    }

    /// <summary>Loads from the Resources folder copied beside the program: a .prefab text file gives a
    /// GameObject asset (lines "tag: NAME"), a .png a Texture2D; anything else gives null.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            lock (loaded)
            {
                Object asset;
                if (!loaded.TryGetValue(path, out asset))
                    loaded[path] = asset = read(path);
                return asset;
            }
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        static Object read(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(file), name = Path.GetFileName(file);
            if (!Directory.Exists(dir)) return null;
            string found = Directory.GetFiles(dir, name + ".*").FirstOrDefault();
            if (found == null) return null;
            if (found.EndsWith(".png"))
            {
                Texture2D texture = new Texture2D(2, 2) { name = name };
                return texture.LoadImage(File.ReadAllBytes(found)) ? texture : null;
            }
            if (!found.EndsWith(".prefab")) return null;
            GameObject go = new GameObject(name, false);
            foreach (string line in File.ReadAllLines(found))
                if (line.StartsWith("tag:")) go.tag = line.Substring(4).Trim();
            return go;
        }
    }

    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    /// <summary>What host/ sets for the current frame.</summary>
    public static class Input
    {
        internal static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        internal static Touch[] touchList = new Touch[0];
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { return touchList.Length; } }

        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>
        /// An axis host/ has not set gives 0 in this stub, whereas Unity throws an
        /// ArgumentException for an axis that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }
}
