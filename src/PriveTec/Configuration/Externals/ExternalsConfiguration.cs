/*
 * Groups the three external-service settings, each read from the same store during construction.
 * The private setters keep them fixed afterwards, so later store changes need a new instance.
 */
namespace PriveTec.Configuration.Externals
{
    public class ExternalsConfiguration
    {
        public ExternalsConfiguration(IDataStore store)
        {
            SWRVE = new SWRVEConfiguration();
            SWRVE.Deserialize(store);

            Facebook = new FacebookConfiguration();
            Facebook.Deserialize(store);

            AppsFlyer = new AppsFlyerConfiguration();
            AppsFlyer.Deserialize(store);
        }

        public SWRVEConfiguration SWRVE
        {
            get;
            private set;
        }

        public FacebookConfiguration Facebook
        {
            get;
            private set;
        }

        public AppsFlyerConfiguration AppsFlyer
        {
            get;
            private set;
        }
    }
}
