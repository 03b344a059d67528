/*
 * Stand-in for the engine's input: touches and keys. Nothing reads a device here; the host (and the
 * tests) feed a frame's touches and key presses through the Simulate methods before stepping the
 * frame, and they last that one frame.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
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

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static Touch[] frame = new Touch[0];
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static int inputFrame = -1;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => Current ? frame.Length : 0;
        public static Touch[] touches => Current ? frame : new Touch[0];
        public static Touch GetTouch(int index) => frame[index];
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Current && down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Current && up.Contains(key);
        public static bool anyKeyDown => Current && down.Count > 0;
        public static bool anyKey => held.Count > 0;
        public static bool GetMouseButton(int b) => Current && frame.Any(t => t.phase != TouchPhase.Ended);
        public static bool GetMouseButtonDown(int b) => Current && frame.Any(t => t.phase == TouchPhase.Began);
        public static bool GetMouseButtonUp(int b) => Current && frame.Any(t => t.phase == TouchPhase.Ended);
        public static float GetAxis(string axis) => 0;

        // Input fed for a frame counts in that frame only.
        static bool Current => inputFrame == Engine.frameCount;

        /// <summary>The touches of the next frame (the host's swipe, drag and pinch).</summary>
        public static void SimulateTouches(params Touch[] frameTouches)
        {
            frame = frameTouches;
            if (frameTouches.Length > 0) mousePosition = frameTouches[0].position;
            inputFrame = Engine.frameCount + 1;
        }
        /// <summary>A key pressed in the next frame and released in the one after.</summary>
        public static void SimulateKeyDown(KeyCode key)
        {
            if (!Current) { down.Clear(); up.Clear(); }
            down.Add(key);
            held.Add(key);
            inputFrame = Engine.frameCount + 1;
        }
        /// <summary>Releases the keys held since SimulateKeyDown; call after the frame that saw them pressed.</summary>
        public static void ReleaseKeys()
        {
            foreach (KeyCode k in held) up.Add(k);
            held.Clear();
            down.Clear();
        }
        internal static void Reset()
        {
            frame = new Touch[0];
            held.Clear(); down.Clear(); up.Clear();
            inputFrame = -1;
        }
    }
}
