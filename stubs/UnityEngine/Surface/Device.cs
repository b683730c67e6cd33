// Stand-in for the engine's device services (Java bridge, Handheld, SystemInfo): there is no Java here and no movie; a call to a Java
// class with a plugin stand-in (stubs/Android) goes to that stand-in's method of the same name, any other call answers blank values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, object> plugins = new Dictionary<string, object>
        {
            { "com.privetec.nativeappstore.NativeAppStoreController", new Android.NativeAppStoreController() },
            { "com.st.haptic.HapticController", new Android.HapticController() }
        };

        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        // A Java object asked for comes back as a stand-in of the same class, so chained calls reach the same plugin;
        // every other answer without a plugin is the type's default (false, 0, null).
        protected T Answer<T>(string methodName, object[] args)
        {
            object answer = plugins.TryGetValue(className, out object plugin) ? plugin.GetType().GetMethod(methodName)?.Invoke(plugin, args) : null;
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(className);
            }
            return answer is T value ? value : default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Answer<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(fieldName, new object[0]);
        }
    }

    public enum FullScreenMovieControlMode
    {
        Full = 0
    }

    public static class Handheld
    {
        // The movie "ends" at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return true;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; } = "Android OS 8.0.0 / API-26";
    }
}
