/*
 * Reads the string-table XML into a dictionary keyed by item key. Each Item carries a Key
 * attribute and Locale children, and each Locale has its own Key attribute and the translated
 * text.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PriveTec.Localisation;
using UnityEngine;

namespace PriveTec.Localisation.Serialization
{
    public class StringItemDeserializer : MonoBehaviour
    {
        public static Dictionary<string, StringItemDefinition> Deserialize(MemoryStream stream)
        {
            var items = new Dictionary<string, StringItemDefinition>();

            using (XmlReader reader = XmlReader.Create(stream, XmlExtensions.ReaderSettings))
            {
                if (reader.IsStartElement("Items") && !reader.IsEmptyElement)
                {
                    reader.ReadStartElement("Items");
                    while (reader.IsStartElement("Item"))
                    {
                        StringItemDefinition item = ReadItem(reader);
                        // A repeated item key replaces the earlier item rather than failing.
                        items[item.Key] = item;
                    }

                    reader.ReadEndElement();
                }
            }

            return items;
        }

        static StringItemDefinition ReadItem(XmlReader reader)
        {
            StringItemDefinition item = new StringItemDefinition();
            // The attribute is read before ReadStartElement moves past the start tag. A missing
            // Key gives null, which the dictionary indexer in Deserialize rejects.
            item.Key = reader.GetAttribute("Key");

            reader.ReadStartElement("Item");
            while (reader.IsStartElement("Locale"))
            {
                string key = reader.GetAttribute("Key");
                reader.ReadStartElement("Locale");
                // If one item repeats a locale key, the last text wins.
                item.Translations[key] = reader.ReadString();
                reader.ReadEndElement();
            }

            reader.ReadEndElement();
            return item;
        }
    }
}
