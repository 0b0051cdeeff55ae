// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes by name. Scene content is not built from
// files: a scene is empty unless a builder in SceneBuilders (the start, a test) puts objects into it as it loads.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Called with the scene as it loads, by scene name: creates the scene's objects.</summary>
        public static readonly Dictionary<string, Action<Scene>> SceneBuilders = new Dictionary<string, Action<Scene>>();

        private static readonly List<Scene> s_Scenes = new List<Scene>();
        private static readonly List<(string, LoadSceneMode, AsyncOperation)> s_Pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static Scene s_Active;
        private static Scene s_Loading;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { Reset(); }

        internal static Scene DontDestroyScene { get; private set; }

        /// <summary>Where a new GameObject goes: the scene being built, else the active one.</summary>
        internal static Scene SceneForNewObjects { get { return s_Loading.IsValid() ? s_Loading : s_Active; } }

        public static int sceneCount { get { return s_Scenes.Count; } }

        public static Scene GetActiveScene() { return s_Active; }

        public static Scene GetSceneAt(int index) { return s_Scenes[index]; }

        /// <summary>Loads the scene at once.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Load(sceneName, mode);
        }

        /// <summary>Loads the scene at the start of the next frame; the operation is done then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void RunPendingLoads()
        {
            while (s_Pending.Count > 0)
            {
                (string name, LoadSceneMode mode, AsyncOperation op) = s_Pending[0];
                s_Pending.RemoveAt(0);
                Load(name, mode);
                op.isDone = true;
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene old in s_Scenes.ToArray())
                {
                    foreach (GameObject go in old.GetRootGameObjects())
                    {
                        go.DestroyNow();
                    }
                    old.m_Data.m_IsLoaded = false;
                }
                s_Scenes.Clear();
            }
            Scene scene = new Scene(new SceneData(sceneName));
            s_Scenes.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = scene;
            }
            Action<Scene> builder;
            if (SceneBuilders.TryGetValue(sceneName, out builder))
            {
                Scene previous = s_Loading;
                s_Loading = scene;
                try
                {
                    builder(scene);
                }
                finally
                {
                    s_Loading = previous;
                }
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        /// <summary>Back to one empty active scene, with no loads pending and no listeners.</summary>
        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            sceneLoaded = null;
            s_Loading = default(Scene);
            DontDestroyScene = new Scene(new SceneData("DontDestroyOnLoad"));
            s_Active = new Scene(new SceneData("Untitled"));
            s_Scenes.Add(s_Active);
        }
    }
}
