// Stand-in for UnityEngine.Resources and TextAsset (engine): text files from the output's Resources folder, registered prefabs, blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset()
        {
            data = new byte[0];
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public static class Resources
    {
        internal static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Action<GameObject>> prefabBuilders = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject);
            GameObject prefab = wantsPrefab ? Prefab(path) : null;
            if (prefab != null)
            {
                return prefab;
            }
            string key = path + "|" + type.FullName;
            Object found;
            if (cache.TryGetValue(key, out found))
            {
                return found;
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string file = FindFile(path);
                if (file != null)
                {
                    found = new TextAsset(File.ReadAllBytes(file));
                }
                else if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            if (found == null)
            {
                // A path that matches nothing gives a blank placeholder here, which is cached
                // under the path: an empty prefab when Object or GameObject is asked for, or a new
                // instance of any other type. Unity returns null instead. Here only TextAsset,
                // abstract and component types give null.
                found = Placeholder(wantsPrefab ? typeof(GameObject) : type, path);
            }
            if (found != null)
            {
                found.name = LastSegment(path);
                cache[key] = found;
            }
            return found;
        }

        static string LastSegment(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        static string FindFile(string path)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path.Replace('/', Path.DirectorySeparatorChar)) ?? "");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = LastSegment(path);
            string[] files = Directory.GetFiles(dir, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta", StringComparison.Ordinal))
                {
                    return f;
                }
            }
            return File.Exists(Path.Combine(dir, name)) ? Path.Combine(dir, name) : null;
        }

        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab))
            {
                return prefab;
            }
            Action<GameObject> build;
            if (!prefabBuilders.TryGetValue(path, out build))
            {
                return null;
            }
            prefab = CreatePrefab(path);
            bool was = Engine.buildingPrefab;
            Engine.buildingPrefab = true;
            try
            {
                build(prefab);
            }
            finally
            {
                Engine.buildingPrefab = was;
            }
            return prefab;
        }

        internal static GameObject CreatePrefab(string path)
        {
            bool was = Engine.buildingPrefab;
            Engine.buildingPrefab = true;
            GameObject go = new GameObject(LastSegment(path));
            Engine.buildingPrefab = was;
            prefabs[path] = go;
            return go;
        }

        static Object Placeholder(Type type, string path)
        {
            if (type == typeof(GameObject))
            {
                return CreatePrefab(path);
            }
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            try
            {
                return (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return (Object)RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in prefabs.Values)
            {
                Engine.DestroyNow(go);
            }
            foreach (Object o in cache.Values)
            {
                o.destroyed = true;
            }
            prefabs.Clear();
            prefabBuilders.Clear();
            cache.Clear();
        }
    }
}
