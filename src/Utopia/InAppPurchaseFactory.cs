namespace Utopia
{
    /// <summary>
    /// The game's purchasing system: Unity IAP, initialised when first asked for.
    /// </summary>
    public static class InAppPurchaseFactory
    {
        private static IInAppPurchase _instance;

        public static IInAppPurchase Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InAppPurchaseUnityIAP();
                    _instance.Init();
                }
                return _instance;
            }
        }
    }
}
