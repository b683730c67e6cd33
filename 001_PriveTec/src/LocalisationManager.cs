using System.Linq;
using PriveTec.Localisation;
using PriveTec.Localisation.Services;
using UnityEngine;

/// <summary>
/// The current language as the game uses it (a Locale, or its lower-case code as a file suffix),
/// kept by LocalisationService. The default language is the service's first supported locale.
/// </summary>
public class LocalisationManager
{
    public static readonly LocalisationManager Instance = new LocalisationManager();

    public Locale GetCurrentLocale()
    {
        return LocaleUtils.GetLocaleByExtension(GetCurrentLocaleAsString());
    }

    public string GetCurrentLocaleAsString()
    {
        return LocalisationService.Instance.CurrentLocale.UniqueIdentifier.ToLowerInvariant();
    }

    public bool CurrentLocaleIsDefault()
    {
        return LocalisationService.Instance.CurrentLocale == DefaultLocale();
    }

    /// <summary>
    /// The STType components are told when this changes the language.
    /// </summary>
    public void SetLanguageToDefault()
    {
        if (!CurrentLocaleIsDefault())
        {
            LocalisationService.Instance.CurrentLocale = DefaultLocale();
            foreach (STType listener in Object.FindObjectsOfType<STType>())
            {
                listener.OnLanguageChanged();
            }
        }
    }

    public void BroadcastOnLocalisedAssetsUpdatedMessage()
    {
        foreach (STType listener in Object.FindObjectsOfType<STType>())
        {
            listener.OnLocaliasedAssetsUpdated();
        }
    }

    private static LocaleDefinition DefaultLocale()
    {
        return LocalisationService.Instance.SupportedLocales.First();
    }
}
