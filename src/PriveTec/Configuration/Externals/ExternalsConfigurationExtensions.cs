/*
 * Builds a new externals configuration from the app configuration's current values on every call.
 */
namespace PriveTec.Configuration.Externals
{
    public static class ExternalsConfigurationExtensions
    {
        public static ExternalsConfiguration GetExternalsConfiguration(this AppConfiguration cfg)
        {
            return new ExternalsConfiguration(cfg);
        }
    }
}
