// Stand-in for Unity (UnityEngine.SceneManagement): SceneManager, loads the scenes that the start registers as builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> s_Builders = new Dictionary<int, Action>();

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            s_Builders[buildIndex] = build;
        }

        // Called during a frame, the load happens when the frame ends (as in Unity, the next frame shows the new scene).
        public static void LoadScene(int sceneBuildIndex)
        {
            Action build;
            if (!s_Builders.TryGetValue(sceneBuildIndex, out build))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been registered");
                return;
            }
            EngineLoop.LoadScene(build);
        }
    }
}
