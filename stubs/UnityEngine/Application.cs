// Stand-in for UnityEngine's Application, Debug, Screen, RemoteSettings, LogType and SystemLanguage (Unity engine, not rebuilt).
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum SystemLanguage
    {
        Arabic, Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        // Read on each use, so a test can point it at a folder of its own.
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "saves") : p;
            }
        }

        public static string dataPath => Directory.GetCurrentDirectory();

        /// <summary>
        /// Unity reports the operating system's language, but this stub reads an environment
        /// variable and falls back to English.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), true, out SystemLanguage l)
                ? l : SystemLanguage.English;

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // Only logs and raises a flag, where Unity ends the player.
            EngineLoop.quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        static void Write(object message, LogType type)
        {
            var s = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? s : type + ": " + s);
            Application.RaiseLog(s, "", type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, which reports the actual screen or window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    // Remote settings never arrive: every read answers its default.
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        public static bool GetBool(string key, bool defaultValue = false) => defaultValue;
        public static string GetString(string key, string defaultValue = "") => defaultValue;
    }
}
