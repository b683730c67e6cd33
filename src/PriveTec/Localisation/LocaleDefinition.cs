/*
 * An immutable description of one supported language: unique identifier, Unity language, display
 * name and culture codes. ToString returns the display name.
 */
using UnityEngine;

namespace PriveTec.Localisation
{
    public class LocaleDefinition
    {
        public readonly string UniqueIdentifier;
        public readonly SystemLanguage SystemLanguage;
        public readonly string LanguageString;
        public readonly string[] Locales;

        public LocaleDefinition(string uniqueIdentifier, SystemLanguage systemLanguage, string languageString, string[] locales)
        {
            this.UniqueIdentifier = uniqueIdentifier;
            this.SystemLanguage = systemLanguage;
            this.LanguageString = languageString;
            this.Locales = locales;
        }

        public override string ToString()
        {
            return LanguageString;
        }

        /// <summary>
        /// Builds a new instance on every read, so two reads are different objects under reference
        /// comparison, which is what CurrentLocale's setter uses.
        /// </summary>
        public static LocaleDefinition Default
        {
            get
            {
                return new LocaleDefinition(
                    "EN",
                    SystemLanguage.English,
                    "English",
                    new string[] { "en-US", "en-GB", "en-IE" });
            }
        }
    }
}
