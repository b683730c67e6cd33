// Stand-in for the engine's device services (Java bridge, Handheld, SystemInfo): there is no Java here, no movie and no vibration; calls answer blank values and let the game go on.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        // A Java object asked for comes back as another blank stand-in, so chained calls do not fail;
        // every other answer is the type's default (false, 0, null).
        protected static T Blank<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("");
            }
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Blank<T>();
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
            return Blank<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Blank<T>();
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
