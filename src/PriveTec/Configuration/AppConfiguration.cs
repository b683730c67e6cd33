/*
 * App settings store with read-only accessors for two keys; absent keys read as empty strings.
 */
using PriveTec.Collections;

namespace PriveTec.Configuration
{
    public class AppConfiguration : DataStore
    {
        public AppConfiguration() { }

        public string BundleId { get { return this["App.BundleId"]; } }


		public string AppStore { get { return this["App.AppStore"]; } }
    }
}
