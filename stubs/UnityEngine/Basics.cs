/*
 * Stand-in for the engine's small services: Time (advanced by Engine.Step, so tests step frames
 * without sleeping), Debug (to stderr), Application (OpenURL is logged), Screen, QualitySettings,
 * LayerMask, Shader globals, ScreenCapture and the attributes the scripts carry.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Static engine services kept as plain values. Time moves only when Advance is called, and
    /// Reset zeroes it, the level-load mark included. Platform, path, language and screen values
    /// are fixed or set by hand rather than read from a device.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        public static int frameCount => Engine.frameCount;
        public static float timeScale { get; set; } = 1f;
        static float levelLoadTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            smoothDeltaTime = deltaTime;
            // fixedDeltaTime is overwritten with each frame's scaled delta here, and fixedTime
            // equals time; Unity keeps fixedDeltaTime as a fixed setting and fixedTime as the time
            // of the last FixedUpdate.
            fixedDeltaTime = deltaTime;
            time += deltaTime;
            unscaledTime += dt;
        }
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = smoothDeltaTime = time = unscaledTime = levelLoadTime = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        /// <summary>Where the log goes; stderr unless a host or test points it elsewhere.</summary>
        public static System.IO.TextWriter output = Console.Error;
        static void Write(string kind, object message) { lock (output) output.WriteLine($"[{kind}] {message}"); }
        public static void Log(object message) => Write("log", message);
        public static void Log(object message, Object context) => Write("log", message);
        public static void LogFormat(string format, params object[] args) => Write("log", string.Format(format, args));
        public static void LogWarning(object message) => Write("warning", message);
        public static void LogWarning(object message, Object context) => Write("warning", message);
        public static void LogError(object message) => Write("error", message);
        public static void LogError(object message, Object context) => Write("error", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("error", string.Format(format, args));
        public static void LogException(Exception e) => Write("exception", e);
        public static void Assert(bool condition, object message = null) { if (!condition) Write("assert", message); }
        /// <summary>
        /// DrawLine, DrawRay and Break do nothing here, while in Unity they draw in the Scene view
        /// or pause the Editor.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default(Color), float d = 0) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c = default(Color), float d = 0) { }
        public static void Break() { }
    }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Unknown }
    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer, WindowsEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = 30;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0.0";
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string dataPath => AppContext.BaseDirectory;
        public static string persistentDataPath => System.IO.Path.GetTempPath();
        public static string productName => "Runner";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool runInBackground { get; set; }
        /// <summary>Every URL the game asked to open, in order (the stand-in only logs them).</summary>
        public static readonly List<string> openedURLs = new List<string>();
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }
        /// <summary>
        /// Only logs here; Unity closes the player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are settable fixed values here, while in Unity they are read-only and
        /// report the real screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
        public static float dpi => 320;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static float shadowDistance { get; set; } = 50;
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes no file here, unlike Unity, which saves a PNG.
        /// </summary>
        public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot: " + filename); }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are a fixed table here, while Unity reads them from the project's settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Equip", "Pet", "Item", "Ground", "PlaygroundUI" };
        public int value;
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
        public static int GetMask(params string[] layers) { int m = 0; foreach (string l in layers) { int i = NameToLayer(l); if (i >= 0) m |= 1 << i; } return m; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Shader
    {
        static readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public static Vector4 GetGlobalVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero;
        public static void SetGlobalVector(string name, Vector4 v) => vectors[name] = v;
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    public class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
        public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
    }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } public AddComponentMenu(string menu, int order) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    public class DisallowMultipleComponent : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class ExecuteAlways : Attribute { }
    public class ContextMenu : Attribute { public ContextMenu(string name) { } }
}
