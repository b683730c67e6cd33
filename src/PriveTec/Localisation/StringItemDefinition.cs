/*
 * One localised string: a lookup key and its translations, keyed by locale UniqueIdentifier. The
 * constructor creates the dictionary empty.
 */
using System;
using System.Collections.Generic;

namespace PriveTec.Localisation
{
    [Serializable]
    public class StringItemDefinition
    {
        public string Key;
        public Dictionary<string, string> Translations;

        public StringItemDefinition()
        {
            Translations = new Dictionary<string, string>();
        }

        public override string ToString()
        {
            return Key;
        }
    }
}
