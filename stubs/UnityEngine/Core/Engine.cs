// Stand-in for the engine's object registry and frame loop (engine internals): lifecycle, destroy, lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int suspend;
        internal static bool buildingPrefab;
        internal const int DontDestroyScene = -1;
        // The project's script execution order: types not listed run at 0, in the order they were added.
        internal static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        internal static void Register(GameObject go)
        {
            if (buildingPrefab)
            {
                go.inert = true;
                return;
            }
            go.sceneHandle = SceneManager.activeHandle;
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.inert)
                {
                    yield return go;
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObjectRef.inert)
            {
                return;
            }
            behaviours.Add(mb);
            if (suspend == 0)
            {
                RefreshOne(mb);
            }
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            if (wasActive != go.activeInHierarchy)
            {
                Refresh(go);
            }
        }

        internal static void ParentChanged(GameObject go, bool wasActive, int oldScene)
        {
            if (go.transformRef.parentRef == null)
            {
                go.sceneHandle = oldScene;
            }
            else if (go.transformRef.parentRef.gameObject.inert && !go.inert)
            {
                MakeInert(go.transformRef);
                return;
            }
            ActivityChanged(go, wasActive);
        }

        internal static void MakeInert(Transform t)
        {
            t.gameObject.inert = true;
            objects.Remove(t.gameObject);
            foreach (Component c in t.gameObject.components)
            {
                behaviours.Remove(c as MonoBehaviour);
            }
            foreach (Transform child in t.children)
            {
                MakeInert(child);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && suspend == 0 && !mb.gameObjectRef.inert)
            {
                RefreshOne(mb);
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go.inert)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    RefreshOne(mb);
                }
            }
            foreach (Transform child in go.transformRef.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        static void RefreshOne(MonoBehaviour mb)
        {
            if (mb.destroyed)
            {
                return;
            }
            bool active = mb.gameObjectRef.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.destroyed)
            {
                return;
            }
            if (mb.isActiveAndEnabled && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Messages.Call(mb, "OnEnable");
            }
            else if (!mb.isActiveAndEnabled && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Messages.Call(mb, "OnDisable");
            }
            if (!active)
            {
                Coroutines.Stop(mb, c => true);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            GameObject go = o as GameObject;
            Component comp = o as Component;
            if (go != null)
            {
                List<MonoBehaviour> list = new List<MonoBehaviour>();
                CollectBehaviours(go.transformRef, list);
                foreach (MonoBehaviour mb in list)
                {
                    Disable(mb);
                }
                foreach (MonoBehaviour mb in list)
                {
                    EndBehaviour(mb);
                }
                Transform p = go.transformRef.parentRef;
                if (p != null)
                {
                    p.children.Remove(go.transformRef);
                }
                MarkDestroyed(go.transformRef);
            }
            else if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (comp != null)
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    EndBehaviour(mb);
                }
                comp.gameObjectRef.components.Remove(comp);
                comp.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void CollectBehaviours(Transform t, List<MonoBehaviour> list)
        {
            foreach (Component c in t.gameObject.components)
            {
                if (c is MonoBehaviour)
                {
                    list.Add((MonoBehaviour)c);
                }
            }
            foreach (Transform child in t.children)
            {
                CollectBehaviours(child, list);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled && !mb.destroyed)
            {
                mb.onEnableCalled = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            Coroutines.Stop(mb, c => true);
            if (mb.awoken && !mb.destroyed)
            {
                mb.awoken = false;
                Messages.Call(mb, "OnDestroy");
            }
            mb.destroyed = true;
        }

        static void MarkDestroyed(Transform t)
        {
            t.gameObject.destroyed = true;
            foreach (Component c in t.gameObject.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in t.children)
            {
                MarkDestroyed(child);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObjectRef : null);
            if (go == null)
            {
                return;
            }
            if (go.transformRef.parentRef != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.sceneHandle = DontDestroyScene;
        }

        internal static int SceneOf(GameObject go)
        {
            return go.transformRef.root.gameObject.sceneHandle;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
                foreach (GameObject go in LiveObjects())
                {
                    if (go.transformRef.parentRef == null && go.name == parts[0])
                    {
                        Transform t = go.transformRef.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends Start, Update, LateUpdate and OnGUI but no FixedUpdate, and runs no physics or
        /// rendering step, all of which Unity's frame loop also performs.
        /// </summary>
        internal static void RunFrame()
        {
            Time.Advance();
            MonoBehaviour[] all = executionOrder.Count == 0 ? behaviours.ToArray() : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(behaviours, mb => executionOrder.TryGetValue(mb.GetType(), out int order) ? order : 0));
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    IEnumerator routine = Messages.Call(mb, "Start") as IEnumerator;
                    if (routine != null && !mb.destroyed)
                    {
                        Coroutines.Start(mb, routine, null);
                    }
                }
            }
            Each(all, "Update");
            Coroutines.ResumeAll();
            Each(all, "LateUpdate");
            // Sent once per frame in this stub, whereas Unity calls OnGUI once per GUI event,
            // usually several times a frame for layout, repaint and input.
            Each(all, "OnGUI");
            ProcessDestroys();
            SceneManager.ProcessPending();
            Input.EndFrame();
        }

        static void Each(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour mb in all)
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    Messages.Call(mb, message);
                }
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects)
            {
                MarkDestroyed(go.transformRef);
            }
            objects.Clear();
            behaviours.Clear();
            executionOrder.Clear();
            pendingDestroy.Clear();
            Coroutines.Clear();
            suspend = 0;
            buildingPrefab = false;
        }
    }
}
