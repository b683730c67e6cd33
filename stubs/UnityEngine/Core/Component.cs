// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (engine): lifecycle state, coroutines, messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
        }

        public Transform transform
        {
            get { return gameObjectRef.transformRef; }
        }

        /// <summary>
        /// Read-only in this stub, while Unity's Component.tag also has a setter.
        /// </summary>
        public string tag
        {
            get { return gameObjectRef.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObjectRef.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObjectRef.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObjectRef.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectRef.GetComponentsInChildren<T>(false);
        }

        public void SendMessage(string methodName)
        {
            gameObjectRef.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObjectRef.SendMessage(methodName, value);
        }

        public void BroadcastMessage(string methodName)
        {
            gameObjectRef.BroadcastMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            gameObjectRef.BroadcastMessage(methodName, parameter);
        }

    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        /// <summary>
        /// Internal in this stub, while Unity's Behaviour.isActiveAndEnabled is public.
        /// </summary>
        internal bool isActiveAndEnabled
        {
            get { return enabledFlag && !destroyed && gameObjectRef.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = Messages.CallRoutine(this, methodName);
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, c => c.routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, c => c == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, c => c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.Stop(this, c => true);
        }
    }
}
