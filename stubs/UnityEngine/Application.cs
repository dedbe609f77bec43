// Stand-in for the Unity engine: Application, Time, Screen, Debug, SystemInfo and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get
            {
                // Chosen from the host OS, so this stub never gives Android or IPhonePlayer,
                // unlike Unity, which reports the platform it actually runs on.
                return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
                    : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory.TrimEnd('/', '\\'), "Data").Replace('\\', '/'); } }

        public static string streamingAssetsPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS");
                if (!string.IsNullOrEmpty(env)) return env;
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "StreamingAssets");
                    if (Directory.Exists(p)) return p.Replace('\\', '/');
                }
                return Path.Combine(AppContext.BaseDirectory, "StreamingAssets").Replace('\\', '/');
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3game");
                Directory.CreateDirectory(p);
                return p.Replace('\\', '/');
            }
        }

        /// <summary>Settable by the host and tests.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>Set by Quit(); the host stops its loop when it sees it.</summary>
        public static bool HasQuit { get; internal set; }

        public static void Quit() { Player.Quit(); }
        public static void LoadLevel(string name) { Player.LoadLevel(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Player.LoadLevelAsync(name); }
    }

    public static class Time
    {
        internal static double now;
        /// <summary>
        /// Fixed at 0.02 seconds here, so every frame counts the same; in Unity it is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime { get; } = 0.02f;
        public static float time { get { return (float)now; } }
        /// <summary>
        /// Simulated time moved on by Advance, unlike Unity, where it is real time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)now; } }
        public static int frameCount { get; private set; }
        internal static bool Reached(double t) { return now + 1e-5 >= t; }
        internal static void Advance() { now += deltaTime; frameCount++; }
        internal static void Reset() { now = 0; frameCount = 0; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// Fixed here, unlike Unity, which reports the actual screen size.
        /// </summary>
        public static int width { get; } = 640;
        public static int height { get; } = 960;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        /// <summary>Every line logged, warnings and errors prefixed; Errors holds the errors and exceptions alone.</summary>
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> Errors = new List<string>();

        static void Write(string line, bool error)
        {
            lock (Logs)
            {
                Logs.Add(line);
                if (error) Errors.Add(line);
            }
            (error ? Console.Error : Console.Out).WriteLine(line);
        }
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString(), false); }
        public static void LogWarning(object message) { Write("Warning: " + message, false); }
        public static void LogError(object message) { Write("Error: " + message, true); }
        public static void LogException(Exception e) { Write("Exception: " + e, true); }
        internal static void Clear() { lock (Logs) { Logs.Clear(); Errors.Clear(); } }
    }
}
