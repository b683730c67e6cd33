// Stand-in for UnityEngine.GameObject (engine): components, activity, tags, lookup and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfFlag = true;
        internal bool inert;
        internal int sceneHandle;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            transformRef = new Transform();
            Attach(transformRef);
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag is set that is not
        /// defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get { return !inert && !destroyed && ActiveChain(); }
        }

        internal bool ActiveChain()
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                if (!t.gameObject.activeSelfFlag)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            Engine.ActivityChanged(this, wasActive);
        }

        internal void Attach(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(transformRef is RectTransform))
            {
                RectTransform rt = new RectTransform();
                components[components.IndexOf(transformRef)] = rt;
                rt.gameObjectRef = this;
                rt.TakeOver(transformRef);
                transformRef = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>
        /// This overload with includeInactive is internal here; in Unity it is public.
        /// </summary>
        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(transformRef, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeSelfFlag)
            {
                return;
            }
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children)
            {
                Collect(child, includeInactive, list);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.FindGameObject(name);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName)
        {
            Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(this, methodName, value, true, options);
        }

        public void BroadcastMessage(string methodName)
        {
            Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            Messages.Broadcast(this, methodName, parameter, true, options);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
