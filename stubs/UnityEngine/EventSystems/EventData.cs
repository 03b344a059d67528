/*
 * Stand-in for the engine's event data: BaseEventData (used / Use) and PointerEventData, the
 * pointer state handed to the pointer and drag handlers (filled by UnityEngine.UI.UIInput).
 */
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        public bool used { get; private set; }
        public void Use() { used = true; }
        public void Reset() { used = false; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        /// <summary>The object the pointer is over (the pressed one).</summary>
        public GameObject pointerEnter { get; set; }
        /// <summary>The object that took the pointer down (or, failing that, the one that takes clicks).</summary>
        public GameObject pointerPress { get; set; }
        /// <summary>The object pressed, whether or not it takes the press.</summary>
        public GameObject rawPointerPress { get; set; }
        /// <summary>The object that takes the drag.</summary>
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
    }
}
