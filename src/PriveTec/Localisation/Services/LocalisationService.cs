/*
 * Loads the supported locales and the translated string table from Resources at initialization,
 * tracks the selected locale, and answers text lookups with fallbacks. OnInitialize runs
 * ReadLocales and then ReadTextStrings, picks the starting locale, and registers the set_lang,
 * get_lang and get_string console commands. GetText goes through GetValueFrom, which reads
 * currentLocale and locales[0], so it depends on OnInitialize having run. Changing CurrentLocale
 * saves the choice to PlayerPrefs and raises LocaleChanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using PriveTec;
using PriveTec.Core;
using PriveTec.Localisation;
using PriveTec.Localisation.Serialization;
using UnityEngine;

namespace PriveTec.Localisation.Services
{
    public sealed class LocalisationService : Singleton<LocalisationService>, ILocalisationService
    {
        /// <summary>
        /// Resources paths, without file extension, of the locale-list and string-table TextAssets.
        /// </summary>
        public const string SupportedLocalesPath = "Data/Localisation/Locales";
        public const string StringItemsPath = "Data/Localisation/Strings";
        /// <summary>
        /// PlayerPrefs key that keeps the selected locale's UniqueIdentifier between sessions.
        /// </summary>
        public const string LocalePrefKey = "LocalePrefKey";
        public const string LocalisationLogChannel = "Localisation";

        /// <summary>
        /// Never empty after ReadLocales, which falls back to LocaleDefinition.Default, so
        /// locales[0] is a valid default.
        /// </summary>
        List<LocaleDefinition> locales;
        /// <summary>
        /// Maps each item key to its StringItemDefinition, and is empty when the table could not be
        /// loaded.
        /// </summary>
        Dictionary<string, StringItemDefinition> textStrings;

        LocaleDefinition currentLocale;
        /// <summary>
        /// Only a different instance raises LocaleChanged, and is saved under LocalePrefKey.
        /// Listeners run before the log line.
        /// </summary>
        public LocaleDefinition CurrentLocale
        {
            get { return currentLocale; }
            set
            {
                if (currentLocale != value)
                {
                    currentLocale = value;
                    // The preference is written and saved before listeners run.
                    PlayerPrefs.SetString(LocalePrefKey, value.UniqueIdentifier);
                    PlayerPrefs.Save();
                    OnLocaleChanged(currentLocale);
                    UnityEngine.Debug.unityLogger.Log(LocalisationLogChannel, string.Format("LocalisationService::SetCurrentLocale - Setting Locale to '{0}'.", value.ToString()));
                }
            }
        }

        /// <summary>
        /// Raised only by the CurrentLocale setter. The locale chosen in OnInitialize is assigned
        /// to the field directly and does not raise it.
        /// </summary>
        public event Action<LocaleDefinition> LocaleChanged;

        public ICollection<LocaleDefinition> SupportedLocales
        {
            get { return locales; }
        }

        public string GetText(string key)
        {
            return GetValueFrom(key, textStrings);
        }

        /// <summary>
        /// Falls back in three steps: the current locale's text, then locales[0]'s text, then the
        /// key itself. An empty translation counts as missing. Example: 'menu.play' with FR lacking
        /// it and EN (listed first) holding 'Play' returns 'Play' after one warning; with neither,
        /// it returns 'menu.play'.
        /// </summary>
        string GetValueFrom(string key, Dictionary<string, StringItemDefinition> dictionary)
        {
            string value = string.Empty;

            StringItemDefinition item = null;
            if (dictionary.TryGetValue(key, out item))
            {
                if (item.Translations.TryGetValue(currentLocale.UniqueIdentifier, out value) && !string.IsNullOrEmpty(value))
                {
                    return value;
                }

                UnityEngine.Debug.unityLogger.LogWarning(LocalisationLogChannel, string.Format("LocalisationService::GetValueFrom - Cannot find StringItem value for '{0}' in locale '{1}'", key, currentLocale));

                string defaultLocaleUniqueIdentifier = locales[0].UniqueIdentifier;
                if (item.Translations.TryGetValue(defaultLocaleUniqueIdentifier, out value) && !string.IsNullOrEmpty(value))
                {
                    return value;
                }

                value = key;
            }
            else
            {
                // Unknown keys also return the key itself, after a warning.
                UnityEngine.Debug.unityLogger.LogWarning(LocalisationLogChannel, string.Format("LocalisationService::GetValueFrom - The key '{0}' does not exist in the localisation data set.", key));
                value = key;
            }

            return value;
        }

        protected override void OnInitialize()
        {
            locales = new List<LocaleDefinition>();
            textStrings = new Dictionary<string, StringItemDefinition>();

            ReadLocales();
            ReadTextStrings();

            // Keeps a locale set before initialization. Otherwise it takes the saved locale, else
            // the first supported locale. The device culture is not consulted here.
            if (currentLocale == null)
            {
                currentLocale = locales.Find(locale => locale.UniqueIdentifier == PlayerPrefs.GetString(LocalePrefKey)) ?? locales[0];
            }

            UI.ConsoleView.RegisterCommand("set_lang", (args) =>
            {
                if (args.Length == 0)
                {
                    UnityEngine.Debug.LogError("Please specify a language");
                    return;
                }

                string localeUniqueIdentifier = args[0];
                // Matches the identifier exactly and with case, and assigns through CurrentLocale
                // so the choice is saved and LocaleChanged fires.
                foreach (var locale in locales)
                {
                    if (locale.UniqueIdentifier == localeUniqueIdentifier)
                    {
                        CurrentLocale = locale;
                        return;
                    }
                }

                UnityEngine.Debug.LogErrorFormat("'{0}' is not a recognised locale.", localeUniqueIdentifier);
            });

            UI.ConsoleView.RegisterCommand("get_lang", (args) =>
            {
                UnityEngine.Debug.LogFormat("Current Locale: {0}", CurrentLocale);
            });

            UI.ConsoleView.RegisterCommand("get_string", (args) =>
            {
                // With no argument it lists every loaded key; with a key it prints each locale's
                // translation of it.
                if (args.Length == 0)
                {
                    UnityEngine.Debug.LogFormat("Strings Dataset:\n {0}", string.Join("\n", textStrings.Values.Select(item => item.Key).ToArray()));
                    return;
                }

                StringItemDefinition stringItem = null;
                if (textStrings.TryGetValue(args[0], out stringItem))
                {
                    UnityEngine.Debug.Log(string.Join("\n", stringItem.Translations.Select(item => string.Format("Locale: {0} Translation: {1}", item.Key, item.Value)).ToArray()));
                }
                else
                {
                    UnityEngine.Debug.LogErrorFormat("'{0}' is not a recognised localised string.", args[0]);
                }
            });

            base.OnInitialize();
        }

        void ReadLocales()
        {
            try
            {
                // Resources.Load returns null when no asset exists at the path, which leads to the
                // default locale.
                TextAsset localesData = Resources.Load<TextAsset>(SupportedLocalesPath);
                if (localesData != null)
                {
                    // Read the supported locales
                    using (MemoryStream stream = new MemoryStream(localesData.bytes))
                    {
                        locales = LocaleDeserializer.Deserialize(stream);
                    }

                    // A list with no Item entries still yields one usable locale.
                    if (locales.Count == 0)
                    {
                        locales.Add(LocaleDefinition.Default);
                    }
                }
                else
                {
                    // Create a default locale we can use this when none are defined
                    locales = new List<LocaleDefinition>() { LocaleDefinition.Default };
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.unityLogger.LogError(LocalisationLogChannel, string.Format("LocalisationManager::ReadLocales - An exception of type '{0}' occurred loading 'Data/Locales'", e.GetType()));
                UnityEngine.Debug.unityLogger.LogException(e);
                // Any failure, including a bad SystemLanguage name, replaces the whole list with
                // the default locale.
                locales = new List<LocaleDefinition>() { LocaleDefinition.Default };
            }
        }

        [Conditional("DEBUG")]
        void OutputLocales()
        {
            var sb = new StringBuilder();
            sb.AppendLine("LocalisationService::Supported Locales");
            foreach (var locale in locales)
            {
                sb.AppendLine(locale.ToString());
            }
            UnityEngine.Debug.unityLogger.Log(LocalisationLogChannel, sb.ToString());
        }

        void ReadTextStrings()
        {
            textStrings = ReadStringsFrom(StringItemsPath);
        }

        /// <summary>
        /// Returns a new dictionary in every case. A missing asset or a read failure gives an empty
        /// one, and GetText then returns keys unchanged.
        /// </summary>
        static Dictionary<string, StringItemDefinition> ReadStringsFrom(string path)
        {
            Dictionary<string, StringItemDefinition> stringItems = new Dictionary<string, StringItemDefinition>();

            try
            {
                TextAsset stringsData = Resources.Load<TextAsset>(StringItemsPath);
                if (stringsData != null)
                {
                    using (MemoryStream stream = new MemoryStream(stringsData.bytes))
                    {
                        stringItems = StringItemDeserializer.Deserialize(stream);
                    }
                }
                else
                {
                    // Something has gone wrong or we don't have any string resources to watch.
                    stringItems = new Dictionary<string, StringItemDefinition>();
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.unityLogger.LogError(LocalisationLogChannel, string.Format("LocalisationService::ReadStringsFrom - An exception of type '{0}' occurred loading '{1}'", e.GetType(), path));
                UnityEngine.Debug.unityLogger.LogException(e);
                stringItems = new Dictionary<string, StringItemDefinition>();
            }

            return stringItems;
        }

        void OnLocaleChanged(LocaleDefinition value)
        {
            // The null check skips the call when nothing has subscribed.
            if (LocaleChanged != null)
            {
                LocaleChanged(value);
            }
        }
    }
}
