// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, Touch, TouchPhase): the values the host sets through
// HostInput.cs (mouse, keys, touches); "Down"/"Up" flags hold in the frame after the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // The frame in which a key's down / up flag holds, and the last frame a pressed key is held.
        internal static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<KeyCode, int> upFrame = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<KeyCode, int> heldUntil = new Dictionary<KeyCode, int>();
        internal static bool mouseHeld;
        internal static Vector3 mouse;

        // A flag set between frames holds in the next frame (and may already be read before it).
        static bool At(Dictionary<KeyCode, int> frames, KeyCode k)
        {
            return frames.TryGetValue(k, out int f) && Time.frameCount >= f - 1 && Time.frameCount <= f;
        }

        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector3 acceleration { get; internal set; } = new Vector3(0f, 0f, -1f);
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKey(KeyCode key)
        {
            if (key == KeyCode.Mouse0) return mouseHeld;
            return heldUntil.TryGetValue(key, out int f) && Time.frameCount <= f;
        }
        public static bool GetKeyDown(KeyCode key) { return At(downFrame, key); }
        public static bool GetKeyUp(KeyCode key) { return At(upFrame, key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static int touchCount { get { return Host.Touches.Count; } }
        public static Touch[] touches { get { return Host.Touches.ToArray(); } }
        public static Touch GetTouch(int index)
        {
            // The host's pointer is the device's finger: with no touches set, touch 0 is the pointer.
            if (index == 0 && Host.Touches.Count == 0)
                return new Touch { position = mouse, phase = mouseHeld ? TouchPhase.Stationary : TouchPhase.Ended };
            return Host.Touches[index];
        }

        internal static void Clear()
        {
            downFrame.Clear(); upFrame.Clear(); heldUntil.Clear();
            mouseHeld = false;
            mouse = Vector3.zero;
            acceleration = new Vector3(0f, 0f, -1f);
        }
    }
}
