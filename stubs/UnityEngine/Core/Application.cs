// Stand-in for UnityEngine.Application, Screen and SleepTimeout (Unity engine):
// only the members this project calls.
// persistentDataPath is the folder named by the environment variable GAME_PERSISTENT_DATA_PATH
// (read on each call; default ./persistent under the current directory), created if missing.
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        private const string PersistentDataPathVariable = "GAME_PERSISTENT_DATA_PATH";

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string identifier
        {
            get { return "com.example.game"; }
        }

        public static string productName
        {
            get { return "Game"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            get
            {
                return NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork
                    : NetworkReachability.NotReachable;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        // Nothing to close: the PlayerPrefs are saved, as Unity does on quitting, and it is logged.
        public static void Quit()
        {
            PlayerPrefs.Save();
            Debug.Log("Application.Quit");
        }
    }

    public static class Screen
    {
        internal static int width { get { return 1080; } }
        internal static int height { get { return 1920; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
