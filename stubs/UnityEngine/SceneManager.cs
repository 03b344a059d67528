/*
 * Stand-in for the engine's scene loading. Scenes are not engine files here: each scene the code
 * names is a plain view (the format ViewLoader states) in ScenesFolder, kept with the host. A load
 * requested in one frame happens at the start of the next: every object not kept with
 * DontDestroyOnLoad is destroyed, the scene's objects are built (Awake, OnEnable) and the
 * AsyncOperation reports done.
 */
using System;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name => sceneName ?? "";
        public bool isLoaded => sceneName != null;
        public bool IsValid() => sceneName != null;
        public int buildIndex => Array.IndexOf(new[] { "SceneLogin", "ScenePlayground", "SceneParkour", "SceneRace" }, sceneName);
    }

    public static class SceneManager
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static string activeSceneName = "";
        /// <summary>The folder of the scene views (<name>.scene); the host points it at its own.</summary>
        public static string ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        static string pendingName;
        static AsyncOperation pendingOp;

        public static Scene GetActiveScene() => new Scene(activeSceneName);
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingName = sceneName;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);

        internal static void ProcessPending()
        {
            if (pendingName == null) return;
            string name = pendingName;
            AsyncOperation op = pendingOp;
            pendingName = null; pendingOp = null;
            LoadNow(name);
            op.Complete();
        }

        /// <summary>Replaces the current scene with the named one at once (the host's first scene, and pending loads).</summary>
        public static void LoadNow(string sceneName)
        {
            Engine.DestroyScene(false);
            activeSceneName = sceneName;
            Time.LevelLoaded();
            string file = Path.Combine(ScenesFolder, sceneName + ".scene");
            if (!File.Exists(file)) Debug.LogError("Scene not found: " + file);
            else
                foreach (GameObject root in ViewLoader.Build(File.ReadAllText(file), file))
                    Engine.MakeLive(root);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            pendingName = null; pendingOp = null;
            activeSceneName = "";
        }
    }
}
