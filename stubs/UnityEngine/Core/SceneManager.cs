// Stand-in for UnityEngine.SceneManagement (engine): scenes built by host-registered builders, loaded at the end of the frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal int handle;
        internal string sceneName;
        internal int index;

        public string name
        {
            get { return sceneName; }
        }

        public int buildIndex
        {
            get { return index; }
        }
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static int activeHandle;
        static Scene active = new Scene { index = -1, sceneName = "" };
        static int handles;
        static int pending = -1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Until the first load finishes, this stub's active scene has build index -1, whereas
        /// Unity always has a loaded active scene at runtime.
        /// </summary>
        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            // Only the exact registered name matches here, whereas Unity's LoadScene also accepts
            // a scene path.
            int index = scenes.FindIndex(s => s.Key == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = index;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = sceneBuildIndex;
        }

        internal static void ProcessPending()
        {
            if (pending < 0)
            {
                return;
            }
            int index = pending;
            pending = -1;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.transformRef.parentRef == null && go.sceneHandle != Engine.DontDestroyScene && go.sceneHandle != 0)
                {
                    Engine.DestroyNow(go);
                }
            }
            Engine.ProcessDestroys();
            active = new Scene { handle = ++handles, sceneName = scenes[index].Key, index = index };
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.sceneHandle == 0)
                {
                    go.sceneHandle = active.handle;
                }
            }
            activeHandle = active.handle;
            Engine.suspend++;
            try
            {
                scenes[index].Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.suspend--;
            }
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.transformRef.parentRef == null && go.sceneHandle == activeHandle)
                {
                    Engine.Refresh(go);
                }
            }
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                handler(active, LoadSceneMode.Single);
            }
        }

        internal static void LoadNow(string sceneName)
        {
            LoadScene(sceneName);
            ProcessPending();
        }

        internal static void Clear()
        {
            scenes.Clear();
            active = new Scene { index = -1, sceneName = "" };
            activeHandle = 0;
            pending = -1;
            sceneLoaded = null;
        }
    }
}
