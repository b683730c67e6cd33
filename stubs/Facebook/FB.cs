// Stand-in for the Facebook SDK (Facebook.Unity, app-event attribution): Init completes at once; nothing is sent.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }
    }
}
