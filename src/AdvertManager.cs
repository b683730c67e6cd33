using UnityEngine;

using System;
using System.Collections.Generic;
using AdColony;

public class AdvertManager : MonoBehaviour {
    public static string AppID = "YOUR_ADCOLONY_APP_ID";
    public static string DefaultZoneID = "YOUR_ADCOLONY_ZONE_ID";

    private float _minDaysBeforeFirstAdvert = 2;
    private float _minMinutesBetweenAdverts = 30;

    //Used to reference earned/preroll Interstitial Ads
    private InterstitialAd _Advert;

    /// <summary>
    /// Runs before Start, so the Amazon IDs are in place before ConfigureAds uses them.
    /// </summary>
    void Awake()
    {
       string appId = Application.identifier.ToString();
       
       // For an Amazon build (with different App ID and Bundle Name), do this:
       if( appId.Contains("amazon"))
       {
           AppID = "YOUR_AMAZON_ADCOLONY_APP_ID";
           DefaultZoneID = "YOUR_AMAZON_ADCOLONY_ZONE_ID";
       }
        
    }

    //Subscribe to OnRequestInterstitial action with anonymous delegate
    void Start()
    {
        // Called for its side effect: on first run it stores now as the install date that starts
        // the grace period.
        GetStartDate();

        DontDestroyOnLoad(this); //This will persist between scene loads
        
        // Handlers are attached before ConfigureAds runs, since configuration completion triggers
        // the first request.
        Ads.OnRequestInterstitial += delegate (InterstitialAd ad)
        {
            Debug.Log("**** AdvertManager : OnRequestInterstitial ****");
            _Advert = ad;
        };
        
        
        Ads.OnExpiring += delegate (InterstitialAd ad)
        {
            Debug.Log("**** AdvertManager : OnExpiring ****");
            // An expiring advert is replaced by requesting the same zone again.
            Ads.RequestInterstitialAd(ad.ZoneId, null);
        };
        
        //Subscribe to OnClosed action, hide our ad view, and immediately play a new ad
        Ads.OnClosed += delegate (InterstitialAd ad)
        {
            Debug.Log("**** AdvertManager : OnClosed ****");
            // Cleared so PlayAd reports no advert until the replacement request completes.
            _Advert = null; //Nullify ad since it is no longer valid
            Ads.RequestInterstitialAd(ad.ZoneId, null);
        };

        //Subscribe to OnConfigurationCompleted action and request a new interstitial on completion
        Ads.OnConfigurationCompleted += delegate (List<Zone> zones)
        {
            Debug.Log("**** AdvertManager : OnConfigurationCompleted ****");
            RequestAd();
        };
        
        this.ConfigureAds();
    }


    private void ConfigureAds()
    {
        Debug.Log("**** AdvertManager : Configure ADC SDK ****");
        //Create any desired app options to set and arrange them as desired
        AppOptions options = new AppOptions();
        options.UserId = "foo"; //User ID option is used for cross-dev user counts
        options.AdOrientation = AdOrientationType.AdColonyOrientationLandscape;
        options.SetOption("test_key", "Happy Fun Time!"); //Sets a custom variable key and value in the AppOptions
        
        string[] zoneIds = { DefaultZoneID };
        Ads.Configure(AppID, options, zoneIds);
    }

	private void RequestAd()
	{
		Debug.Log("**** AdvertManager : Request Ad ****");
		// NOTE:  All AdOptions default to false, so we really only specify when we
		// actually want to show one of the popups.
        AdOptions adOptions = new AdOptions();
        adOptions.ShowPrePopup=false;
		adOptions.ShowPostPopup=false;
		Ads.RequestInterstitialAd(DefaultZoneID,adOptions);
   }

