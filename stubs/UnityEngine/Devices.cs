// Stand-in for the Unity engine (Handheld, AndroidActivityIndicatorStyle, WebCamTexture, WebCamDevice,
// AndroidJavaClass, AndroidJavaObject): no device here; calls are logged, the camera gives blank frames, Java calls
// answer defaults (an object answer is another logged stand-in object, so chained calls go on).
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, nothing here depends on the machine: the camera list, the texture sizes and
    /// the Java answers are all fixed.
    /// </summary>
    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { Debug.Log("Handheld.SetActivityIndicatorStyle " + style); }
        public static void StartActivityIndicator() { Debug.Log("Handheld.StartActivityIndicator"); }
        public static void StopActivityIndicator() { Debug.Log("Handheld.StopActivityIndicator"); }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        /// <summary>
        /// Unity lists the cameras actually attached; this list is always these two, with the back
        /// camera first.
        /// </summary>
        public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Back Camera", isFrontFacing = false }, new WebCamDevice { name = "Front Camera", isFrontFacing = true } }; } }

        public bool isPlaying { get; private set; }

        public WebCamTexture() : this("Back Camera", 640, 480, 30) { }
        /// <summary>
        /// deviceName and requestedFPS are ignored; Unity opens the named camera and may deliver a
        /// size other than the one requested.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            width = requestedWidth;
            height = requestedHeight;
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Log("new", args);
        }

        protected void Log(string what, object[] args)
        {
            Debug.Log("Android: " + className + " " + what + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")");
        }

        internal static T Answer<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            if (typeof(T) == typeof(string)) return (T)(object)"";
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Log(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { Log(fieldName, null); return Answer<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
