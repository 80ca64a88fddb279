// Stand-in for the Unity engine (UnityEngine): Time, Screen, Input (one pointer), Debug, Application, PlayerPrefs,
// Resources and Gizmos. Not the engine; just enough for the game's scripts to run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A fixed step of 1/60 s a frame.</summary>
    public static class Time
    {
        public const float FixedStep = 1f / 60f;
        private static double s_Time;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return FixedStep; } }

        internal static void Advance()
        {
            s_Time += FixedStep;
        }

        internal static void Reset()
        {
            s_Time = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, whereas Unity reports the real size of the window or display.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    /// <summary>One pointer, fed by the host.</summary>
    public static class Input
    {
        private static Vector3 s_Position;
        private static bool s_Held;
        private static bool s_Down;

        public static Vector3 mousePosition { get { return s_Position; } }

        public static bool GetMouseButton(int button)
        {
            // Only the left button (0) is tracked, so every other button reports false, whereas
            // Unity reports the real state of each button.
            return button == 0 && s_Held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_Down;
        }

        internal static void Press(Vector2 position)
        {
            s_Position = position;
            s_Held = true;
            s_Down = true;
        }

        internal static void Move(Vector2 position)
        {
            s_Position = position;
        }

        internal static void Release()
        {
            s_Held = false;
        }

        internal static bool Held { get { return s_Held; } }

        internal static void EndFrame()
        {
            s_Down = false;
        }

        internal static void Reset()
        {
            s_Position = Vector3.zero;
            s_Held = s_Down = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print(Text(message)); }
        public static void LogWarning(object message) { Host.Print("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Host.Print("Error: " + Text(message)); }

        public static void LogException(Exception exception)
        {
            Host.Exceptions.Add(exception);
            Host.Print("Exception: " + exception);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = 60;
        public static bool isQuitting { get; internal set; }

        /// <summary>Sends OnApplicationQuit to the loaded behaviours; the host ends the program.</summary>
        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Engine.Quit();
        }
    }

    /// <summary>Keeps its strings and numbers in memory.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static void DeleteKey(string key) { s_Values.Remove(key); }
        public static void DeleteAll() { s_Values.Clear(); }
    }

    /// <summary>Returns the assets the host registered under their paths.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Func<Object>> s_Builders = new Dictionary<string, Func<Object>>();
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void Register(string path, Func<Object> build)
        {
            s_Builders[path] = build;
            s_Loaded.Remove(path);
        }

        internal static void Reset()
        {
            s_Builders.Clear();
            s_Loaded.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (!s_Loaded.TryGetValue(path, out asset) || asset == null)
            {
                Func<Object> build;
                if (!s_Builders.TryGetValue(path, out build)) return null;
                asset = build();
                s_Loaded[path] = asset;
            }
            if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return ((GameObject)asset).GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.m_Work = () => request.m_Asset = Load(path, type);
            Engine.QueueOperation(request);
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.QueueOperation(operation);
            return operation;
        }
    }

    /// <summary>Draws nothing: there is no editor.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
