/*
 * String-to-string store with keyed get and set, plus enumeration of every stored pair.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PriveTec
{
    public interface IDataStore
    {
        string this[string key] { get; set; }
        IEnumerable<KeyValuePair<string, string>> Items { get; }
    }
}
