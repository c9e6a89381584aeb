// Stand-in for the Unity engine's Input, KeyCode, Cursor and Screen (UnityEngine); keys are set by the host through StandIn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        Help = 315, Print, SysReq, Break, Menu,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static float scroll, axisH, axisV;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButton(int b) => held.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => down.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => up.Contains(KeyCode.Mouse0 + b);
        public static bool anyKeyDown => down.Count > 0;
        static float Raw(KeyCode pos, KeyCode pos2, KeyCode neg, KeyCode neg2) =>
            (GetKey(pos) || GetKey(pos2) ? 1 : 0) - (GetKey(neg) || GetKey(neg2) ? 1 : 0);
        /// <summary>
        /// Only these three axis names are known and any other name gives 0, unlike Unity, which
        /// reads its axes from the Input Manager and throws an ArgumentException for an axis that
        /// is not set up.
        /// </summary>
        public static float GetAxisRaw(string axis) => axis switch
        {
            "Horizontal" => Raw(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A),
            "Vertical" => Raw(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S),
            "Mouse ScrollWheel" => scroll,
            _ => 0
        };
        // Keyboard axes ramp like Unity's defaults: sensitivity and gravity 3 per second, snapping through zero.
        public static float GetAxis(string axis) => axis == "Horizontal" ? axisH : axis == "Vertical" ? axisV : GetAxisRaw(axis);
        internal static void UpdateAxes()
        {
            axisH = Ramp(axisH, GetAxisRaw("Horizontal"));
            axisV = Ramp(axisV, GetAxisRaw("Vertical"));
        }
        static float Ramp(float cur, float target)
        {
            float d = 3f * Time.unscaledDeltaTime;
            if (target == 0) return Mathf.MoveTowards(cur, 0, d);
            if (cur != 0 && Mathf.Sign(cur) != target) cur = 0;
            return Mathf.MoveTowards(cur, target, d);
        }
    }

    public static class Cursor
    {
        /// <summary>
        /// A plain field that hides nothing, unlike Unity's property, which shows or hides the
        /// system cursor.
        /// </summary>
        public static bool visible = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the real window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }
}
