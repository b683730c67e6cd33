/*
 * Checks services that run beside the screens. Most tests boot through ServiceTests.Boot, then
 * trigger a service by a direct call, a SendMessage to its handler object or a changed preference.
 * They step frames and assert on what the host's stubs record: tagged events, shown messages,
 * opened addresses, dimensions and log lines. The poller tests start a local lookup server on a
 * free loopback port and write its address into the remote config. They sleep briefly each frame
 * while waiting for the answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using LocalyticsUnity;
using PriveTec.Core;
using PriveTec.Localisation.Services;
using PriveTec.UI;
using PriveTec.Utils;
using ProfileLookup;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The services beside the screens: analytics, deep links, marketing messages, the installed-apps poller, the
// localised bundles at boot, the review prompt, haptics and the language, as the player's table joins them.
public class ServicesTests : EngineTest
{
    /// <summary>
    /// PlayerPrefs key under which the time of the last marketing message is stored and read back.
    /// </summary>
    const string MessageDate = "LAST_MARKETING_MESSAGE_DATE_TIME";

    static Swrve.SwrveSDK Sdk
    {
        get { return SwrveComponent.Instance.SDK; }
    }

    static int FreePort()
    {
        // Binding port 0 lets the system choose a free port. The listener is stopped so the lookup
        // server can bind that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // Points the poller at this machine's port (the player reads the address from Data/RemoteConfig.xml) and polls every
    // refreshMs.
    static string PointPollerAt(int port, int refreshMs)
    {
        // Casts to the concrete config type to write its variables, which throws
        // InvalidCastException if another implementation is registered. The address combines the
        // loopback host, the port and the profile-lookup path.
        RemoteConfigS3 config = (RemoteConfigS3)ServiceContainer.GetService<IRemoteConfig>();
        config.configVars[LocalyticsProperties.EndpointURLID] = "http://127.0.0.1:" + port + "/profile-lookup/";
        config.configVars[LocalyticsProperties.EndpointRefreshID] = refreshMs.ToString();
        // Returns the address so the caller can start the server on the same one.
        return config.configVars[LocalyticsProperties.EndpointURLID];
    }

    static bool Polled(Func<bool> condition)
    {
        // Sleeps 2 ms each frame so the server's thread can answer, with 2500 as the RunUntil
        // limit.
        return EngineHost.RunUntil(() => { Thread.Sleep(2); return condition(); }, 2500);
    }

    [Fact]
    public void GoingOnInAChapterReportsTheSceneToLocalyticsAndSwrveAndCountsItInThePrefs()
    {
        ServiceTests.Boot();
        (GameData.Instance._currentChapter, GameData.Instance._currentScene) = (0, 0);

        GameData.Instance.GoToNextScene();

        Assert.Contains(Localytics.TaggedEvents, e => e.Name == "progress.scene.reached" && e.Attributes["Scene Name"] == "chapter0_scene1");
        Assert.Contains(Sdk.NamedEvents, e => e.Name == "PowerRangers.SceneReached" && e.Payload["sceneName"] == "chapter0_scene1");
        Assert.Equal(1, PlayerPrefs.GetInt("NumberOfScenesFinished"));
        // The scene counter is kept both in PlayerPrefs and as an application-scope profile
        // attribute stored as a long.
        Assert.Equal(1L, Localytics.ProfileAttributes[(Localytics.ProfileScope.Application, "NumberOfScenesFinished")]);
        Assert.Contains("[Log] [Localytics] event progress.scene.reached {Scene Name=chapter0_scene1}", EngineHost.Log);
        Assert.Contains("[Log] [Swrve] event PowerRangers.SceneReached {sceneName=chapter0_scene1}", EngineHost.Log);
    }

    [Fact]
    public void ABuyDeepLinkBuysOnlyBehindThePassedGateAndUnpaidShowsTheFailure()
    {
        ServiceTests.Boot();

        GameObject.Find("DeepLinksHandler").SendMessage("OnDeepLinks", "app://buyiap/anything");
        EngineHost.Step();
        // No message box before the gate is passed; after the swipe, the failure text must appear
        // within 60 frames and nothing counts as bought.
        Assert.False(UIManager.Instance.HasModule("MessageBox"));
        ServiceTests.Swipe(UnityEngine.Object.FindObjectOfType<ParentGate>());

        Assert.True(EngineHost.RunUntil(() => UIManager.Instance.HasModule("MessageBox"), 60));
        Assert.Equal(Strings.Instance.GetString("U_STR_PURCHASE_FAILED"), UnityEngine.Object.FindObjectOfType<MessageBox>()._messageText.text);
        Assert.False(AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"));
    }

    [Fact]
    public void DeepLinksReadCommandBaseAndPairsAndLeaveUnknownOrBareLinksToTheLog()
    {
        ServiceTests.Boot();
        IDeepLinkSystem links = ServiceContainer.GetService<IDeepLinkSystem>();
        // Reads the private parameters field by reflection, since the parsed link does not expose
        // them.
        FieldInfo parameters = typeof(DeepLink).GetField("_params", BindingFlags.NonPublic | BindingFlags.Instance);

        // The link parses to command restorepurchases and base "base". The pairs a=1 and b=2 are
        // kept, and the bare "c" with no '=' is dropped.
        DeepLinksParameters read = (DeepLinksParameters)parameters.GetValue(links.Parse("app://restorepurchases/base?a=1&b=2&c"));
        Assert.Equal(("restorepurchases", "base"), (read.Command, read.Base));
        Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "b", "2" } }, read);

        GameObject handler = GameObject.Find("DeepLinksHandler");
        // A bare restore link runs the restore. A link without a scheme, and one whose command
        // differs only in case, are both logged as invalid, and neither opens a gate.
        handler.SendMessage("OnDeepLinks", "app://restorepurchases/");
        handler.SendMessage("OnDeepLinks", "no-scheme");
        handler.SendMessage("OnDeepLinks", "app://ShowProduct/com.example.game");
        EngineHost.Step();

        Assert.Equal(1, Localytics.Dismissals);
        Assert.Contains("[Log] DeepLinkRestore - Restore", EngineHost.Log);
        Assert.Contains("[Error] Invalid Deep Link [no-scheme]", EngineHost.Log);
        Assert.Contains("[Error] Invalid Deep Link [app://ShowProduct/com.example.game]", EngineHost.Log);
        Assert.False(UIManager.Instance.HasModule("ParentGate"));
    }

    [Fact]
    public void ACampaignsMessageShowsItsButtonOpensTheUrlGateAndPassingItOpensTheUrl()
    {
        // The campaign is registered before boot, so the message handler finds it when the menu
        // comes up.
        Swrve.SwrveSDK.AddCampaign("STExternals.TryShowMessage", "Offer", "URL_http://127.0.0.1/offer");
        ServiceTests.Boot();

        Assert.True(EngineHost.RunUntil(() => UIManager.Instance.HasModule("SwrveMessageDummyUI"), 120));
        Assert.Equal(new[] { "Offer" }, Sdk.ShownMessages);
        // The stored time must parse and lie within the last minute, showing the message's time
        // was saved when it appeared.
        Assert.True(DateTime.TryParse(PlayerPrefs.GetString(MessageDate), out DateTime shown) && DateTime.Now - shown < TimeSpan.FromMinutes(1));
        // The tap on the message's button closes it and opens the address gate; nothing opens
        // until the swipe.
        ServiceTests.Tap(new Vector2(960f, 340f));
        EngineHost.Step();
        Assert.False(UIManager.Instance.HasModule("SwrveMessageDummyUI"));
        GoToUrlGate gate = UnityEngine.Object.FindObjectOfType<GoToUrlGate>();
        Assert.Empty(EngineHost.OpenedUrls);

        ServiceTests.Swipe(gate);

        Assert.Equal(new[] { "http://127.0.0.1/offer" }, EngineHost.OpenedUrls);
        Assert.False(UIManager.Instance.HasModule("GoToUrlGate"));
    }

    [Fact]
    public void AMessageIsAskedForOnlyWhenTheLastWasShownMoreThan48HoursAgoOrNeverReadably()
    {
        // Each case stores a last-shown time, adds a fresh message handler, runs 70 frames and
        // destroys it. A 47-hour-old time asks nothing, a 49-hour-old one asks, and an unreadable
        // one asks too.
        new GameObject("externals").AddComponent<STExternalsInit>();
        foreach ((string last, bool asked) in new[] { (DateTime.Now.AddHours(-47).ToString(), false), (DateTime.Now.AddHours(-49).ToString(), true), ("not a date", true) })
        {
            PlayerPrefs.SetString(MessageDate, last);
            GameObject handler = new GameObject("handler");
            handler.AddComponent<SwrveMessageHandler>();
            EngineHost.Step(70);
            UnityEngine.Object.Destroy(handler);

            Assert.Equal(asked, Sdk.NamedEvents.Any(e => e.Name == "STExternals.TryShowMessage"));
            // Clearing the recorded events keeps one case's request from counting in the next.
            Sdk.NamedEvents.Clear();
        }
    }

    [Fact]
    public void TheLookupServerAnswersThePollerWithTheProfilesInstalledAppsForDimension19()
    {
        StartTests.Boot();
        // A refresh of 100000 ms leaves the first poll as the only one during the test. Dimension
        // 19 keeps the server's answer after the server is disposed.
        using (ProfileLookupServer.Start(PointPollerAt(FreePort(), 100000)))
        {
            Assert.True(Polled(() => Localytics.CustomDimensions.ContainsKey(19)));
        }

        Assert.Equal("12345", Localytics.CustomDimensions[19]);
        Assert.Contains("[Log] [Localytics] dimension 19 = 12345", EngineHost.Log);
        // A successful lookup also refreshes the inbox at least once.
        Assert.True(Localytics.InboxRefreshes > 0);
    }

    [Fact]
    public void WithTheServerDownThePollerLogsAndPollsAgainAndJoinsEveryInstalledApp()
    {
        StartTests.Boot();
        int port = FreePort();
        string lookup = PointPollerAt(port, 50);

        // With no server, a 50 ms refresh must log the missing key at least twice, proving the
        // poller keeps trying, and the dimension stays unset.
        Assert.True(Polled(() => EngineHost.Log.Count(l => l == "[Error] Localytics Endpoint - Key Not Found: " + LocalyticsProperties.InstalledAppsKey) >= 2));
        Assert.False(Localytics.CustomDimensions.ContainsKey(19));

        // Adds 678 to the organisation-scope installed-apps set. Once the server answers, the
        // dimension joins 12345 and 678 with a comma.
        Localytics.AddProfileAttributesToSet(LocalyticsProperties.InstalledAppsKey, new long[] { 678 }, Localytics.ProfileScope.Organization);
        using (ProfileLookupServer.Start(lookup))
        {
            Assert.True(Polled(() => Localytics.CustomDimensions.ContainsKey(19)));
        }
        Assert.Equal("12345,678", Localytics.CustomDimensions[19]);
    }

    [Fact]
    public void ASavedLocaleWithoutACachedBundleBootsInTheDefaultLanguage()
    {
        // A French locale is saved with no cached bundle for it. Boot falls back to English,
        // rewrites the saved locale and does not load assets from the cache.
        PlayerPrefs.SetString(LocalisationService.LocalePrefKey, "FR");

        ServiceTests.Boot();

        Assert.Equal(Locale.EN, LocalisationManager.Instance.GetCurrentLocale());
        Assert.Equal("EN", PlayerPrefs.GetString(LocalisationService.LocalePrefKey));
        Assert.False(AssetBundleHandler.Instance.IsLoadingAssetsFromCache());
    }

    [Fact]
    public void TheMainMenuAsksTheStoreForItsReviewPrompt()
    {
        ServiceTests.Boot();
        EngineHost.Step();

        // One frame on the main menu is enough for exactly one review request.
        Assert.Equal(1, StoreReview.ReviewPrompt.Requests);
    }

    [Fact]
    public void TouchFeedbackClicksTheVibratorOnlyWithHapticsOnAndADeviceThatVibrates()
    {
        ServiceTests.Boot();
        FieldInfo haptics = typeof(AndroidHapticController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        // Clearing the private singleton makes the next touch feedback create a new controller,
        // which reads the vibration support flag again.
        haptics.SetValue(null, null);

        AppController.Instance.TouchFeedback(true);
        Assert.Equal(0, Android.HapticController.KeyClicks);

        haptics.SetValue(null, null);
        Android.HapticController.DeviceSupportsVibration = true;
        // With vibration supported, one click is recorded. After the haptic preference is
        // disabled, the count stays at 1 without clearing the singleton.
        AppController.Instance.TouchFeedback(true);
        Assert.Equal(1, Android.HapticController.KeyClicks);

        st.PrivetecPrefs.SetValue(st.PrefTypes.ST_ANDROID_HAPTIC_FEEDBACK_STATUS, st.PrefSettings.DISABLED);
        AppController.Instance.TouchFeedback(true);
        Assert.Equal(1, Android.HapticController.KeyClicks);
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("[Error] Failed to load audio file"));
    }

    [Fact]
    public void TheConsolesSetLangTranslatesTheTextsOnScreenAndIsSaved()
    {
        ServiceTests.Boot();
        Text credits = new GameObject("credits").AddComponent<Text>();
        // Pairs the text with a string id through TranslateUIText; the frame that follows lets the
        // component start.
        credits.gameObject.AddComponent<TranslateUIText>()._translationPairs = new List<TranslationPair> { new TranslationPair { stringID = "U_STR_CREDITS", textScript = credits } };
        EngineHost.Step();

        // The console command changes the text on screen at once and saves the locale; going back
        // to the default restores the English text.
        ConsoleView.ExecuteCommand("set_lang", "FR");
        Assert.Equal("Crédits", credits.text);
        Assert.Equal("FR", PlayerPrefs.GetString(LocalisationService.LocalePrefKey));

        LocalisationManager.Instance.SetLanguageToDefault();
        Assert.Equal("Credits", credits.text);
    }
}
