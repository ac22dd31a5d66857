// Stand-in for the Unity engine (UnityEngine): Input (keys, mouse, touches set by the host for the next Step), Touch, KeyCode, Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly bool[] pendingDown = new bool[3], pendingUp = new bool[3], down = new bool[3], up = new bool[3], held = new bool[3];
        static Touch[] pendingTouches, current = new Touch[0];

        // host side: each takes effect during the next Engine.Step only
        public static void SetKeyDown(KeyCode k) => pendingKeys.Add(k);
        public static void SetMouseButtonDown(int b) => pendingDown[b] = true;
        public static void SetMouseButtonUp(int b) => pendingUp[b] = true;
        public static void SetTouches(params Touch[] touches) => pendingTouches = touches ?? new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetMouseButton(int button) => held[button];

        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];

        internal static void BeginFrame()
        {
            keysDown.Clear(); keysDown.UnionWith(pendingKeys); pendingKeys.Clear();
            for (int i = 0; i < 3; i++)
            {
                down[i] = pendingDown[i]; up[i] = pendingUp[i];
                if (down[i]) held[i] = true;
                if (up[i]) held[i] = false;
                pendingDown[i] = pendingUp[i] = false;
            }
            current = pendingTouches ?? new Touch[0];
            pendingTouches = null;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            Array.Clear(down, 0, 3); Array.Clear(up, 0, 3);
            // Touches last one Step and are then cleared; Unity reports a touch on every frame
            // while the finger stays down.
            current = new Touch[0];
        }

        internal static void Reset()
        {
            EndFrame(); pendingKeys.Clear(); pendingTouches = null;
            Array.Clear(pendingDown, 0, 3); Array.Clear(pendingUp, 0, 3); Array.Clear(held, 0, 3);
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;

        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId; this.position = position; this.phase = phase;
            deltaPosition = Vector2.zero; deltaTime = 0; tapCount = 1;
        }
    }

    /// <summary>
    /// Unity's TouchPhase also has Moved = 1 and Stationary = 2, which this stub leaves out.
    /// </summary>
    public enum TouchPhase { Began = 0, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        Escape = 27, A = 97, B = 98, C = 99, D = 100, R = 114, S = 115, X = 120
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, starting at 800 by 480; in Unity both are read-only and come from the
        /// display.
        /// </summary>
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 480;
    }
}
