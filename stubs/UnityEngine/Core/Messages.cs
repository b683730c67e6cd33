// Stand-in for the engine's message dispatch (engine internals): finds and calls script methods by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool, Type), MethodInfo> cache = new Dictionary<(Type, string, bool, Type), MethodInfo>();
        const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static MethodInfo Find(Type type, string name, bool hasArg, Type argType)
        {
            var key = (type, name, hasArg, argType);
            MethodInfo found;
            if (cache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo none = null;
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        none = m;
                    }
                    else if (hasArg && ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType)))
                    {
                        found = m;
                    }
                }
                if (found == null)
                {
                    found = none;
                }
            }
            cache[key] = found;
            return found;
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
        {
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, false, null);
            return m == null ? null : Invoke(mb, m, null);
        }

        internal static IEnumerator CallRoutine(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, false, null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            return Invoke(mb, m, null) as IEnumerator;
        }

        static bool SendTo(GameObject go, string name, object value, bool hasArg)
        {
            bool received = false;
            if (!go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                {
                    continue;
                }
                MethodInfo m = Find(mb.GetType(), name, hasArg, value == null ? null : value.GetType());
                if (m != null)
                {
                    received = true;
                    Invoke(mb, m, value);
                }
            }
            return received;
        }

        internal static void Send(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
        {
            if (!SendTo(go, name, value, hasArg) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static void Broadcast(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
        {
            if (!BroadcastTo(go.transformRef, name, value, hasArg) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + name + " has no receiver!");
            }
        }

        static bool BroadcastTo(Transform t, string name, object value, bool hasArg)
        {
            bool received = SendTo(t.gameObject, name, value, hasArg);
            foreach (Transform child in t.children.ToArray())
            {
                received |= BroadcastTo(child, name, value, hasArg);
            }
            return received;
        }
    }
}
