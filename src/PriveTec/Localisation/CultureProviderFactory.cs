/*
 * Returns a new AndroidCultureProvider on every call, whatever platform the code runs on.
 */
using PriveTec.Localisation;

namespace PriveTec.Localisation
{
    public static class CultureProviderFactory
    {
        public static ICultureProvider Construct()
        {
            return new AndroidCultureProvider();
        }
    }
}
