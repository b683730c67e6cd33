/*
 * Writes StringItemDefinition collections in the Item/Locale attribute form that
 * StringItemDeserializer reads back.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PriveTec.Localisation.Serialization
{
    public class StringItemSerializer
    {
        public static void Serialize(ICollection<StringItemDefinition> items, string path)
        {
              // FileMode.Create makes a new file or truncates an existing one, so the previous
              // table is replaced.
              using (FileStream stream = File.Open(path, FileMode.Create, FileAccess.ReadWrite))
              {
                using (XmlWriter writer = XmlWriter.Create(stream, XmlExtensions.WriterSettings))
                {
                    writer.WriteElement("Items", () =>
                    {
                        foreach (var item in items)
                        {
                            Serialize(writer, item);
                        }
                    });
                }
              }
        }

        /// <summary>
        /// Writes one Item with the key as an attribute, and one Locale per translation with the
        /// locale identifier as an attribute and the text as content.
        /// </summary>
        static void Serialize(XmlWriter writer, StringItemDefinition item)
        {
            writer.WriteElement("Item", () =>
            {
                foreach (var localisedString in item.Translations)
                {
                    writer.WriteElement("Locale", () =>
                    {
                        writer.WriteValue(localisedString.Value);
                    },
                    new XmlExtensions.Attribute("Key", localisedString.Key));
                }
            },
            new XmlExtensions.Attribute("Key", item.Key));
        }
    }
}
