/*
 * The host's pointer on the UI, standing in for the engine's input module and event dispatch
 * (nothing is hit-tested here: the host names the object). A press goes, as in the engine, to the
 * first object from the named one up through its parents with an active, enabled pointer-down
 * handler (a Button, Toggle, Dropdown or InputField is one), or failing that a click handler. A
 * release sends pointer-up to it and, if it is the named object's click handler, a click: Button
 * raises onClick and Toggle flips isOn when active and interactable. Then the pointer exits.
 * An object under an enabled CanvasGroup with blocksRaycasts off can't be reached, nor one that a
 * raycast target drawn over it covers (Covered).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class UIInput
    {
        static readonly Dictionary<GameObject, PointerEventData> pressed = new Dictionary<GameObject, PointerEventData>(ReferenceEqualityComparer.Instance);
        static bool acted;

        /// <summary>A tap: press and release at once. True when a handler took it (a Button or Toggle only when interactable).</summary>
        public static bool Tap(GameObject go)
        {
            if (!Reachable(go)) return false;
            acted = false;
            PointerEventData e = Down(go);
            Up(go, e);
            return acted;
        }

        /// <summary>The pointer goes down on the object (and stays down until Release).</summary>
        public static void Press(GameObject go)
        {
            if (Reachable(go)) Down(go);
        }

        /// <summary>The pointer held on the object comes up: pointer-up, a click if still over what took the press, then exit.</summary>
        public static void Release(GameObject go)
        {
            if (go is object && pressed.TryGetValue(go, out PointerEventData e)) Up(go, e);
        }

        /// <summary>A one-step drag from the object by delta (in screen units): down, begin drag, drag, up, end drag; no click.</summary>
        public static bool Drag(GameObject go, Vector2 delta)
        {
            if (!Reachable(go)) return false;
            acted = false;
            PointerEventData e = Down(go);
            GameObject target = HandlerObject<IDragHandler>(go);
            if (target != null)
            {
                e.pointerDrag = target;
                e.eligibleForClick = false;
                e.dragging = true;
                e.delta = delta;
                e.position = e.pressPosition + delta;
                Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(e));
                if (e.pointerPress != target)
                {
                    Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                    e.pointerPress = null;
                    e.rawPointerPress = null;
                }
                Execute<IDragHandler>(target, h => h.OnDrag(e));
            }
            Up(go, e);
            return acted;
        }

        /// <summary>Whether a tap on the object would be taken: it is reachable and the first handler above it is live (and interactable, for a Selectable).</summary>
        public static bool IsInteractable(GameObject go)
        {
            if (!Reachable(go)) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Component[] handlers = Eligible<IPointerDownHandler>(t.gameObject)
                    .Concat(Eligible<IPointerUpHandler>(t.gameObject))
                    .Concat(Eligible<IPointerClickHandler>(t.gameObject)).ToArray();
                if (handlers.Length > 0) return handlers.Any(Acts);
            }
            return false;
        }

        /// <summary>Whether a raycast target drawn after the object lies over it and sends a tap elsewhere. An enabled
        /// graphic that takes raycasts and is stretched (anchors 0,0 to 1,1) covers what its parent covers: an object
        /// that is not stretched and what is under it (a mask over its control), or, for a screen canvas at the root,
        /// the whole screen (a full page over the pages and the world's canvases drawn before it). As the engine's
        /// raycast, the topmost such graphic takes the tap and hands it to its first handler up its parents.</summary>
        public static bool Covered(GameObject go)
        {
            GameObject[] live = Engine.LiveObjects();
            GameObject top = null;
            foreach (GameObject c in live.Where(Blocks))
                if (c != go && DrawnAfter(c, go, live) && (!(Area(c) is Transform area) || go.transform.IsChildOf(area))
                    && (top == null || DrawnAfter(c, top, live))) top = c;
            return top != null && Handler(top) != Handler(go);
        }

        static bool Stretched(Transform t) =>
            t is RectTransform r && r.anchorMin == Vector2.zero && r.anchorMax == Vector2.one;

        static bool Blocks(GameObject c) =>
            c.activeInHierarchy && Stretched(c.transform) && c.GetComponents<Graphic>().Any(g => g.enabled && g.raycastTarget) && TakesRaycasts(c);

        // What a stretched graphic covers: its first ancestor that is not stretched, or null for the whole screen.
        static Transform Area(GameObject c)
        {
            Transform t = c.transform;
            while (Stretched(t) && t.parent != null) t = t.parent;
            return t.parent == null && t.GetComponent<Canvas>() != null ? null : t;
        }

        // Screen canvases at the root are drawn over the world; then roots in the order they were made, each
        // hierarchy parent first, children in order.
        static bool DrawnAfter(GameObject a, GameObject b, GameObject[] live)
        {
            Transform ra = a.transform.root, rb = b.transform.root;
            if (ra != rb)
            {
                bool ca = ra.GetComponent<Canvas>() != null, cb = rb.GetComponent<Canvas>() != null;
                return ca != cb ? ca : Array.IndexOf(live, ra.gameObject) > Array.IndexOf(live, rb.gameObject);
            }
            List<int> pa = Path(a.transform), pb = Path(b.transform);
            for (int i = 0; i < Math.Min(pa.Count, pb.Count); i++)
                if (pa[i] != pb[i]) return pa[i] > pb[i];
            return pa.Count > pb.Count;
        }

        static List<int> Path(Transform t)
        {
            var path = new List<int>();
            for (; t.parent != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        static GameObject Handler(GameObject go) => HandlerObject<IPointerDownHandler>(go) ?? HandlerObject<IPointerClickHandler>(go);

        static bool Reachable(GameObject go) => go != null && go.activeInHierarchy && TakesRaycasts(go) && !Covered(go);

        // Not under an enabled CanvasGroup with blocksRaycasts off.
        static bool TakesRaycasts(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.blocksRaycasts) return false;
            return true;
        }

        static PointerEventData Down(GameObject go)
        {
            if (pressed.TryGetValue(go, out PointerEventData old)) Up(go, old);
            Vector3 p = go.transform.position;
            var e = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left,
                position = new Vector2(p.x, p.y),
                pressPosition = new Vector2(p.x, p.y),
                eligibleForClick = true,
                clickTime = Time.unscaledTime,
                pointerEnter = go,
            };
            for (Transform t = go.transform; t != null; t = t.parent)
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(e), false);
            GameObject target = null;
            for (Transform t = go.transform; t != null && target == null; t = t.parent)
                if (Execute<IPointerDownHandler>(t.gameObject, h => h.OnPointerDown(e))) target = t.gameObject;
            e.pointerPress = target ?? HandlerObject<IPointerClickHandler>(go);
            e.rawPointerPress = go;
            pressed[go] = e;
            return e;
        }

        static void Up(GameObject go, PointerEventData e)
        {
            pressed.Remove(go);
            Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            GameObject clickHandler = HandlerObject<IPointerClickHandler>(go);
            if (e.eligibleForClick && e.pointerPress != null && e.pointerPress == clickHandler)
            {
                e.clickCount = 1;
                Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
            }
            if (e.pointerDrag != null && e.dragging)
                Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            e.dragging = false;
            e.pointerPress = null;
            e.rawPointerPress = null;
            e.pointerDrag = null;
            GameObject entered = e.pointerEnter;
            e.pointerEnter = null;
            if (entered is object)
                for (Transform t = entered.transform; t != null; t = t.parent)
                    Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(e), false);
        }

        static GameObject HandlerObject<T>(GameObject go) where T : class
        {
            if (go == null) return null;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Eligible<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        static IEnumerable<Component> Eligible<T>(GameObject go) where T : class =>
            go == null ? Enumerable.Empty<Component>()
                : go.GetComponents<T>().Cast<Component>().Where(c => c != null && (!(c is Behaviour b) || b.isActiveAndEnabled));

        static bool Acts(Component c) => !(c is Selectable s) || s.IsInteractable();

        // Runs the event on each live handler on the object; true when it had one.
        static bool Execute<T>(GameObject go, Action<T> call, bool counts = true) where T : class
        {
            Component[] handlers = Eligible<T>(go).ToArray();
            foreach (Component c in handlers)
            {
                if (counts && Acts(c)) acted = true;
                try { call(c as T); }
                catch (Exception ex) { Engine.Report(ex); }
            }
            return handlers.Length > 0;
        }
    }
}
