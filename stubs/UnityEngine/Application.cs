// Stand-in for the Unity engine (UnityEngine.Application, Screen, SystemInfo and their enums): data paths under
// Host.DataFolder, platform and language from Host settings, OpenURL and Quit only logged.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class Application
    {
        static string Folder(string name)
        {
            string path = Path.Combine(Host.DataFolder, name);
            // Each read creates the folder if needed and returns a fixed subfolder of
            // Host.DataFolder, where Unity gives the platform's own location.
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string streamingAssetsPath { get { return Folder("streaming"); } }
        public static string dataPath { get { return Folder("data"); } }
        public static RuntimePlatform platform { get { return Host.Platform; } }
        public static SystemLanguage systemLanguage { get { return Host.Language; } }
        public static NetworkReachability internetReachability { get { return Host.Reachability; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.game";
        public static string bundleIdentifier { get { return identifier; } }
        public static int targetFrameRate { get; set; } = 30;

        /// <summary>
        /// Only logs the URL, while Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// <summary>
        /// Only logs, while Unity's Quit closes the running player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
    }


    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "00000000-0000-0000-0000-000000000000"; } }
        public static string deviceModel { get { return "Stand-in Device"; } }
        public static string deviceName { get { return "Stand-in"; } }
        public static string operatingSystem { get { return "Android OS 8.0.0 / API-26"; } }
    }
}
