// Stand-in of Unity's scene management (not Unity): the host fills the scene list, as Unity's
// build settings do, with one builder a scene; a load switches scenes at the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return Engine.objects.FindAll(o => o.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        public static readonly List<Action> scenes = new List<Action>();
        static int activeIndex;
        static int pendingIndex = -1;
        static AsyncOperation pendingOperation;

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = activeIndex };
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pendingIndex = sceneBuildIndex;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        /// <summary>
        /// Drops the scene's objects and their coroutines and builds scene sceneBuildIndex at once.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pendingIndex = -1;
            Engine.Clear();
            activeIndex = sceneBuildIndex;
            scenes[sceneBuildIndex]();
        }

        internal static void LoadPending()
        {
            if (pendingIndex >= 0)
            {
                AsyncOperation operation = pendingOperation;
                LoadScene(pendingIndex);
                operation.done = true;
            }
        }
    }
}
