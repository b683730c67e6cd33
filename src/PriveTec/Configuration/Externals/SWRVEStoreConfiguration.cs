/*
 * Plain pair holding one store's game ID and API key, with a ToString that prints both.
 */
using System;

namespace PriveTec.Configuration.Externals
{
    public class SWRVEStoreConfiguration
    {
        public SWRVEStoreConfiguration() { }
        public string GameID { get; set; }
        public string ApiKey { get; set; }

        public override string ToString()
        {
            return String.Format("GameID: {0} ApiKey: {1}", GameID, ApiKey);
        }
    }
}
