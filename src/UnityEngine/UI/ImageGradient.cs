/*
 * Recolors a UI graphic's mesh with a Gradient. Horizontal mode measures the x extent of the
 * existing vertices and maps each vertex's x to a gradient time. It then blends the sampled color
 * into the vertex color using BlendMode. Vertical mode leaves the existing vertices alone and
 * appends stacked quads that cover the whole rect, one band per pair of adjacent color keys plus a
 * band below the first key and one above the last. Vertical mode uses neither BlendMode nor
 * Offset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// Blends a gradient onto a Graphic (eg, an Image).
    /// </summary>
	[AddComponentMenu("UI/Effects/ImageGradient")]
    public class ImageGradient : BaseMeshEffect
    {
        /// <summary>
        /// Blend mode of the gradient.
        /// </summary>
        public enum Blend
        {
            Override = 0,
            Add = 1,
            Multiply = 2
        }

        /// <summary>
        /// Gradient direction.
        /// </summary>
        public enum Type
        {
            Horizontal = 0,
            Vertical = 1
        }

        [SerializeField] private Type _gradientType;
        [SerializeField, Range(-1f, 1f)] private float _offset = 0f;

        [SerializeField] private Blend _blendMode = Blend.Multiply;
        [SerializeField] private Gradient _effectGradient;
        /// <summary>
        /// Read only by SetColorCount. It must be at least 2, because the key spacing divides by
        /// colorCount - 1.
        /// </summary>
        [SerializeField] private int colorCount = 2;
        
        public Blend BlendMode
        {
            get { return _blendMode; }
            set { _blendMode = value; }
        }

        public Gradient EffectGradient
        {
            get { return _effectGradient; }
            set { _effectGradient = value; }
        }

        public Type GradientType
        {
            get { return _gradientType; }
            set { _gradientType = value; }
        }

        public float Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        /// <summary>
        /// Replaces the whole gradient with colorCount white, opaque keys spaced evenly over 0 to
        /// 1. For example, 3 gives times 0, 0.5 and 1. Any colors set before are lost.
        /// </summary>
        public void SetColorCount()
        {
            GradientColorKey[] gck = new GradientColorKey[colorCount];
            GradientAlphaKey[] gak = new GradientAlphaKey[colorCount];
            for (int i=0; i<colorCount;i++)
            {
                gck[i] = new GradientColorKey(Color.white, (1f / (colorCount - 1f)) * i);
                gak[i] = new GradientAlphaKey(1f, (1f / (colorCount - 1f)) * i);

            }
            _effectGradient = new Gradient { colorKeys = gck, alphaKeys = gak };
        }

        public override void ModifyMesh(VertexHelper helper)
        {
            // Returning on an empty mesh also protects the verts[0] reads below.
            if (!IsActive() || helper.currentVertCount == 0)
            {
                return;
            }
            List<UIVertex> verts = new List<UIVertex>();
            helper.GetUIVertexStream(verts);

            int count = verts.Count;
            switch (GradientType)
            {
                case Type.Horizontal:
                    // Min and max start at the first vertex and the loop scans the rest. The
                    // else-if is correct because min never exceeds max.
                    float minPosX = verts[0].position.x;
                    float maxPosX = verts[0].position.x;
                    float posX = 0f;
                    for (int index = count - 1; index >= 1; --index)
                    {
                        posX = verts[index].position.x;

                        if (posX > maxPosX)
                        {
                            maxPosX = posX;
                        }
                        else if (posX < minPosX)
                        {
                            minPosX = posX;
                        }
                    }

                    // If every vertex shares one x, the difference is zero and this factor is
                    // infinite.
                    float oneOverDeltaPos = 1f / (maxPosX - minPosX);

                    var vertex = new UIVertex();
                    // The loop recolors the helper's own vertices, not the triangle stream copied
                    // into verts; the stream was needed only to find the x range.
                    for (int i = 0; i < helper.currentVertCount; ++i)
                    {
                        helper.PopulateUIVertex(ref vertex, i);
                        // Normalized x minus Offset is the gradient time. For example, with minX
                        // -50 and maxX 50, a vertex at x 0 maps to 0.5, and an Offset of 0.2
                        // samples the gradient at 0.3.
                        vertex.color = BlendColor(vertex.color, EffectGradient.Evaluate((vertex.position.x - minPosX) * oneOverDeltaPos - Offset));

                        helper.SetUIVertex(vertex, i);
                    }

                    break;
                case Type.Vertical:
                    // Positions here are offsets from the rect's center (GetUIVertex adds the
                    // center back), so a key at time t sits at height -h/2 + h*t.
                    int length = EffectGradient.colorKeys.Length;
                    Vector2 rectSize = transform.rectTransform().rect.size;
                    GradientColorKey color0 = EffectGradient.colorKeys[0];
                    GradientColorKey color1;
                    // Alpha is sampled from the gradient at the color key's time, because alpha
                    // keys can sit at different times from color keys.
                    GradientAlphaKey alpha0 = new GradientAlphaKey(EffectGradient.Evaluate(color0.time).a, color0.time);
                    GradientAlphaKey alpha1;
                    // The first quad is a solid band from the bottom edge up to the first key. For
                    // example, with height 100 and a key at time 0.25, it spans y from -50 to -25.
                    Vector2 cur0 = new Vector2(-rectSize.x / 2, -rectSize.y / 2 + rectSize.y * color0.time);
                    Vector2 cur1 = new Vector2(rectSize.x / 2, -rectSize.y / 2 + rectSize.y * color0.time);
                    Vector2 next0 = new Vector2(-rectSize.x / 2, -rectSize.y / 2);
                    Vector2 next1 = new Vector2(rectSize.x / 2, -rectSize.y / 2);

                    UIVertex uiVertex = GetUIVertex(next0, new Color(color0.color.r, color0.color.g, color0.color.b, alpha0.alpha), new Vector2(0, 0));
                    UIVertex uiVertex1 = GetUIVertex(cur0, new Color(color0.color.r, color0.color.g, color0.color.b, alpha0.alpha), new Vector2(0, 1 * color0.time));
                    UIVertex uiVertex2 = GetUIVertex(cur1, new Color(color0.color.r, color0.color.g, color0.color.b, alpha0.alpha), new Vector2(1, 1 * color0.time));
                    UIVertex uiVertex3 = GetUIVertex(next1, new Color(color0.color.r, color0.color.g, color0.color.b, alpha0.alpha), new Vector2(1, 0));

                    // Quads are added to the mesh already in the helper without clearing it, so
                    // the original geometry stays beneath the bands.
                    helper.AddUIVertexQuad(new UIVertex[] { uiVertex, uiVertex1, uiVertex2, uiVertex3 });
                    // Band i runs from key i up to key i+1. Its lower corners take key i's color
                    // and its upper corners take key i+1's, so interpolation across the quad draws
                    // the gradient between them.
                    for (int i = 0; i < length - 1; ++i)
                    {
                        color0 = EffectGradient.colorKeys[i];
                        color1 = EffectGradient.colorKeys[i + 1];
                        alpha0 = new GradientAlphaKey(EffectGradient.Evaluate(color0.time).a, color0.time);
                        alpha1 = new GradientAlphaKey(EffectGradient.Evaluate(color1.time).a, color1.time);

                        cur0 = new Vector2(-rectSize.x / 2, -rectSize.y / 2 + rectSize.y * color1.time);
                        cur1 = new Vector2(rectSize.x / 2, -rectSize.y / 2 + rectSize.y * color1.time);
                        next0 = new Vector2(-rectSize.x / 2, -rectSize.y / 2 + rectSize.y * color0.time);
                        next1 = new Vector2(rectSize.x / 2, -rectSize.y / 2 + rectSize.y * color0.time);
                        // UV y equals the key's time and UV x is 0 or 1, so texture coordinates
                        // span 0 to 1 across the rect. Corners go bottom-left, top-left,
                        // top-right, bottom-right in every quad.
                        uiVertex = GetUIVertex(next0, new Color(color0.color.r, color0.color.g, color0.color.b, alpha0.alpha), new Vector2(0, 1 * color0.time));
                        uiVertex1 = GetUIVertex(cur0, new Color(color1.color.r, color1.color.g, color1.color.b, alpha1.alpha), new Vector2(0, 1 * color1.time));
                        uiVertex2 = GetUIVertex(cur1, new Color(color1.color.r, color1.color.g, color1.color.b, alpha1.alpha), new Vector2(1, 1 * color1.time));
                        uiVertex3 = GetUIVertex(next1, new Color(color0.color.r, color0.color.g, color0.color.b, alpha0.alpha), new Vector2(1, 1 * color0.time));

                        helper.AddUIVertexQuad(new UIVertex[] { uiVertex, uiVertex1, uiVertex2, uiVertex3 });
                    }

                    // The final band is a solid fill in the last key's color, from that key's
                    // height up to the top edge.
                    color1 = EffectGradient.colorKeys[length - 1];
                    alpha1 = new GradientAlphaKey(EffectGradient.Evaluate(color1.time).a, color1.time);
                    cur0 = new Vector2(-rectSize.x / 2, rectSize.y / 2);
                    cur1 = new Vector2(rectSize.x / 2, rectSize.y / 2);
                    next0 = new Vector2(-rectSize.x / 2, -rectSize.y / 2 + rectSize.y * color1.time);
                    next1 = new Vector2(rectSize.x / 2, -rectSize.y / 2 + rectSize.y * color1.time);
                    uiVertex = GetUIVertex(next0, new Color(color1.color.r, color1.color.g, color1.color.b, alpha1.alpha), new Vector2(0, 1 * color1.time));
                    uiVertex1 = GetUIVertex(cur0, new Color(color1.color.r, color1.color.g, color1.color.b, alpha1.alpha), new Vector2(0, 1));
                    uiVertex2 = GetUIVertex(cur1, new Color(color1.color.r, color1.color.g, color1.color.b, alpha1.alpha), new Vector2(1, 1));
                    uiVertex3 = GetUIVertex(next1, new Color(color1.color.r, color1.color.g, color1.color.b, alpha1.alpha), new Vector2(1, 1 * color1.time));

                    helper.AddUIVertexQuad(new UIVertex[] { uiVertex, uiVertex1, uiVertex2, uiVertex3 });
                    break;
            }
        }

        /// <summary>
        /// Override returns the gradient color unchanged. Add can push channels above 1. Multiply
        /// keeps the gradient as it is on a white vertex and darkens it on any other.
        /// </summary>
        private Color BlendColor(Color colorA, Color colorB)
        {
            switch (BlendMode)
            {
                case Blend.Add:
                    return colorA + colorB;
                case Blend.Multiply:
                    return colorA * colorB;
                default:
                    return colorB;
            }
        }

        private UIVertex GetUIVertex(Vector2 point, Color color0, Vector2 uv)
        {
            //四边形的顶点
            UIVertex vertex = new UIVertex();
            // Adding the rect's center turns a center-relative point into a local position, so the
            // bands line up even when the pivot is not centered.
            vertex.position = point + transform.rectTransform().rect.center;
            vertex.color = color0;
            vertex.uv0 = uv;
            return vertex;
        }
    }
}
