/*
 * Stand-in for the engine's mesh effects (UnityEngine.UI): BaseMeshEffect, the base of effects
 * that change a Graphic's vertices in ModifyMesh (the game's ImageGradient is one), and Shadow and
 * Outline, which keep their effectColor (black at half alpha by default) and add nothing to a mesh
 * here. Nothing builds meshes on its own; a caller may run ModifyMesh on a VertexHelper.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }

        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow { }
}
