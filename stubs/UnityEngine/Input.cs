// Stand-in for Unity's Input: touches, mouse (simulated from the first touch, as on a device) and keys, fed by the host each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape = 27 }

    /// <summary>
    /// Carries only finger id, position and phase; Unity's Touch also has deltaPosition, deltaTime,
    /// tapCount and more.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> hostTouches = new List<Touch>();
        internal static string hostString = "";
        internal static HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();

        static Touch[] frameTouches = new Touch[0];
        static bool mouseHeld, mouseWasHeld;
        static Vector3 mouse;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static string frameString = "";

        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static string inputString { get { return frameString; } }

        internal static void BeginFrame()
        {
            frameTouches = hostTouches.ToArray();
            mouseWasHeld = mouseHeld;
            mouseHeld = false;
            if (frameTouches.Length > 0)
            {
                var t = frameTouches[0];
                mouse = new Vector3(t.position.x, t.position.y, 0f);
                mouseHeld = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
            }
            keys = hostKeys;
            hostKeys = new HashSet<KeyCode>();
            frameString = hostString;
            hostString = "";
        }

        // A finger that began or moved stays down (stationary) until the host lifts it; lifted ones go away.
        internal static void EndFrame()
        {
            hostTouches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < hostTouches.Count; i++)
            {
                var t = hostTouches[i];
                t.phase = TouchPhase.Stationary;
                hostTouches[i] = t;
            }
        }

        // Host.Touch: replaces the touch with that finger id (or adds it).
        internal static void SetTouch(Vector2 point, TouchPhase phase, int fingerId)
        {
            int i = hostTouches.FindIndex(t => t.fingerId == fingerId);
            var touch = new Touch { fingerId = fingerId, position = point, phase = phase };
            if (i >= 0) hostTouches[i] = touch; else hostTouches.Add(touch);
        }

        internal static void Reset()
        {
            hostTouches.Clear(); hostKeys.Clear(); keys.Clear();
            hostString = frameString = "";
            frameTouches = new Touch[0];
            mouseHeld = mouseWasHeld = false;
            mouse = Vector3.zero;
        }
    }
}
