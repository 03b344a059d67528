/*
 * Stand-in for the engine's Gradient, GradientColorKey and GradientAlphaKey (namespace
 * UnityEngine). Evaluate blends linearly between the keys (colour and alpha separately) and holds
 * the first and last key's value outside them. A new Gradient is white and opaque.
 */
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public Gradient() { }

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set => m_ColorKeys = (value ?? new GradientColorKey[0]).OrderBy(k => k.time).ToArray();
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set => m_AlphaKeys = (value ?? new GradientAlphaKey[0]).OrderBy(k => k.time).ToArray();
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            GradientColorKey[] ck = m_ColorKeys;
            if (ck.Length > 0)
            {
                int i = Segment(ck.Length, k => ck[k].time, time);
                c = i < 0 ? ck[0].color : i >= ck.Length - 1 ? ck[ck.Length - 1].color
                    : Color.Lerp(ck[i].color, ck[i + 1].color, Fraction(ck[i].time, ck[i + 1].time, time));
            }
            float a = 1f;
            GradientAlphaKey[] ak = m_AlphaKeys;
            if (ak.Length > 0)
            {
                int i = Segment(ak.Length, k => ak[k].time, time);
                a = i < 0 ? ak[0].alpha : i >= ak.Length - 1 ? ak[ak.Length - 1].alpha
                    : Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, Fraction(ak[i].time, ak[i + 1].time, time));
            }
            return new Color(c.r, c.g, c.b, a);
        }

        // The index of the key at or before t (-1 before the first key, the last index after the last).
        static int Segment(int count, Func<int, float> timeOf, float t)
        {
            if (t <= timeOf(0)) return -1;
            for (int i = 0; i < count - 1; i++)
                if (t < timeOf(i + 1)) return i;
            return count - 1;
        }

        static float Fraction(float t0, float t1, float t) => t1 > t0 ? (t - t0) / (t1 - t0) : 1f;
    }
}
