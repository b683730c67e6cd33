/*
 * PrefTypes ends with INVALID_PREF, and PrefSettings defaults to ENABLED because that value is 0.
 */
namespace st
{
    public enum PrefTypes
    {
        ST_MORE_APPS_STATUS = 0,
        ST_IAPS_STATUS,
        ST_ANDROID_HAPTIC_FEEDBACK_STATUS,
        INVALID_PREF
    };
    public enum PrefSettings
    {
        ENABLED = 0,
        DISABLED
    };

}
