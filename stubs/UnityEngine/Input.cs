// Stand-in for Unity's legacy Input: keys and axes are set by the host or a test (Engine.SetKey,
// Engine.SetAxis); GetKeyDown/GetKeyUp see the change on the frame after it is made. A virtual
// button is held while its axis is at 0.5 or more.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_frameHeld = new HashSet<KeyCode>(), s_prevHeld = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>(), s_frameAxes = new Dictionary<string, float>(), s_prevAxes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        internal static void SetKey(KeyCode key, bool down) { if (down) s_held.Add(key); else s_held.Remove(key); }
        internal static void SetAxis(string axis, float value) => s_axes[axis] = value;
        internal static void Reset()
        {
            s_held.Clear(); s_frameHeld.Clear(); s_prevHeld.Clear();
            s_axes.Clear(); s_frameAxes.Clear(); s_prevAxes.Clear();
            mousePosition = Vector3.zero;
        }

        /// <summary>Called by Engine.Step: what was set since the last frame becomes this frame's state.</summary>
        internal static void BeginFrame()
        {
            s_prevHeld.Clear(); s_prevHeld.UnionWith(s_frameHeld);
            s_frameHeld.Clear(); s_frameHeld.UnionWith(s_held);
            s_prevAxes.Clear(); foreach (var p in s_frameAxes) s_prevAxes[p.Key] = p.Value;
            s_frameAxes.Clear(); foreach (var p in s_axes) s_frameAxes[p.Key] = p.Value;
        }
        public static bool GetKey(KeyCode key) { return s_frameHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_frameHeld.Contains(key) && !s_prevHeld.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_frameHeld.Contains(key) && s_prevHeld.Contains(key); }
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        /// <summary>
        /// Spaces are dropped and the enum name is matched ignoring case, so "left shift" finds
        /// LeftShift. An unknown name gives KeyCode.None and so false, where Unity throws, and a
        /// digit string such as "1" parses as the number 1, not Alpha1 as in Unity.
        /// </summary>
        static KeyCode Parse(string name) => Enum.TryParse<KeyCode>(name.Replace(" ", ""), true, out var k) ? k : KeyCode.None;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey { get { return s_frameHeld.Count > 0; } }
        public static bool anyKeyDown { get { return s_frameHeld.Except(s_prevHeld).Any(); } }

        static float Axis(Dictionary<string, float> d, string name) => d.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// Returns the value last set, with no smoothing; Unity eases keyboard axes by the Input
        /// Manager's sensitivity and gravity, and throws for an axis name it does not define, where
        /// an unset name reads 0 here.
        /// </summary>
        public static float GetAxis(string axisName) { return Axis(s_frameAxes, axisName); }
        public static float GetAxisRaw(string axisName) { var v = Axis(s_frameAxes, axisName); return v == 0 ? 0 : Math.Sign(v); }
        public static bool GetButton(string buttonName) { return Math.Abs(Axis(s_frameAxes, buttonName)) >= 0.5f; }
        public static bool GetButtonDown(string buttonName) { return Math.Abs(Axis(s_frameAxes, buttonName)) >= 0.5f && Math.Abs(Axis(s_prevAxes, buttonName)) < 0.5f; }
        public static bool GetButtonUp(string buttonName) { return Math.Abs(Axis(s_frameAxes, buttonName)) < 0.5f && Math.Abs(Axis(s_prevAxes, buttonName)) >= 0.5f; }
        public static string[] GetJoystickNames() => new string[0];
        public static void ResetInputAxes() { s_axes.Clear(); }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Exclaim = 33, DoubleQuote, Hash, Dollar, Percent, Ampersand, Quote, LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash,
        Colon = 58, Semicolon, Less, Equals, Greater, Question, At,
        LeftBracket = 91, Backslash, RightBracket, Caret, Underscore, BackQuote,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
    }
}
