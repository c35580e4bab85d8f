// Stand-in for UnityEngine.SceneManagement (Unity is not available here). Scenes are not written: loading a
// scene makes it the active one, destroys the root objects not kept by DontDestroyOnLoad, calls
// OnLevelWasLoaded(buildIndex) on the objects left, then raises sceneLoaded, where the host builds the
// scene's objects. A scene's buildIndex is the order in which its name was first loaded.
// LoadScene asked for during a frame step happens at the end of that step (Unity loads on the next
// frame); asked for outside a step, it happens at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public override string ToString() => name;
    }

    public static class SceneManager {
        static readonly List<string> names = new List<string>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static string pending;
        static bool loading;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) {
            pending = sceneName;
            if (!EngineLoop.inStep && !loading) LoadPending();
        }

        internal static void LoadPending() {
            loading = true;
            try {
                while (pending != null) {
                    var sceneName = pending;
                    pending = null;
                    if (!names.Contains(sceneName)) names.Add(sceneName);
                    active = new Scene { name = sceneName, buildIndex = names.IndexOf(sceneName) };
                    foreach (var go in EngineLoop.objects.ToArray())
                        if (go.transform.parent == null && !go.kept) EngineLoop.DestroyNow(go);
                    foreach (var go in EngineLoop.objects.ToArray())
                        if (go.activeInHierarchy)
                            foreach (var c in go.components.ToArray())
                                if (c is Behaviour b && !c.destroyed) EngineLoop.Call(b, "OnLevelWasLoaded", active.buildIndex);
                    sceneLoaded?.Invoke(active, LoadSceneMode.Single);
                }
            } finally {
                loading = false;
            }
        }

        internal static void ResetState() {
            names.Clear();
            pending = null;
            loading = false;
            active = new Scene { name = "", buildIndex = -1 };
        }
    }
}
