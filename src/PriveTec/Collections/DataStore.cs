/*
 * String-to-string store in which reading a missing key gives an empty string instead of throwing,
 * and writing adds or replaces the value.
 */
using System.Collections.Generic;

namespace PriveTec.Collections
{
    public class DataStore : IDataStore
    {
        private Dictionary<string, string> meta = new Dictionary<string, string>();

        public DataStore()
        {
        }

        public string this[string key]
        {
            get
            {
                string value = string.Empty;

                if (meta.TryGetValue(key, out value))
                    return value;

                return string.Empty;
            }

            set { meta[key] = value; }
        }

        /// <summary>
        /// Exposes the live dictionary, so writing to the store while enumerating this throws.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Items { get { return meta; } }

        public void Clear()
        {
            meta.Clear();
        }
    }
}
