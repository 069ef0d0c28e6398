// Stand-in for UnityEngine.Input, KeyCode, Touch, Screen and Cursor: input comes from the host
// (Engine.Key/Button/Axis/Mouse...), with Unity's down/held/up edges per frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        /// <summary>Held keys/buttons with the edges of the current frame. Queued changes apply at the start of
        /// the next frame; a tap (what 0) is down for that one frame and up in the frame after.</summary>
        internal sealed class Edges<T>
        {
            readonly HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>(), tap = new HashSet<T>();
            readonly List<(T key, int what)> pending = new List<(T, int)>();
            internal void Queue(T k, int what) => pending.Add((k, what));
            internal void Begin()
            {
                foreach (var k in tap) if (held.Remove(k)) up.Add(k);
                tap.Clear();
                foreach (var (k, what) in pending)
                    if (what == 2) { if (held.Remove(k)) up.Add(k); }
                    else { if (held.Add(k)) down.Add(k); if (what == 0) tap.Add(k); }
                pending.Clear();
            }
            internal void End() { down.Clear(); up.Clear(); }
            internal void Clear() { held.Clear(); down.Clear(); up.Clear(); tap.Clear(); pending.Clear(); }
            internal bool Held(T k) => held.Contains(k);
            internal bool Down(T k) => down.Contains(k);
            internal bool Up(T k) => up.Contains(k);
            internal bool Any => held.Count > 0;
            internal bool AnyDown => down.Count > 0;
        }

        internal static readonly Edges<KeyCode> keys = new Edges<KeyCode>();
        internal static readonly Edges<string> buttons = new Edges<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mouse;

        internal static void Reset()
        {
            keys.Clear(); buttons.Clear(); axes.Clear(); mouse = Vector3.zero;
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true; Cursor.texture = null;
        }

        public static bool GetKey(KeyCode key) => keys.Held(key);
        public static bool GetKeyDown(KeyCode key) => keys.Down(key);
        public static bool GetKeyUp(KeyCode key) => keys.Up(key);
        public static bool GetButton(string buttonName) => buttons.Held(buttonName);
        public static bool GetButtonDown(string buttonName) => buttons.Down(buttonName);
        public static bool GetButtonUp(string buttonName) => buttons.Up(buttonName);
        /// <summary>
        /// An axis the host never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis missing from the input settings; GetButton and its edges likewise give false for
        /// any unknown name.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>
        /// Gives the same value as GetAxis, so raw and smoothed input never differ here as they do
        /// in Unity.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetMouseButton(int button) => keys.Held(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => keys.Down(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => keys.Up(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => mouse;
        public static bool anyKey => keys.Any || buttons.Any;
        public static bool anyKeyDown => keys.AnyDown || buttons.AnyDown;
        /// <summary>
        /// No touches ever exist; GetTouch returns an empty Touch for any index, where Unity throws
        /// when the index is out of range.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => new Touch();
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920x1080 whatever the window, unlike Unity, which reports the real screen or
        /// window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        internal static Texture2D texture;
        /// <summary>
        /// Only the texture is kept; the hotspot and cursor mode are ignored.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }
}
