/*
 * Stand-in for the engine's UIBehaviour: the base of the UI components and the event system.
 * IsActive() is "active in the hierarchy and enabled". OnEnable, OnDisable and Start are virtual
 * no-ops here that Toggle, ToggleGroup and EventSystem extend.
 */
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;

        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void Start() { }
    }
}
