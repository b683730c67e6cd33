/*
 * Writes LocaleDefinition lists as the XML that LocaleDeserializer reads, and provides an equality
 * comparer for SystemLanguage values.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PriveTec.Localisation.Serialization
{
    public class SystemLanguageComparer : IEqualityComparer<UnityEngine.SystemLanguage>
    {
        /// <summary>
        /// A shared instance that compares enum values directly and hashes them to their underlying
        /// int, so it can key a Dictionary or HashSet of SystemLanguage.
        /// </summary>
        public static readonly SystemLanguageComparer Instance = new SystemLanguageComparer();

        public bool Equals(UnityEngine.SystemLanguage x, UnityEngine.SystemLanguage y)
        {
            return x == y;
        }
        public int GetHashCode(UnityEngine.SystemLanguage obj)
        {
            return (int)obj;
        }
    }

    public class LocaleSerializer
    {
        public static void Serialize(ICollection<LocaleDefinition> items, string path)
        {
            // XmlWriter.Create with a path creates the file or overwrites an existing one.
            using (XmlWriter writer = XmlWriter.Create(path, XmlExtensions.WriterSettings))
            {
                writer.WriteElement("Items", () =>
                {
                    foreach (var item in items)
                    {
                        writer.WriteElement("Item", () =>
                        {
                            writer.WriteElement("UniqueIdentifier", item.UniqueIdentifier);
                            writer.WriteElement("SystemLanguage", item.SystemLanguage.ToString());
                            writer.WriteElement("LanguageString", item.LanguageString);
                            // Locales are joined with commas, so a locale string that contains a
                            // comma comes back as two entries.
                            writer.WriteElement("Locales", string.Join(",", item.Locales));
                        });
                    }
                });
            }
        }
    }
}
