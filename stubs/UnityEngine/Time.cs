// Stand-in for the Unity engine (UnityEngine.Time, UnityEngine.Debug): time follows the host's steps only, never the
// wall clock; Debug writes one line to standard output.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Unsmoothed here, unlike Unity, which smooths deltaTime over frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }


        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {

        public static void Log(object message) { Host.Log(Text(message)); }
        /// <summary>
        /// Context is ignored; Unity uses it to highlight the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Host.Log("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Host.Log("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e)
        {
            string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Host.Log("Exception: " + e.GetType().FullName + ": " + e.Message.Replace('\n', ' ') + (at == "" ? "" : " (" + at + ")"));
        }
        public static void LogException(Exception e, Object context) { LogException(e); }
        /// <summary>
        /// Draws nothing, unlike Unity, which draws in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
