// Host API of the engine stand-in (no Unity counterpart): boots a game assembly, registers scenes and prefabs, injects input, steps frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static void Reset()
        {
            Reset(null);
        }

        public static void Reset(string persistentDataPath)
        {
            Engine.Clear();
            SceneManager.Clear();
            Resources.Clear();
            PlayerPrefs.Clear();
            Debug.lines.Clear();
            Application.openedUrls.Clear();
            Application.ClearLogHandlers();
            Time.Clear();
            Input.Clear();
            GUI.labels.Clear();
            Application.dataFolder = persistentDataPath;
            // Unity reports the device's real network state; here it stays fixed until the host
            // sets InternetReachability.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Unity reports the platform the player runs on; here it is Android until the host
            // sets Platform.
            Application.platform = RuntimePlatform.Android;
            Resources.root = Path.Combine(AppContext.BaseDirectory, "Resources");
            Random.InitState(0);
        }

        public static void Boot(Assembly gameAssembly, string firstScene)
        {
            RunInitializers(gameAssembly, RuntimeInitializeLoadType.BeforeSceneLoad);
            if (firstScene != null)
            {
                SceneManager.LoadNow(firstScene);
            }
            RunInitializers(gameAssembly, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunInitializers(Assembly assembly, RuntimeInitializeLoadType when)
        {
            foreach (Type t in assembly.GetTypes())
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a == null || a.loadType != when || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    try
                    {
                        m.Invoke(null, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void RegisterPrefab(string resourcesPath, GameObject prefab)
        {
            if (!prefab.inert)
            {
                Engine.MakeInert(prefab.transformRef);
            }
            Resources.prefabs[resourcesPath] = prefab;
        }

        public static void RegisterPrefab(string resourcesPath, Action<GameObject> build)
        {
            Resources.prefabs.Remove(resourcesPath);
            Resources.prefabBuilders[resourcesPath] = build;
        }

        // Unity's script execution order setting: behaviours of this type get their messages after (higher) or before (lower) the rest.
        public static void SetExecutionOrder(Type type, int order)
        {
            Engine.executionOrder[type] = order;
        }

        public static string ResourcesRoot
        {
            get { return Resources.root; }
            set { Resources.root = value; }
        }

        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set
            {
                Application.dataFolder = value;
                PlayerPrefs.Clear();
            }
        }

        public static int ScreenHeight
        {
            get { return Screen.height; }
        }

        public static NetworkReachability InternetReachability
        {
            get { return Application.internetReachability; }
            set { Application.internetReachability = value; }
        }

        public static RuntimePlatform Platform
        {
            get { return Application.platform; }
            set { Application.platform = value; }
        }

        public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            Touch(fingerId, position, phase, new Vector2(0f, 0f));
        }

        public static void Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition)
        {
            Input.touchList.Add(new UnityEngine.Touch { fingerId = fingerId, position = position, phase = phase, deltaPosition = deltaPosition, deltaTime = Time.Step });
        }

        public static void KeyDown(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        public static void KeyUp(KeyCode key)
        {
            Input.keysUp.Add(key);
        }

        public static void Mouse(Vector2 position, int button, bool down)
        {
            Input.mouse = new Vector3(position.x, position.y, 0f);
            if (down)
            {
                Input.buttons.Add(button);
            }
        }

        public static void Step()
        {
            Engine.RunFrame();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.RunFrame();
            }
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Engine.RunFrame();
            }
            return condition();
        }

        public static IReadOnlyList<string> Log
        {
            get { return Debug.lines; }
        }

        public static IReadOnlyList<string> OpenedUrls
        {
            get { return Application.openedUrls; }
        }
    }
}
