// Stand-in for UnityEngine.SceneManagement (not Unity's code): scenes are names; loading one destroys the objects that are not DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined here. Unity's enum also has Additive = 1.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    /// <summary>
    /// Scenes here are compared and hashed by name alone, whereas Unity compares scene handles.
    /// </summary>
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name => sceneName;
        public static bool operator ==(Scene a, Scene b) => a.sceneName == b.sceneName;
        public static bool operator !=(Scene a, Scene b) => a.sceneName != b.sceneName;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => sceneName?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal const string DefaultScene = "GameManager";
        internal static string activeSceneName = DefaultScene;
        internal static readonly List<string> loaded = new List<string> { DefaultScene };
        static readonly List<(string name, bool load, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, bool, LoadSceneMode, AsyncOperation)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => new Scene(activeSceneName);

        /// <summary>Takes effect at the end of the current frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// Any name is accepted and queued here. Unity reports an error and loads nothing for a
        /// scene that is not in the build.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add((sceneName, true, mode, new AsyncOperation()));

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var (name, load, mode, op) = pending[0];
                pending.RemoveAt(0);
                if (load) Load(name, mode); else Unload(name);
                op.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToArray()) if (s != name) sceneUnloaded?.Invoke(new Scene(s));
                DestroyRoots(g => !g.dontDestroyOnLoad);
                loaded.Clear();
                loaded.Add(name);
                var old = GetActiveScene();
                activeSceneName = name;
                Time.LevelLoaded();
                sceneLoaded?.Invoke(new Scene(name), mode);
                activeSceneChanged?.Invoke(old, GetActiveScene());
            }
            else
            {
                if (!loaded.Contains(name)) loaded.Add(name);
                sceneLoaded?.Invoke(new Scene(name), mode);
            }
        }

        static void Unload(string name)
        {
            DestroyRoots(g => !g.dontDestroyOnLoad && g.sceneName == name);
            loaded.Remove(name);
            if (activeSceneName == name && loaded.Count > 0) activeSceneName = loaded[0];
            sceneUnloaded?.Invoke(new Scene(name));
        }

        static void DestroyRoots(Func<GameObject, bool> which)
        {
            foreach (var g in EngineLoop.Objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && which(g)) g.DestroyNow();
        }

        internal static void ResetScenes()
        {
            pending.Clear();
            loaded.Clear(); loaded.Add(DefaultScene);
            activeSceneName = DefaultScene;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
    }
}
