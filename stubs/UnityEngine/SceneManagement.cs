// Stand-in for Unity's scene loading (UnityEngine.SceneManagement). There are no scene files: the start
// program registers a builder for each scene that the code loads, and an unload destroys what it made.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static HashSet<string> loaded = new HashSet<string>();

        /// <summary>Not part of Unity's API: the start program says how a scene is built.</summary>
        public static void Register(string sceneName, Action build) { builders[sceneName] = build; }
        /// <summary>Not part of Unity's API: whether a scene is loaded now.</summary>
        public static bool IsLoaded(string sceneName) { return loaded.Contains(sceneName); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Action build;
            if (!builders.TryGetValue(sceneName, out build)) throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            EngineLoop.BeginLoad(sceneName);
            build();
            EngineLoop.EndLoad();
            loaded.Add(sceneName);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            foreach (GameObject go in EngineLoop.SceneObjects(sceneName).Where(o => o.transform.parent == null))
                Object.Destroy(go);
            loaded.Remove(sceneName);
            return new AsyncOperation();
        }
    }
}
