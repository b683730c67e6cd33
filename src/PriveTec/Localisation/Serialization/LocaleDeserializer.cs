/*
 * Reads the supported-locales XML, an Items root holding Item elements, into LocaleDefinition
 * objects; it is the inverse of LocaleSerializer. Deserialize loops while the next element is an
 * Item, and ReadItem consumes one Item's four children in the order they are written.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PriveTec.Localisation;
using UnityEngine;

namespace PriveTec.Localisation.Serialization
{
    public class LocaleDeserializer : MonoBehaviour
    {
        public static List<LocaleDefinition> Deserialize(MemoryStream stream)
        {
            var definitions = new List<LocaleDefinition>();

            using (XmlReader reader = XmlReader.Create(stream, XmlExtensions.ReaderSettings))
            {
                // A missing or empty Items root yields an empty list rather than an error.
                if (reader.IsStartElement("Items") && !reader.IsEmptyElement)
                {
                    reader.ReadStartElement("Items");
                    while (reader.IsStartElement("Item"))
                    {
                        LocaleDefinition item = ReadItem(reader);
                        definitions.Add(item);
                    }

                    reader.ReadEndElement();
                }
            }

            return definitions;
        }

        static LocaleDefinition ReadItem(XmlReader reader)
        {
            reader.ReadStartElement("Item");
            string uniqueIdentifier = reader.ReadElement("UniqueIdentifier");
            // Enum.Parse needs an exact SystemLanguage name and throws for unknown text, which
            // aborts the whole read.
            SystemLanguage systemLanguage = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), reader.ReadElement("SystemLanguage"));
            string languageString = reader.ReadElement("LanguageString");
            // Splits on commas without trimming, so "en-US, en-GB" gives "en-US" and " en-GB".
            string[] localeStrings = reader.ReadElement("Locales").Split(new char[] { ',' });

            reader.ReadEndElement();
            return new LocaleDefinition(uniqueIdentifier, systemLanguage, languageString, localeStrings);
        }
    }
}
