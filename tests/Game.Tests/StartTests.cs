/*
 * Boots the game from its first scene through the engine host and checks what the player meets on
 * the way to the main menu. The tests cover the services registered on boot, the analytics profile
 * data, the save file, the chapter panels, skipping the splash with a touch and the rejection of
 * invalid scene requests. Boot and On are internal helpers, and each wait uses RunUntil bounded by
 * an update count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LocalyticsUnity;
using PriveTec.Core;
using PriveTec.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start as the player runs it: GameLoader's setup, the splash, the loading screen and the main menu.
public class StartTests : EngineTest
{
    // Boots the game as the player does; each test stands for a fresh launch (EngineTest).
    internal static void Boot(System.Action registerMore = null)
    {
        StartScenes.Register();
        // Extra registrations run after the start scenes are registered and before the boot, so
        // they are in place when the first scene loads.
        registerMore?.Invoke();
        EngineHost.Boot(typeof(GameLoader).Assembly, StartScenes.FirstScene);
    }

    internal static bool On(string scene)
    {
        return SceneManager.GetActiveScene().name == scene;
    }

    static string SaveFile
    {
        get { return Application.persistentDataPath + "/stSavedGamesTest_14.gd"; }
    }

    [Fact]
    public void TheBootReachesTheMainMenuWithItsServicesAndOnePanelPerChapter()
    {
        Boot();
        Assert.True(EngineHost.RunUntil(() => On("MainMenu"), 600));
        EngineHost.Step(2);

        Assert.True(ServiceContainer.GetService<IRemoteConfig>() as RemoteConfigS3);
        Assert.True(ServiceContainer.GetService<IAppStoreHandler>() as AppStoreHandler);
        Assert.True(ServiceContainer.GetService<IDeepLinkSystem>() as DeepLinkSystem);
        Assert.False(string.IsNullOrEmpty(Localytics.CustomerId));
        Assert.Equal(new long[] { 12345 }, (HashSet<long>)Localytics.ProfileAttributes[(Localytics.ProfileScope.Organization, LocalyticsProperties.InstalledAppsKey)]);
        // The boot writes the save file at the path SaveFile builds.
        Assert.True(File.Exists(SaveFile));
        Assert.False(AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"));
        Assert.Single(Object.FindObjectsOfType<PRSlidingArenaPanel>());
        PRSlidingPanel[] panels = Object.FindObjectsOfType<PRSlidingPanel>();
        Assert.Equal(7, GameData.Instance._appDetails.chapters.Count);
        Assert.Equal(7, panels.Length);
        // Seven panels, one per chapter; five are premium and still locked, in line with the
        // unpurchased unlock checked above.
        Assert.Equal(5, panels.Count(p => p.IsPremium() && p.IsLocked()));
    }

    [Fact]
    public void ATapDuringTheHoldEndsTheSplashEarly()
    {
        Boot();
        // After 90 updates the splash is still showing, so the tap lands during the hold.
        EngineHost.Step(90);
        Assert.True(On(StartScenes.FirstScene));

        EngineHost.Touch(0, new Vector2(100f, 100f), TouchPhase.Began);
        Assert.True(EngineHost.RunUntil(() => On("LoadingScreen"), 60));
    }

    // A fader set to no fade-up time clears the screen at once and lets touches through.
    [Fact]
    public void AScreenFaderWithNoFadeUpTimeLeavesTouchesOn()
    {
        GameObject camera = new GameObject("UI Camera");
        // The object stays inactive while both components are added and fadeUpTime is set, because
        // Unity defers their Awake and OnEnable until activation; the fader therefore starts with
        // a zero fade-up time.
        camera.SetActive(false);
        camera.AddComponent<TouchController>();
        camera.AddComponent<ScreenFader>().fadeUpTime = 0f;
        camera.SetActive(true);
        EngineHost.Step();
        Assert.False(TouchController.Instance.TouchesAreDisabled());
    }

    [Fact]
    public void GoToSceneWithAnInvalidChapterOrSceneLogsAndChangesNothing()
    {
        Boot();
        Assert.True(EngineHost.RunUntil(() => On("MainMenu"), 600));
        GameData game = GameData.Instance;
        int chapter = game._currentChapter;
        int scene = game._currentScene;
        int launched = game.data.progress.GetMostRecentChapterLaunched();
        // Deleting the save file lets the last check show that none of the rejected calls wrote a
        // new save.
        File.Delete(SaveFile);

        // Three calls with chapter 7, scene 7 and chapter -1; each must be rejected with its own
        // error line and leave the progress unchanged.
        AppController.Instance.GoToScene(7, 0);
        AppController.Instance.GoToScene(0, 7);
        AppController.Instance.GoToScene(-1, 0);
        EngineHost.Step();

        Assert.Equal(3, EngineHost.Log.Count(line => line.StartsWith("[Error] GameData.GoToScene - Invalid Parameters")));
        Assert.Equal(chapter, game._currentChapter);
        Assert.Equal(scene, game._currentScene);
        Assert.Equal(launched, game.data.progress.GetMostRecentChapterLaunched());
        Assert.False(File.Exists(SaveFile));
        Assert.True(On("MainMenu"));
    }
}
