// Stand-in for UnityEngine's Input, KeyCode, Touch, TouchPhase, Screen and SleepTimeout (Unity is not
// available here). Nothing is pressed unless the host or a test says so through the stand-in API
// (PressKey, HoldKey, PressMouseButton, TypeText, Scroll, SetTouches, mousePosition); what is asked for
// takes effect in the next EngineLoop.Step. A press lasts one frame: down in that step, up in the next.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46,
        Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Equals = 61,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod,
        KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals, UpArrow, DownArrow,
        RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), prevHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressNext = new HashSet<KeyCode>(), holdNext = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
        static string typedNext = "";
        static Vector2? scrollNext;
        static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static string inputString { get; private set; } = "";
        public static bool mousePresent => true;
        public static bool touchSupported => false;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !prevHeld.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && prevHeld.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>Stand-in API: the key goes down in the next step and up in the step after.</summary>
        public static void PressKey(KeyCode key) => pressNext.Add(key);
        /// <summary>Stand-in API: the key goes down (or up) in the next step and stays so.</summary>
        public static void HoldKey(KeyCode key, bool down) { (down ? holdNext : releaseNext).Add(key); }
        public static void PressMouseButton(int button) => PressKey(KeyCode.Mouse0 + button);
        /// <summary>Stand-in API: inputString for the next step.</summary>
        public static void TypeText(string text) => typedNext += text;
        /// <summary>Stand-in API: mouseScrollDelta for the next step.</summary>
        public static void Scroll(Vector2 delta) => scrollNext = delta;
        /// <summary>Stand-in API: the touches from the next step on (none to end them).</summary>
        public static void SetTouches(params Touch[] current) => touches = current ?? new Touch[0];

        internal static void NextFrame() {
            prevHeld.Clear(); prevHeld.UnionWith(held);
            held.ExceptWith(tapped); tapped.Clear();
            held.ExceptWith(releaseNext); releaseNext.Clear();
            held.UnionWith(holdNext); holdNext.Clear();
            held.UnionWith(pressNext); tapped.UnionWith(pressNext); pressNext.Clear();
            inputString = typedNext; typedNext = "";
            mouseScrollDelta = scrollNext ?? Vector2.zero; scrollNext = null;
        }
        internal static void ResetState() {
            held.Clear(); prevHeld.Clear(); pressNext.Clear(); holdNext.Clear(); releaseNext.Clear(); tapped.Clear();
            typedNext = inputString = ""; scrollNext = null; mouseScrollDelta = Vector2.zero;
            touches = new Touch[0]; mousePosition = Vector3.zero;
        }
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi { get; set; } = 96;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width; Screen.height = height;
        }
    }
}
