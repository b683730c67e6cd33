// Stand-in for the engine's Instantiate (engine internals): deep copy of a hierarchy, its components and their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcRoot = original as GameObject ?? (original is Component ? ((Component)original).gameObjectRef : null);
            if (srcRoot == null)
            {
                // An object with no GameObject, such as a ScriptableObject, gets a shallow
                // memberwise copy in this stub, so its lists and arrays stay shared with the
                // original, whereas Unity's Instantiate rebuilds the serialized data and gives the
                // copy its own.
                Object copy = (Object)MemberwiseCopy(original);
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            Engine.suspend++;
            GameObject root;
            try
            {
                root = Shell(srcRoot, null, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    CopyFields(p.Key, p.Value, map);
                }
                root.name = srcRoot.name + "(Clone)";
                if (placed)
                {
                    root.transformRef.position = position;
                    root.transformRef.rotation = rotation;
                }
            }
            finally
            {
                Engine.suspend--;
            }
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static object MemberwiseCopy(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            if (src.transformRef is RectTransform)
            {
                go.AddComponent(typeof(RectTransform));
            }
            go.tag = src.tag;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transformRef] = go.transformRef;
            Transform st = src.transformRef;
            Transform t = go.transformRef;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            pairs.Add(new KeyValuePair<Component, Component>(st, t));
            if (parent != null)
            {
                t.parentRef = parent;
                parent.children.Add(t);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                Engine.ComponentAdded(copy);
            }
            foreach (Transform child in st.children)
            {
                Shell(child.gameObject, t, map, pairs);
            }
            return go;
        }

        /// <summary>
        /// Gathers every instance field declared below the engine base classes, private and
        /// [NonSerialized] ones included, so clones here also take fields that Unity's Instantiate
        /// leaves at their initial values, since Unity copies only serialized fields (public ones
        /// or those marked [SerializeField]).
        /// </summary>
        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (!fieldCache.TryGetValue(type, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type k = type; k != null && k != typeof(Object) && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Transform); k = k.BaseType)
                {
                    list.AddRange(k.GetFields(Flags));
                }
                fields = list.ToArray();
                fieldCache[type] = fields;
            }
            return fields;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            Behaviour b = src as Behaviour;
            if (b != null)
            {
                ((Behaviour)dst).enabledFlag = b.enabledFlag;
            }
            CopyFields((object)src, dst, map);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = f.GetValue(src);
                if (Copied(v))
                {
                    f.SetValue(dst, Value(v, map));
                }
            }
        }

        // Like the engine's serialisation: other objects (dictionaries, delegates, plain classes) keep the copy's own constructor value.
        static bool Copied(object v)
        {
            if (v == null || v is string || v is Object || v.GetType().IsValueType || v.GetType().IsArray)
            {
                return true;
            }
            Type type = v.GetType();
            return type.IsGenericType ? type.GetGenericTypeDefinition() == typeof(List<>) : type.IsSerializable && !(v is Delegate) && type.Assembly != typeof(object).Assembly;
        }

        static object Value(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            object mapped;
            if (map.TryGetValue(v, out mapped))
            {
                return mapped;
            }
            Type type = v.GetType();
            Delegate call = v as Delegate;
            if (call != null && call.Target != null && map.TryGetValue(call.Target, out mapped))
            {
                // A listener wired to a part of the original (a button's onClick) calls that part of the copy.
                return Delegate.CreateDelegate(type, mapped, call.Method);
            }
            if (v is Object || !Copied(v))
            {
                return v;
            }
            if (type.IsArray)
            {
                Array src = (Array)v;
                Array copy = (Array)src.Clone();
                map[v] = copy;
                if (!type.GetElementType().IsValueType)
                {
                    for (int i = 0; i < src.Length; i++)
                    {
                        copy.SetValue(Value(src.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (object item in src)
                {
                    copy.Add(Value(item, map));
                }
                return copy;
            }
            object clone = MemberwiseCopy(v);
            map[v] = clone;
            CopyFields(v, clone, map);
            return clone;
        }
    }
}
