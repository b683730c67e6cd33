/*
 * Holds an enabled flag plus a game ID and API key for each of three stores, read from and written
 * to a data store under separate per-store keys.
 */
using System;

namespace PriveTec.Configuration.Externals
{
    public class SWRVEConfiguration
    {
        public SWRVEConfiguration()
        {
        }

        public bool Enabled { get; set; }

        public SWRVEStoreConfiguration iOS { get; set; }

        public SWRVEStoreConfiguration Amazon { get; set; }

        public SWRVEStoreConfiguration Google { get; set; }

        /// <summary>
        /// Reports only the flag, not the per-store IDs or keys.
        /// </summary>
        public override string ToString()
        {
            return String.Format("SWRVE Enabled: {0}", Enabled);
        }

        /// <summary>
        /// Always builds three new store objects, so missing keys give empty strings rather than
        /// null objects.
        /// </summary>
        public virtual void Deserialize(IDataStore meta)
        {
            Enabled = meta["SWRVE.Enabled"].ToBoolean();

            iOS = new SWRVEStoreConfiguration
            {
                GameID = meta["SWRVE.iOS.GameID"],
                ApiKey = meta["SWRVE.iOS.ApiKey"]
            };

            Amazon = new SWRVEStoreConfiguration
            {
                GameID = meta["SWRVE.Amazon.GameID"],
                ApiKey = meta["SWRVE.Amazon.ApiKey"]
            };

            Google = new SWRVEStoreConfiguration
            {
                GameID = meta["SWRVE.Google.GameID"],
                ApiKey = meta["SWRVE.Google.ApiKey"]
            };
        }

        /// <summary>
        /// iOS, Amazon and Google must all be non-null, as they are after Deserialize; otherwise
        /// writing throws.
        /// </summary>
        public virtual void Serialize(IDataStore meta)
        {
            meta["SWRVE.Enabled"] = Enabled.ToString();

            meta["SWRVE.iOS.GameID"] = iOS.GameID;
            meta["SWRVE.iOS.ApiKey"] = iOS.ApiKey;

            meta["SWRVE.Amazon.GameID"] = Amazon.GameID;
            meta["SWRVE.Amazon.ApiKey"] = Amazon.ApiKey;

            meta["SWRVE.Google.GameID"] = Google.GameID;
            meta["SWRVE.Google.ApiKey"] = Google.ApiKey;
        }
    }
}
