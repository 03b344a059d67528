/*
 * Stand-in for the engine's rendering: Camera (Camera.main, the culling mask, the viewport rect, a
 * perspective ScreenPointToRay and WorldToScreenPoint), renderers and materials, which hold state only (nothing is
 * drawn), the skinned mesh renderer's bones, the sprite renderer's sprite, and ParticleSystem as a
 * bare component.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();

        int cullingMaskField = -1;
        Rect rectField = new Rect(0, 0, 1, 1);
        float fieldOfViewField = 60f;
        float depthField;
        /// <summary>
        /// This is fixed at the engine's default of 0.3. Unlike the engine's Camera, this stub has
        /// no nearClipPlane property, so the ray origin in ScreenPointToRay cannot be moved.
        /// </summary>
        const float nearClipPlane = 0.3f;

        public Camera() { lock (cameras) cameras.Add(this); }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                lock (cameras)
                {
                    cameras.RemoveAll(c => c.IsDestroyed && c.gameObject != null);
                    foreach (Camera c in cameras)
                        if (c.gameObject != null && c.gameObject.live && !c.gameObject.isAsset && c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                            return c;
                }
                return null;
            }
        }

        public int cullingMask { get => cullingMaskField; set => cullingMaskField = value; }
        /// <summary>The viewport, as fractions of the screen.</summary>
        public Rect rect { get => rectField; set => rectField = value; }
        public float fieldOfView { get => fieldOfViewField; set => fieldOfViewField = value; }
        public float depth { get => depthField; set => depthField = value; }

        /// <summary>A ray from the camera through a screen point (pixels, origin bottom left), starting on the near plane.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = Math.Max(1f, rectField.width * Screen.width), h = Math.Max(1f, rectField.height * Screen.height);
            float nx = (position.x - rectField.x * Screen.width) / w * 2f - 1f;
            float ny = (position.y - rectField.y * Screen.height) / h * 2f - 1f;
            float tan = (float)Math.Tan(fieldOfViewField * Math.PI / 360.0);
            var local = new Vector3(nx * tan * (w / h), ny * tan, 1f);
            Transform t = transform;
            Vector3 dir = t.rotation * local;
            return new Ray(t.position + dir * nearClipPlane, dir);
        }

        /// <summary>Where a world point is on the screen (pixels, origin bottom left); z is its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float w = Math.Max(1f, rectField.width * Screen.width), h = Math.Max(1f, rectField.height * Screen.height);
            float tan = (float)Math.Tan(fieldOfViewField * Math.PI / 360.0);
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float nx = local.x / (local.z * tan * (w / h)), ny = local.y / (local.z * tan);
            return new Vector3(rectField.x * Screen.width + (nx + 1f) / 2f * w, rectField.y * Screen.height + (ny + 1f) / 2f * h, local.z);
        }
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        [NonSerialized] readonly HashSet<string> keywords = new HashSet<string>();
        int renderQueueField = 2000;

        /// <summary>
        /// The engine's Material is built from a Shader, but this stub has no shader at all. Its
        /// only constructors are this private one and the copy constructor; Renderer.material
        /// reaches the private one through Activator.
        /// </summary>
        Material() { colors["_Color"] = Color.white; }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            keywords.UnionWith(source.keywords);
            renderQueueField = source.renderQueueField;
        }

        /// <summary>The main colour ("_Color"); a view may set it for a placeholder material.</summary>
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public int renderQueue { get => renderQueueField; set => renderQueueField = value; }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetInt(string name, int value) => floats[name] = value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        bool enabledField = true;
        Material sharedMaterialField;
        [NonSerialized] Material instance;

        public bool enabled { get => enabledField; set => enabledField = value; }

        /// <summary>The renderer's own copy of its material, made on first use (as the engine does).</summary>
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    instance = sharedMaterialField != null ? new Material(sharedMaterialField) : (Material)Activator.CreateInstance(typeof(Material), true);
                    instance.name = (sharedMaterialField != null ? sharedMaterialField.name : "Default-Material") + " (Instance)";
                }
                return instance;
            }
            set { instance = value; sharedMaterialField = value; }
        }
        /// <summary>
        /// Holds a single material: the getter always gives a one-element array and the setter
        /// keeps only the first entry, or null for an empty array. The engine keeps one material
        /// per submesh.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => material = value != null && value.Length > 0 ? value[0] : null; }
        public Material sharedMaterial { get => instance ?? sharedMaterialField; set { sharedMaterialField = value; instance = null; } }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>
    /// Empty here, unlike the engine's Mesh, so it carries no vertices, triangles or bounds and
    /// serves only as a reference.
    /// </summary>
    public class Mesh : Object { }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] bonesField = new Transform[0];
        Transform rootBoneField;
        Mesh sharedMeshField;
        public Transform[] bones { get => bonesField; set => bonesField = value ?? new Transform[0]; }
        public Transform rootBone { get => rootBoneField; set => rootBoneField = value; }
        public Mesh sharedMesh { get => sharedMeshField; set => sharedMeshField = value; }
    }

    public class SpriteRenderer : Renderer
    {
        Sprite spriteField;
        Color colorField = Color.white;
        public Sprite sprite { get => spriteField; set => spriteField = value; }
        public Color color { get => colorField; set => colorField = value; }
    }

    public class ParticleSystem : Component { }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
}
