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
        public Dictionary<string, string> Options { get; } = new Dictionary<string, string>();

        public void SetOption(string key, string value)
        {
            Options[key] = value;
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

        private static readonly List<string> requestedZones = new List<string>();

        // Records, read by tests.
        public static string AppId { get; private set; }
        public static AppOptions Options { get; private set; }
        public static IReadOnlyList<string> RequestedZones { get { return requestedZones; } }

        public static void Configure(string appId, AppOptions options, string[] zoneIds)
        {
            AppId = appId;
            Options = options;
            List<Zone> zones = new List<Zone>();
            foreach (string id in zoneIds)
            {
                zones.Add(new Zone { Identifier = id });
            }
            OnConfigurationCompleted?.Invoke(zones);
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            requestedZones.Add(zoneId);
        }

        public static void ShowAd(InterstitialAd ad)
        {
        }

        // Test hook: drops the records and every handler the game attached.
        public static void ClearForTest()
        {
            requestedZones.Clear();
            AppId = null;
            Options = null;
            OnRequestInterstitial = null;
            OnExpiring = null;
            OnClosed = null;
            OnConfigurationCompleted = null;
        }
    }
}
