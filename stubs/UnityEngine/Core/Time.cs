// Stand-in for UnityEngine.Time (engine): a fixed 1/60 s frame step scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly this long, and realtimeSinceStartup advances by it too; Unity
        /// measures real elapsed time instead.
        /// </summary>
        internal const float Step = 1f / 60f;
        static double clock;
        static double realClock;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time
        {
            get { return (float)clock; }
        }

        internal static double exactTime
        {
            get { return clock; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)realClock; }
        }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step;
            deltaTime = Step * timeScale;
            clock += deltaTime;
            realClock += Step;
        }

        internal static void Clear()
        {
            clock = 0;
            realClock = 0;
            frameCount = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}
