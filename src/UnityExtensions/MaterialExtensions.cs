/*
 * Switches a Standard-shader material between opaque and see-through rendering, as the shader's
 * own rendering-mode setting does: RenderingModeTransparent1 is the fading mode, in which the
 * colour's alpha fades the whole surface, and RenderingModeOpaque draws it solid again.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace UnityExtensions
{
    public static class MaterialExtensions
    {
        public static void RenderingModeTransparent1(this Material material)
        {
            material.SetInt("_SrcBlend", (int)BlendMode.SrcAlpha);
            material.SetInt("_DstBlend", (int)BlendMode.OneMinusSrcAlpha);
            material.SetInt("_ZWrite", 0);
            material.DisableKeyword("_ALPHATEST_ON");
            material.EnableKeyword("_ALPHABLEND_ON");
            material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            // The transparent queue, drawn after the opaque geometry.
            material.renderQueue = 3000;
        }

        public static void RenderingModeOpaque(this Material material)
        {
            material.SetInt("_SrcBlend", (int)BlendMode.One);
            material.SetInt("_DstBlend", (int)BlendMode.Zero);
            material.SetInt("_ZWrite", 1);
            material.DisableKeyword("_ALPHATEST_ON");
            material.DisableKeyword("_ALPHABLEND_ON");
            material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            // -1 puts the material back in its shader's own queue.
            material.renderQueue = -1;
        }
    }
}
