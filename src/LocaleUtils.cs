/*
 * Maps the four supported Locale values to two-letter lowercase codes and back. The two switches
 * must stay in step. Unmatched input logs an error and returns a fallback value instead of
 * throwing: an empty string, or Locale.INVALID.
 */
using UnityEngine;

public static class LocaleUtils
{
    public static string GetLocaleExtention( Locale locale )
    {
        switch ( locale )
        {
        case Locale.EN:
            return "en";
        case Locale.FR:
            return "fr";
        case Locale.DE:
            return "de";
        case Locale.ES:
            return "es";
        default:
            Debug.LogError( "Asked for invalid Locale in GetLocaleExtention() : " + locale );
            return string.Empty;
        }
    }

    public static Locale GetLocaleByExtension( string locale )
    {
        switch ( locale )
        {
        case "en":
            return Locale.EN;
        case "fr":
            return Locale.FR;
        case "de":
            return Locale.DE;
        case "es":
            return Locale.ES;
        // Matching is exact and case-sensitive, so "EN", "" or null all end up here.
        default:
            Debug.LogError( "Asked for invalid Locale in GetLocaleByExtension() : " + locale );
            return Locale.INVALID;
        }
    }
}
