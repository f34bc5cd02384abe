// Stand-in for UnityEngine (not the real engine): Time, Application, Debug and Input, driven by the Host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _unscaledTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float time => (float)_time;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Adds dt as given, with no upper cap, unlike Unity, which limits deltaTime by
        /// Time.maximumDeltaTime.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            _time += deltaTime;
            _unscaledTime += dt;
        }

        internal static void Reset()
        {
            _time = _unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug message; tests watch it for errors.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Fixed values: isPlaying is always true and productName is always "Game", where Unity
        /// reports the play state and the project's settings.
        /// </summary>
        public static bool isPlaying => true;
        public static string productName => "Game";

        /// <summary>A folder of its own per process, kept across Host.Reset.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    // The folder lies under the system temp folder rather than Unity's company and
                    // product folder, and is created on first read.
                    _persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in-" + Environment.ProcessId);
                    Directory.CreateDirectory(_persistentDataPath);
                }

                return _persistentDataPath;
            }
        }

        internal static void Log(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);

        /// <summary>
        /// The context argument is ignored here; Unity uses it to point at the object in the editor
        /// console.
        /// </summary>
        public static void Log(object message, Object context) => Write(message, LogType.Log);

        public static void LogWarning(object message) => Write(message, LogType.Warning);

        public static void LogError(object message) => Write(message, LogType.Error);

        public static void LogException(Exception exception) => Write(exception, LogType.Exception);

        private static void Write(object message, LogType type)
        {
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine($"[{type}] {message ?? "Null"}");
            Application.Log(message is Exception e ? e.GetType().Name + ": " + e.Message : message?.ToString() ?? "Null", (message as Exception)?.StackTrace ?? "", type);
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Wanted = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => Held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => Up.Contains(key);


        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        internal static void Set(KeyCode key, bool down)
        {
            if (down)
            {
                Wanted.Add(key);
            }
            else
            {
                Wanted.Remove(key);
            }
        }

        /// <summary>What the host set since the last frame becomes this frame's downs and ups.</summary>
        internal static void BeginFrame()
        {
            Down.Clear();
            Up.Clear();
            Down.UnionWith(Wanted);
            Down.ExceptWith(Held);
            Up.UnionWith(Held);
            Up.ExceptWith(Wanted);
            Held.Clear();
            Held.UnionWith(Wanted);
        }

        internal static void Reset()
        {
            Wanted.Clear();
            BeginFrame();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Unity's key codes (those the game and the host use).</summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
