using System.Globalization;
using UnityEngine;

namespace PriveTec.Localisation
{
    // This class exists to make it easier to unit test systems that rely on culture information
    public class AndroidCultureProvider : ICultureProvider
    {
        public CultureInfo CurrentCulture
        {
            get
            {
                // The fallback returned when anything below throws.
                CultureInfo cultureInfo = new CultureInfo("en");

                try
                {
                    // The using blocks release the JNI references to the Java Locale objects.
                    using (AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale"))
                    {
                        using (AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault"))
                        {
                            string currentLanguage = obj_Locale.Call<string>("getLanguage");
                            string currentCountry = obj_Locale.Call<string>("getCountry");

                            // The country can be empty. Then only the language is used, e.g. "fr"
                            // rather than "fr-FR".
                            if (string.IsNullOrEmpty(currentCountry))
                            {
                                cultureInfo = new CultureInfo(currentLanguage);
                            }
                            else
                            {
                                // Joins language and country, e.g. "en" and "US" give "en-US".
                                cultureInfo = new CultureInfo(string.Format("{0}-{1}", currentLanguage, currentCountry));
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception from the Java calls or from building the CultureInfo is logged
                    // here. The fallback is then returned.
                    UnityEngine.Debug.unityLogger.LogError(Services.LocalisationService.LocalisationLogChannel, string.Format("AndroidLocaleProvider::GetLocaleID - An exception occured trying to get Android locale with message '{0}'.", e.Message));
                    UnityEngine.Debug.unityLogger.LogException(e);
                }

                return cultureInfo;
            }
        }
    }

    // The AOT compiler doesn't support external methods (?!?!)
    // So this implementation provider can't be used yet because we don't have a workaround
    public class IOSCultureProvider : ICultureProvider
    {
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "_GetCurrentLanguage")]
        private static extern string _GetCurrentLanguage();

        public CultureInfo CurrentCulture
        {
            get
            {
                // The native string must be a name CultureInfo accepts, or the constructor throws.
                return new CultureInfo(_GetCurrentLanguage());
            }
        }
    }

    // This allows us to run against the .NET handling because Unity will always the same logic as the machine they're running on
    public class NET46CultureProvider : ICultureProvider
    {
        public CultureInfo CurrentCulture
        {
            get
            {
                // Uses the culture of the running .NET process.
                return System.Globalization.CultureInfo.CurrentCulture;
            }
        }
    }
}
