// Stand-in for the Unity engine, written for this project: Time and Input. Both are advanced by
// EngineHost.Step; input is the state the host set (keys and mouse), with Down/Up transitions worked
// out at the start of each frame. While the mouse is down (and in the frame it is released) one
// touch is reported at its point, as a phone reports the finger that also drives the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, levelLoadTime;
        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
        public static float timeSinceLevelLoad => (float)(now - levelLoadTime);
        public static int frameCount => EngineHost.frame;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Requested by the host, and the state of the current frame.
        static readonly HashSet<KeyCode> wanted = new HashSet<KeyCode>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
        static bool wantMouse, mouseHeld, mouseLast;
        static Vector3 wantMousePosition;
        static Touch[] current = new Touch[0];

        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => (Touch[])current.Clone();
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseLast;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseLast;

        internal static void SetKey(KeyCode key, bool down) { if (down) wanted.Add(key); else wanted.Remove(key); }
        internal static void SetMouse(Vector3 position, bool down) { wantMousePosition = position; wantMouse = down; }

        internal static void NextFrame()
        {
            (last, held) = (held, last);
            held.Clear();
            held.UnionWith(wanted);
            mouseLast = mouseHeld;
            mouseHeld = wantMouse;
            var previous = mousePosition;
            mousePosition = wantMousePosition;
            var phase = !mouseHeld ? TouchPhase.Ended : !mouseLast ? TouchPhase.Began
                : mousePosition != previous ? TouchPhase.Moved : TouchPhase.Stationary;
            current = mouseHeld || mouseLast
                ? new[] { new Touch { fingerId = 0, position = mousePosition, deltaPosition = mouseLast ? mousePosition - previous : Vector3.zero, phase = phase } }
                : new Touch[0];
        }

        internal static void Reset()
        {
            wanted.Clear(); held.Clear(); last.Clear();
            wantMouse = mouseHeld = mouseLast = false;
            wantMousePosition = mousePosition = Vector3.zero;
            current = new Touch[0];
        }
    }
}
