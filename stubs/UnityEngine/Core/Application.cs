// Stand-in for UnityEngine.Application (engine): data folders, platform and network state the host sets; OpenURL is recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        internal static readonly List<string> openedUrls = new List<string>();
        internal static string dataFolder;

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }

        internal static void ClearLogHandlers()
        {
            logMessageReceived = null;
        }

        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null)
                {
                    // A new folder under the system temp path for each process, made on every
                    // read; Unity gives a fixed folder for each app that keeps its files between
                    // runs.
                    dataFolder = Path.Combine(Path.GetTempPath(), "engine-data-" + Guid.NewGuid().ToString("N"));
                }
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;

        public static bool isEditor
        {
            get { return false; }
        }

        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Fixed text; Unity reads the version, identifier and product name from the player
        /// settings.
        /// </summary>
        public static string version
        {
            get { return "1.0"; }
        }

        public static string identifier
        {
            get { return "com.example.game"; }
        }

        public static string productName
        {
            get { return "Game"; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            // Only recorded; Unity opens the URL on the device.
            openedUrls.Add(url);
        }

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            // Calls back inside the call, with tracking off, and returns true; Unity answers
            // asynchronously.
            delegateMethod("00000000-0000-0000-0000-000000000000", false, "");
            return true;
        }
    }
}