	// Called by script attached to GameObject in arena.
    public bool PlayAd(AdvertZones zone)
    {
        Debug.Log("**** AdvertManager : PlayAd Zone entered [ " + zone + " ] ****");

        // Availability is checked first because CanAdvertBePlayed records LastAdvertTime whenever
        // it returns true.
        if(!IsAdvertAvailable())
        {
            return false;
        }

        if( !CanAdvertBePlayed() )
        {
            return false;
        }

        Debug.Log("**** AdvertManager : PlayAd ****");
        // _Advert stays set until OnClosed clears it.
        Ads.ShowAd(_Advert);
        PR_Analytics.Instance.AdvertShownEvent(zone.ToString());

        return true;
    }

    public bool IsAdvertAvailable()
    {
        return !(_Advert == null);
    }

    /// <summary>
    /// Dates are stored and parsed with the current culture's date format.
    /// </summary>
    DateTime GetStartDate()
    {
        DateTime startDate;

        if(PlayerPrefs.HasKey("DateInitialized"))
        {
            startDate = Convert.ToDateTime(PlayerPrefs.GetString("DateInitialized"));
        }
        else
        {
            startDate = DateTime.Now;
            PlayerPrefs.SetString("DateInitialized", startDate.ToString());
        }

        return startDate;
    }

    float GetDaysSince(DateTime previousTime)
    {
        return (float)DateTime.Now.Subtract(previousTime).TotalDays;
    }

    float GetMinutesSince(DateTime previousTime)
    {
        return (float)DateTime.Now.Subtract(previousTime).TotalMinutes;
    }

    bool CanAdvertBePlayed()
    {
        // Don't show anything at all if the user has already purchased.
        if(AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"))
        {
            return false;
        }

        // Run through logic here to see if we can play an advert
        try
        {
            // Remote values override the defaults of 2 days and 30 minutes and stay in the fields;
            // a parse failure is logged and keeps the earlier value, and a failed days value also
            // skips the minutes key.
            if(STRemoteConfig.instance.isReady)
            {
                if(STRemoteConfig.instance.configVars.ContainsKey("Adverts.MinDaysBeforeFirstAd"))
                {
                    string remoteConfigDaysToFirstAd = STRemoteConfig.instance.configVars["Adverts.MinDaysBeforeFirstAd"];
                    _minDaysBeforeFirstAdvert = float.Parse(remoteConfigDaysToFirstAd);
                    Debug.Log("Remote Config Advert days changed to : " + remoteConfigDaysToFirstAd);
                }
                if(STRemoteConfig.instance.configVars.ContainsKey("Adverts.MinMinutesBetweenAds"))
                {
                    string remoteConfigMinutesBetweenAds = STRemoteConfig.instance.configVars["Adverts.MinMinutesBetweenAds"];
                    _minMinutesBetweenAdverts = float.Parse(remoteConfigMinutesBetweenAds);
                    Debug.Log("Remote Config Advert Minutes changed! " + remoteConfigMinutesBetweenAds);
                }
            }
        }
        catch(Exception ex)
        {
            Debug.LogException(ex);
        }

        // E.g. installed 1.5 days ago with the default 2 days gives false.
        if(GetDaysSince(GetStartDate()) < _minDaysBeforeFirstAdvert)
        {
            return false;
        }
        
        // With no previous advert only the grace period applies.
        if(PlayerPrefs.HasKey("LastAdvertTime"))
        {
            DateTime lastAdvertTime = Convert.ToDateTime(PlayerPrefs.GetString("LastAdvertTime"));
            if(GetMinutesSince(lastAdvertTime) < _minMinutesBetweenAdverts)
            {
                return false;
            }
        }

        DateTime nowTime = DateTime.Now;
        // Stamping here means every true result counts as a shown advert.
        PlayerPrefs.SetString("LastAdvertTime", nowTime.ToString());

        return true;
    }
    
    private static AdvertManager _instance;
    public static AdvertManager Instance
    {
        get {
            if(_instance == null)
            {
                // Found once and cached; logs an error and returns null while no AdvertManager
                // exists.
                _instance = FindObjectOfType<AdvertManager>();
            }

            if(_instance == null)
            {
                Debug.LogError("No AdvertManager Script in scene! tried to get an Instance of it");
            }

            return _instance;
        }
    }

}
