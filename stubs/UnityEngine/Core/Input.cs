// Stand-in for UnityEngine.Input, Touch and Screen (engine): input the host injects for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// Only six keys exist here, unlike Unity's full KeyCode enum.
    /// </summary>
    public enum KeyCode
    {
        Tab = 9,
        Return = 13,
        Escape = 27,
        E = 101,
        Q = 113,
        W = 119
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public float deltaTime { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly HashSet<int> lastButtons = new HashSet<int>();
        internal static Vector3 mouse;

        public static Touch[] touches
        {
            get { return touchList.ToArray(); }
        }

        public static int touchCount
        {
            get { return touchList.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touchList[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return keysDown.Count > 0 || GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2); }
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetMouseButton(int button)
        {
            return buttons.Contains(button);
        }

        static bool GetMouseButtonDown(int button)
        {
            return buttons.Contains(button) && !lastButtons.Contains(button);
        }

        // "Fire1" is the left mouse button, which a touch drives too (the engine simulates the mouse with touches).
        public static bool GetButton(string buttonName)
        {
            // Only "Fire1" exists; any other name gives false, where Unity throws for a name
            // missing from its input settings.
            return buttonName == "Fire1" && (GetMouseButton(0) || touchList.Exists(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled));
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonName == "Fire1" && (GetMouseButtonDown(0) || touchList.Exists(t => t.phase == TouchPhase.Began));
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttonName == "Fire1" && ((!buttons.Contains(0) && lastButtons.Contains(0)) || touchList.Exists(t => t.phase == TouchPhase.Ended));
        }

        /// <summary>
        /// Always (0, 0, -1) here; Unity reads the device accelerometer.
        /// </summary>
        public static Vector3 acceleration
        {
            get { return new Vector3(0f, 0f, -1f); }
        }

        internal static void EndFrame()
        {
            touchList.Clear();
            keysDown.Clear();
            keysUp.Clear();
            lastButtons.Clear();
            lastButtons.UnionWith(buttons);
            buttons.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            lastButtons.Clear();
            mouse = new Vector3(0f, 0f, 0f);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the real screen size.
        /// </summary>
        public static int width { get; internal set; } = 1920;

        public static int height { get; internal set; } = 1080;
    }
}
