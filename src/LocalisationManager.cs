using System.Linq;
using PriveTec.Localisation;
using PriveTec.Localisation.Services;
using UnityEngine;

/// <summary>
/// The current language as the game uses it (a Locale, or its lower-case code as a file suffix),
/// kept by LocalisationService. The default language is the service's first supported locale.
/// The STType components are told whenever the service's language changes.
/// </summary>
public class LocalisationManager
{
    public static readonly LocalisationManager Instance = new LocalisationManager();

    private LocalisationService _service;

    private LocalisationService Service
    {
        get
        {
            if (_service != LocalisationService.Instance)
            {
                _service = LocalisationService.Instance;
                _service.LocaleChanged += locale => BroadcastOnLanguageChangedMessage();
            }
            return _service;
        }
    }

    public Locale GetCurrentLocale()
    {
        return LocaleUtils.GetLocaleByExtension(GetCurrentLocaleAsString());
    }

    public string GetCurrentLocaleAsString()
    {
        return Service.CurrentLocale.UniqueIdentifier.ToLowerInvariant();
    }

    public bool CurrentLocaleIsDefault()
    {
        return Service.CurrentLocale == DefaultLocale();
    }

    public void SetLanguageToDefault()
    {
        Service.CurrentLocale = DefaultLocale();
    }

    private void BroadcastOnLanguageChangedMessage()
    {
        foreach (STType listener in Object.FindObjectsOfType<STType>())
        {
            listener.OnLanguageChanged();
        }
    }

    public void BroadcastOnLocalisedAssetsUpdatedMessage()
    {
        foreach (STType listener in Object.FindObjectsOfType<STType>())
        {
            listener.OnLocaliasedAssetsUpdated();
        }
    }

    private LocaleDefinition DefaultLocale()
    {
        return Service.SupportedLocales.First();
    }
}
