/*
 * Maps one external service's five settings to and from prefixed keys in a data store.
 */
namespace PriveTec.Configuration.Externals
{
    public class AppsFlyerConfiguration
    {
        public AppsFlyerConfiguration()
        {
        }

        public bool Enabled { get; set; }

        public string DevKey { get; set; }

        public string IOSAppID { get; set; }

        public string AmazonAppID { get; set; }

        public string GoogleAppID { get; set; }

        /// <summary>
        /// Missing keys give empty strings and Enabled false; Enabled is true only for "true" in
        /// any letter case.
        /// </summary>
        public virtual void Deserialize(IDataStore meta)
        {
            Enabled = meta["AppsFlyer.Enabled"].ToBoolean();
            DevKey = meta["AppsFlyer.DevKey"];
            IOSAppID = meta["AppsFlyer.iOSAppID"];
            AmazonAppID = meta["AppsFlyer.AmazonAppID"];
            GoogleAppID = meta["AppsFlyer.GoogleAppID"];
        }

        public virtual void Serialize(IDataStore meta)
        {
            // bool.ToString writes "True" or "False", which ToBoolean reads back as the same
            // value.
            meta["AppsFlyer.Enabled"] = Enabled.ToString();
            meta["AppsFlyer.DevKey"] = DevKey;
            meta["AppsFlyer.iOSAppID"] = IOSAppID;
            meta["AppsFlyer.AmazonAppID"] = AmazonAppID;
            meta["AppsFlyer.GoogleAppID"] = GoogleAppID;

        }
    }
}
