// Stand-in for the Unity engine: UnityEngine.Application. persistentDataPath is a setting: the
// environment variable UNITY_PERSISTENT_DATA_PATH, else the folder "persistent" under the
// working directory (the player also takes it as an argument); streamingAssetsPath is
// src/StreamingAssets of the checkout, dataPath is src/.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static string persistentPath;

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                }
                return persistentPath;
            }
            set
            {
                persistentPath = Path.GetFullPath(value);
                Directory.CreateDirectory(persistentPath);
            }
        }

        public static string dataPath
        {
            get
            {
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj")))
                    {
                        return Path.Combine(dir.FullName, "src");
                    }
                }
                return Path.Combine(Directory.GetCurrentDirectory(), "src");
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static bool isPlaying { get; internal set; } = true;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>Not a Unity setter: a test or the player sets it, as Input is set; reachable until then.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string cloudProjectId
        {
            get { return string.Empty; }
        }

        public static ThreadPriority backgroundLoadingPriority { get; set; }

        /// <summary>Runs script in the page around a web player; there is no browser here.</summary>
        public static void ExternalEval(string script)
        {
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
