// Stand-in for the AdColony SDK (ads): configuration completes at once with one zone per id; no advert is ever filled or shown.
using System;
using System.Collections.Generic;

namespace AdColony
{
    public enum AdOrientationType
    {
        AdColonyOrientationLandscape
    }

    public class AppOptions
    {
        public string UserId;
        public AdOrientationType AdOrientation;
        public void SetOption(string key, string value)
        {
        }
    }

    public class AdOptions
    {
        public bool ShowPrePopup;
        public bool ShowPostPopup;
    }

    public class Zone
    {
        public string Identifier;
    }

    public class InterstitialAd
    {
        public string ZoneId;
    }

    public static class Ads
    {
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<InterstitialAd> OnClosed;
        public static event Action<List<Zone>> OnConfigurationCompleted;

        public static void Configure(string appId, AppOptions options, string[] zoneIds)
        {
            List<Zone> zones = new List<Zone>();
            foreach (string id in zoneIds)
            {
                zones.Add(new Zone { Identifier = id });
            }
            OnConfigurationCompleted?.Invoke(zones);
        }

        /// <summary>
        /// Requests nothing, so OnRequestInterstitial never fires, unlike the AdColony SDK, which
        /// loads an ad and raises that event.
        /// </summary>
        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
        }

        public static void ShowAd(InterstitialAd ad)
        {
        }
    }
}
