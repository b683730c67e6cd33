/*
 * Holds a settable current locale, raises LocaleChanged with a LocaleDefinition, lists the
 * supported locales and returns text for a string key.
 */
using System;
using System.Collections.Generic;

namespace PriveTec
{
    namespace Localisation
    {
        public interface ILocalisationService
        {
            LocaleDefinition CurrentLocale { get; set; }

            event System.Action<LocaleDefinition> LocaleChanged;
            ICollection<LocaleDefinition> SupportedLocales { get; }

            string GetText(string key);
        }
    }
}
