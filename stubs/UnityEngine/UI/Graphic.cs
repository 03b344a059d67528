/*
 * Stand-in for the engine's Graphic and MaskableGraphic (UnityEngine.UI): the base of Text and
 * Image, holding a colour (white by default) and whether it is a raycast target. Nothing is drawn.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
    }

    public abstract class MaskableGraphic : Graphic { }
}
