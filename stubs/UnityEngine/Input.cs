// Stands in for Unity's Input, KeyCode, Touch and Cursor: a device the host drives, plus the OnMouse* messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The host sets mouse buttons, keys and axes between frames, and BeginFrame copies them into
    /// the per-frame values the script getters read. A press and a release within one frame
    /// therefore show as both Down and Up. DispatchMouseEvents then raycasts from Camera.main to
    /// send the OnMouse* messages.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        LeftCommand = 310, RightCommand = 309,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static class Input
    {
        // Host-side state (what the devices hold now) and the frame's view of it.
        static Vector3 s_MousePosition;
        static readonly bool[] s_Held = new bool[3], s_PressedSince = new bool[3], s_ReleasedSince = new bool[3];
        static readonly bool[] s_Down = new bool[3], s_Up = new bool[3], s_FrameHeld = new bool[3];
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysPressed = new HashSet<KeyCode>(), s_KeysReleased = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_FrameKeys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        /// <summary>
        /// No touches are ever reported, so touchCount is always 0 here.
        /// </summary>
        static readonly Touch[] s_Touches = new Touch[0];

        public static bool multiTouchEnabled = true;

        // ---- host API ----
        public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }

        public static void SetMouseButton(int button, bool down)
        {
            if (s_Held[button] == down) return;
            s_Held[button] = down;
            if (down) s_PressedSince[button] = true; else s_ReleasedSince[button] = true;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? s_Keys.Add(key) : s_Keys.Remove(key))
            {
                if (down) s_KeysPressed.Add(key); else s_KeysReleased.Add(key);
            }
        }

        public static void SetAxis(string name, float value) { s_Axes[name] = value; }

        // Called by the player loop at the start of each frame: the Down/Up edges since the last frame.
        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_Down[i] = s_PressedSince[i];
                s_Up[i] = s_ReleasedSince[i];
                s_FrameHeld[i] = s_Held[i];
                s_PressedSince[i] = s_ReleasedSince[i] = false;
            }
            s_FrameKeys = new HashSet<KeyCode>(s_Keys);
            s_KeysDown = new HashSet<KeyCode>(s_KeysPressed);
            s_KeysUp = new HashSet<KeyCode>(s_KeysReleased);
            s_KeysPressed.Clear();
            s_KeysReleased.Clear();
        }

        internal static void ResetState()
        {
            s_MousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++) s_Held[i] = s_PressedSince[i] = s_ReleasedSince[i] = s_Down[i] = s_Up[i] = s_FrameHeld[i] = false;
            s_Keys.Clear(); s_KeysPressed.Clear(); s_KeysReleased.Clear();
            s_FrameKeys = new HashSet<KeyCode>(); s_KeysDown = new HashSet<KeyCode>(); s_KeysUp = new HashSet<KeyCode>();
            s_Axes.Clear();
            s_Over = null;
            s_Pressed = null;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        // ---- script API ----
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static bool GetMouseButton(int button) { return s_FrameHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return s_Up[button]; }

        public static bool GetKey(KeyCode key) { return s_FrameKeys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        /// <summary>
        /// An axis the host never set reads as 0 here, where Unity throws an ArgumentException for
        /// an axis that is not set up. The value is also returned exactly as set, with none of
        /// Unity's smoothing.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        // ---- OnMouse* messages, sent after BeginFrame by the player loop ----
        static GameObject s_Over, s_Pressed;

        internal static void DispatchMouseEvents()
        {
            GameObject current = null;
            Camera cam = Camera.main;
            if (cam != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(cam.ScreenPointToRay(s_MousePosition), out hit, cam.farClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers))
                {
                    current = hit.collider.gameObject;
                }
            }
            if (current != s_Over)
            {
                if (s_Over != null) Send(s_Over, "OnMouseExit");
                if (current != null) Send(current, "OnMouseEnter");
            }
            s_Over = current;
            if (current != null) Send(current, "OnMouseOver");

            if (s_Down[0] && current != null)
            {
                s_Pressed = current;
                Send(current, "OnMouseDown");
            }
            else if (s_FrameHeld[0] && s_Pressed != null)
            {
                Send(s_Pressed, "OnMouseDrag");
            }
            if (s_Up[0] && !s_FrameHeld[0] && s_Pressed != null)
            {
                GameObject pressed = s_Pressed;
                s_Pressed = null;
                Send(pressed, "OnMouseUp");
                if (pressed == current && pressed != null) Send(pressed, "OnMouseUpAsButton");
            }
            if (s_Pressed == null) s_Pressed = null; // drop a destroyed object
            if (s_Over == null) s_Over = null;
        }

        static void Send(GameObject go, string message)
        {
            if (go == null) return;
            try
            {
                go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
            catch (Exception e)
            {
                Debug.LogException(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }
    }
}
