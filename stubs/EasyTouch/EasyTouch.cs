/*
 * Stand-in for the EasyTouch gesture library (HedgehogTeam.EasyTouch): the static gesture events,
 * the Gesture they carry, and the QuickDrag, QuickPinch and QuickSwipe components. No device is read
 * here: the host (or a test) calls EasyTouch.SimulateSwipe, SimulateDrag or SimulatePinch, and the
 * gesture is played as a finger would, one step a frame from Engine.frameHooks: the touch start, the
 * moves (MoveFrames frames), then the touch end; the finger stays on the screen. A drag starts where
 * the draggable object is, and drives every active, enabled QuickDrag whose collider is under the
 * finger there (onDragStart, its target moved with the finger on the ground plane, onDrag,
 * onDragEnd); a pinch every active, enabled QuickPinch (onPinchAction).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>One step of a gesture, as the events receive it.</summary>
    public class Gesture
    {
        /// <summary>The finger's screen position (the middle of two fingers).</summary>
        public Vector2 position;
        /// <summary>How far the finger moved this frame, in pixels.</summary>
        public Vector2 deltaPosition;
        /// <summary>How much the two fingers' distance changed this frame, in pixels (positive apart).</summary>
        public float deltaPinch;
        public EasyTouch.EvtType type;
    }

    public class EasyTouch : MonoBehaviour
    {
        public enum EvtType
        {
            None, On_TouchStart, On_TouchUp, On_DragStart, On_Drag, On_DragEnd, On_SwipeStart, On_Swipe, On_SwipeEnd,
            On_TouchStart2Fingers, On_TouchUp2Fingers, On_Pinch, On_PinchEnd
        }

        public static event Action<Gesture> On_TouchStart;
        public static event Action<Gesture> On_Swipe;
        public static event Action<Gesture> On_TouchStart2Fingers;
        public static event Action<Gesture> On_TouchUp2Fingers;

        /// <summary>How many frames the moving part of a simulated gesture lasts; the whole takes two more.</summary>
        public const int MoveFrames = 5;
        /// <summary>World units a QuickDrag target moves for a finger crossing the whole screen.</summary>
        public const float DragWorldPerScreen = 100f;

        static readonly List<Action> steps = new List<Action>();
        static bool hooked;

        /// <summary>Drops the handlers and the gesture in play (Engine.Reset: the world they belonged to is gone).</summary>
        internal static void Reset()
        {
            On_TouchStart = null; On_Swipe = null; On_TouchStart2Fingers = null; On_TouchUp2Fingers = null;
            steps.Clear();
        }

        /// <summary>Whether a simulated gesture is still being played.</summary>
        public static bool IsSimulating => steps.Count > 0;

        /// <summary>A one-finger swipe by delta pixels: On_TouchStart, then On_Swipe each moving frame, then the finger lifts.</summary>
        public static void SimulateSwipe(Vector2 delta)
        {
            var finger = new Finger();
            Queue(() => Raise(On_TouchStart, finger.Make(EvtType.On_TouchStart, Vector2.zero)));
            for (int i = 0; i < MoveFrames; i++)
                Queue(() => Raise(On_Swipe, finger.Make(EvtType.On_Swipe, delta / MoveFrames)));
            Queue(() => { });
        }

        /// <summary>A one-finger drag by delta pixels over the draggable objects: On_TouchStart, then each QuickDrag's drag.
        /// The finger goes down where the first draggable object's collider is on the screen (else in the middle).</summary>
        public static void SimulateDrag(Vector2 delta)
        {
            var finger = new Finger();
            Collider under = Array.Find(UnityEngine.Object.FindObjectsOfType<QuickDrag>(), Usable)?.GetComponent<Collider>();
            Vector3 at = under != null && Camera.main != null ? Camera.main.WorldToScreenPoint(under.bounds.center) : Vector3.zero;
            if (at.z > 0) finger.position = new Vector2(Mathf.Clamp(at.x, 0, Screen.width), Mathf.Clamp(at.y, 0, Screen.height));
            QuickDrag[] drags = null;
            Queue(() => Raise(On_TouchStart, finger.Make(EvtType.On_TouchStart, Vector2.zero)));
            for (int i = 0; i < MoveFrames; i++)
            {
                bool first = i == 0;
                Queue(() =>
                {
                    if (first)
                    {
                        drags = Array.FindAll(UnityEngine.Object.FindObjectsOfType<QuickDrag>(), d => Picked(d, finger.position));
                        Gesture start = finger.Make(EvtType.On_DragStart, Vector2.zero);
                        foreach (QuickDrag d in drags) if (Usable(d)) d.onDragStart.Invoke(start);
                    }
                    Gesture g = finger.Make(EvtType.On_Drag, delta / MoveFrames);
                    foreach (QuickDrag d in drags) if (Usable(d)) d.Drag(g);
                });
            }
            Queue(() =>
            {
                Gesture end = finger.Make(EvtType.On_DragEnd, Vector2.zero);
                end.deltaPosition = finger.lastDelta;
                foreach (QuickDrag d in drags ?? new QuickDrag[0]) if (Usable(d)) d.onDragEnd.Invoke(end);
            });
        }

        /// <summary>A two-finger pinch of delta pixels (positive spreads the fingers): On_TouchStart2Fingers, each QuickPinch's onPinchAction, On_TouchUp2Fingers.</summary>
        public static void SimulatePinch(float delta)
        {
            var finger = new Finger();
            Queue(() => Raise(On_TouchStart2Fingers, finger.Make(EvtType.On_TouchStart2Fingers, Vector2.zero)));
            for (int i = 0; i < MoveFrames; i++)
                Queue(() =>
                {
                    Gesture g = finger.Make(EvtType.On_Pinch, Vector2.zero);
                    g.deltaPinch = delta / MoveFrames;
                    foreach (QuickPinch p in UnityEngine.Object.FindObjectsOfType<QuickPinch>())
                        if (Usable(p)) p.onPinchAction.Invoke(g);
                });
            Queue(() => Raise(On_TouchUp2Fingers, finger.Make(EvtType.On_TouchUp2Fingers, Vector2.zero)));
        }

        /// <summary>Where a simulated finger is; it starts in the middle of the screen unless put elsewhere.</summary>
        class Finger
        {
            internal Vector2 position = new Vector2(Screen.width / 2f, Screen.height / 2f);
            internal Vector2 lastDelta;

            internal Gesture Make(EvtType type, Vector2 delta)
            {
                // A finger stays on the screen.
                Vector2 to = new Vector2(Mathf.Clamp(position.x + delta.x, 0, Screen.width), Mathf.Clamp(position.y + delta.y, 0, Screen.height));
                delta = to - position;
                position = to;
                if (delta != Vector2.zero) lastDelta = delta;
                return new Gesture { type = type, position = position, deltaPosition = delta };
            }
        }

        static bool Usable(Behaviour b) => b != null && b.isActiveAndEnabled;

        // A drag starts only on an object whose collider is under the finger, as EasyTouch picks it.
        static bool Picked(QuickDrag d, Vector2 at)
        {
            Collider c = d.GetComponent<Collider>();
            return c != null && Camera.main != null && c.Raycast(Camera.main.ScreenPointToRay(at), out RaycastHit hit, float.MaxValue);
        }

        static void Queue(Action step)
        {
            steps.Add(step);
            if (hooked) return;
            hooked = true;
            Engine.frameHooks.Add(PlayStep);
        }

        // Each frame: one step of the queued gestures.
        static void PlayStep()
        {
            if (steps.Count == 0) return;
            Action step = steps[0];
            steps.RemoveAt(0);
            step();
        }

        static void Raise(Action<Gesture> handlers, Gesture g)
        {
            if (handlers == null) return;
            foreach (Action<Gesture> h in handlers.GetInvocationList())
            {
                try { h(g); } catch (Exception e) { Engine.Report(e); }
            }
        }
    }

    /// <summary>Drags its target (or its own object) with one finger.</summary>
    public class QuickDrag : MonoBehaviour
    {
        public Transform target;
        public UnityEvent<Gesture> onDragStart = new UnityEvent<Gesture>();
        public UnityEvent<Gesture> onDrag = new UnityEvent<Gesture>();
        public UnityEvent<Gesture> onDragEnd = new UnityEvent<Gesture>();

        // The finger moves on the screen; the target follows it on the ground plane (x right, z up the screen).
        internal void Drag(Gesture g)
        {
            Transform t = target != null ? target : transform;
            t.position += new Vector3(g.deltaPosition.x / Screen.width * EasyTouch.DragWorldPerScreen, 0f,
                                      g.deltaPosition.y / Screen.height * EasyTouch.DragWorldPerScreen);
            onDrag.Invoke(g);
        }
    }

    /// <summary>Reports two-finger pinches.</summary>
    public class QuickPinch : MonoBehaviour
    {
        public UnityEvent<Gesture> onPinchAction = new UnityEvent<Gesture>();
    }

    /// <summary>Marks an object as swipeable; the game only switches it on and off.</summary>
    public class QuickSwipe : MonoBehaviour
    {
    }
}
