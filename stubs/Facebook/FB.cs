// Stand-in for the Facebook SDK (Facebook.Unity, app-event attribution): Init completes at once; ActivateApp is counted; nothing is sent.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        // Record, read by tests.
        public static int ActivateAppCalls { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            ActivateAppCalls++;
        }

        public static void ClearForTest()
        {
            ActivateAppCalls = 0;
        }
    }
}
