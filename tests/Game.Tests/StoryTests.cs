/*
 * Boots to the main menu and drives the chapter carousel, the movies, the corner buttons and saved
 * progress. It taps scene objects through the camera of the touch controller, or calls GameData's
 * scene steps directly. Tests relaunch to check what was written to the save. MarkOwnedForTest
 * supplies ownership of the premium product, and a final test runs the player as a separate
 * process to see the back key end it.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The main menu's jobs and the story's movies, from the player's table: chapters, movies, corner buttons, saved progress.
public class StoryTests : EngineTest
{
    // A finger down and up on an object's collider, through the camera of the scene's touch controller.
    internal static void Tap(GameObject target)
    {
        // The first of the controller's ordered cameras maps the object's world position to a
        // screen point; depth is dropped. The ten frames after release let the tap's effect start.
        Camera camera = Object.FindObjectOfType<TouchController>()._orderedSceneCameras[0];
        Vector3 point = camera.WorldToScreenPoint(target.transform.position);
        EngineHost.Touch(0, new Vector2(point.x, point.y), TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, new Vector2(point.x, point.y), TouchPhase.Ended);
        EngineHost.Step(10);
    }

    static void BootToMainMenu()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        // The screen fader keeps touches off while the menu fades in.
        EngineHost.Step(60);
    }

    static PRSlidingPanel Chapter(int chapter)
    {
        // A panel's menu index is its chapter plus one; Single throws unless exactly one panel
        // matches.
        return Object.FindObjectsOfType<PRSlidingPanel>().Single(p => p.GetMenuIndex() == chapter + 1);
    }

    static void GoToChapter(int chapter)
    {
        // Uses the same chapter-plus-one index and allows 90 frames for the slide.
        Object.FindObjectOfType<SlidingPanelMenu>().GoToMenuItemIndex(chapter + 1);
        EngineHost.Step(90);
    }

    static GameObject Corner(string button)
    {
        // Looks only at direct children of the menu buttons; a missing child makes gameObject
        // throw.
        return Object.FindObjectOfType<MenuButtons>().transform.Find(button).gameObject;
    }

    [Fact]
    public void TheFirstChapterPlaysItsMovieThenGoesThroughTheLoadingScreenToItsBattleAndTheProgressIsSaved()
    {
        BootToMainMenu();
        // Chapter 0's main image leads to the movie within 120 frames, then to the loading screen,
        // which is set to load the battle.
        Tap(Chapter(0).transform.Find("MainTexture").gameObject);
        Assert.True(EngineHost.RunUntil(() => StartTests.On("ComicMovieScene"), 120));
        Assert.True(EngineHost.RunUntil(() => StartTests.On("LoadingScreen"), 60));

        Assert.Equal("BattleScene", AppController.Instance.sceneToLoad);
        // After the relaunch, the save shows scene 1 of chapter 0 reached and recorded as the most
        // recent scene.
        Relaunch();
        Assert.True(SaveLoad.GetSavedGame().progress.HasReached(0, 1));
        Assert.Equal(1, GameData.Instance.data.progress.GetMostRecentSceneLaunched());
    }

    [Fact]
    public void ASubImageLaunchesTheMovieBeforeItsBattleAndTheSkipButtonGoesOn()
    {
        // Reaching scene 3 of chapter 0 before boot makes the chapter's sub images available.
        GameData.Instance.data.progress.SetReached(0, 3);
        BootToMainMenu();
        Tap(Chapter(0).transform.Find("SubImage2").gameObject);
        Assert.True(EngineHost.RunUntil(() => StartTests.On("ComicMovieScene"), 120));
        Assert.Equal(2, GameData.Instance._currentScene);

        EngineHost.Step();
        // The skip button moves the movie on from scene 2 to scene 3.
        Tap(GameObject.Find("NextSceneButton"));
        Assert.Equal(3, GameData.Instance._currentScene);
    }

    [Fact]
    public void ALockedChapterSpeaksItsLockedLineAndALockedPremiumOnePlaysItsPreview()
    {
        BootToMainMenu();
        GoToChapter(1);
        Tap(Chapter(1).transform.Find("MainTexture").gameObject);
        // A locked chapter only plays its locked line and stays on the menu.
        Assert.Equal("chapterLocked_en", Object.FindObjectOfType<VOManager>().GetComponent<AudioSource>().lastOneShot.name);
        Assert.True(StartTests.On("MainMenu"));

        GoToChapter(2);
        // Chapter 2's preview button plays the preview without the upsell; its main image opens
        // the upsell.
        Tap(Chapter(2).transform.Find("previewVideoButton").gameObject);
        Assert.Contains("[Log] Loading preview movie : Movies/Chapter3_Preview.mp4", EngineHost.Log);
        Assert.False(UIManager.Instance.HasModule("UpsellWindow"));
        Tap(Chapter(2).transform.Find("MainTexture").gameObject);
        Assert.True(UIManager.Instance.HasModule("UpsellWindow"));
        Assert.True(StartTests.On("MainMenu"));
    }

    [Fact]
    public void TheStoryStopsAtAnUnboughtPremiumChapterAndGoesOnOnceItIsOwned()
    {
        BootToMainMenu();
        GameData game = GameData.Instance;
        // Finishing chapter 1's scene 6 reaches chapter 2, the first premium one. Without
        // ownership the story returns to the menu, with chapter 2 recorded as the most recent
        // chapter.
        game._currentChapter = 1;
        game._currentScene = 6;
        game.GoToNextScene();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        Assert.True(game.data.progress.HasReached(2, 0));
        Assert.Equal(2, game.data.progress.GetMostRecentChapterLaunched());

        // Once the product is owned, the same step goes into chapter 2's movie within 5 frames.
        UnityPurchasing.MarkOwnedForTest("UnlockAllChaptes");
        game._currentChapter = 1;
        game._currentScene = 6;
        game.GoToNextScene();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("ComicMovieScene"), 5));
        Assert.Equal(2, game._currentChapter);

        // Past the last chapter: back to the menu, chapter 0 next.
        game._currentChapter = 6;
        game._currentScene = 6;
        game.GoToNextScene();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        Assert.Equal(0, game._currentChapter);
    }

    [Fact]
    public void TheNextSceneOfAChapterIsTheOneBeforeItsLastBattleReached()
    {
        // Runs without booting, calling GameData directly.
        GameData game = GameData.Instance;
        AppProgress progress = game.data.progress;
        game._currentChapter = 0;
        game._currentScene = 3;

        // Chapter 1 with nothing reached starts at 0. With scene 3 reached it gives 2, and with
        // scene 6 reached it gives 0 again.
        Assert.Equal(0, game.GetNextSceneForChapter(1));
        progress.SetReached(1, 3);
        Assert.Equal(2, game.GetNextSceneForChapter(1));
        progress.SetReached(1, 6);
        Assert.Equal(0, game.GetNextSceneForChapter(1));

        // The current chapter's unfinished battle is played again from the movie before it.
        Assert.Equal(2, game.GetNextSceneForChapter(0));
        // From scene 3 of the current chapter the answer is 2; from scene 4 it is 0.
        game._currentScene = 4;
        Assert.Equal(0, game.GetNextSceneForChapter(0));
    }

    [Fact]
    public void ChaptersUnlockWhenTheirFirstSceneIsReachedAndPremiumOnesOnlyWhenOwned()
    {
        // Reaching the first scene of chapters 1 and 2 unlocks chapter 1. Chapter 2 stays locked
        // until the product is owned.
        GameData.Instance.data.progress.SetReached(1, 0);
        GameData.Instance.data.progress.SetReached(2, 0);
        BootToMainMenu();
        GoToChapter(1);
        Assert.False(Chapter(1).IsLocked());
        GoToChapter(2);
        Assert.True(Chapter(2).IsLocked());

        UnityPurchasing.MarkOwnedForTest("UnlockAllChaptes");
        // The menu is reloaded so the panels read ownership again; chapter 3 stays locked because
        // it was never reached.
        AppController.Instance.GoToMainMenu();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        EngineHost.Step(60);
        GoToChapter(2);
        Assert.False(Chapter(2).IsLocked());
        GoToChapter(3);
        Assert.True(Chapter(3).IsLocked());
    }

    [Fact]
    public void TheMusicButtonMutesAndUnmutesAndTheChoiceIsKeptForTheNextLaunch()
    {
        BootToMainMenu();
        GameObject music = Corner("MusicButton(Clone)");
        AudioSnapshotManager snapshots = Object.FindObjectOfType<AudioSnapshotManager>();
        Tap(music);
        // Muting stores 1 in MusicStatus, activates the mute snapshot and swaps the button to its
        // OFF material.
        Assert.Equal(1, PlayerPrefs.GetInt("MusicStatus"));
        Assert.Same(snapshots._muteMusicSnapshot, snapshots._muteMusicSnapshot.audioMixer.activeSnapshot);
        Assert.StartsWith("MusicButton_OFF", music.GetComponent<Renderer>().material.name);
        // Saves PlayerPrefs before the relaunch so the choice is there at the next launch.
        PlayerPrefs.Save();

        EngineHost.PersistentDataPath = Application.persistentDataPath;
        Relaunch();
        AppController.Instance.GoToMainMenu();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        EngineHost.Step(60);
        // The relaunched menu builds a new button, so the reference is fetched again.
        music = Corner("MusicButton(Clone)");
        Assert.StartsWith("MusicButton_OFF", music.GetComponent<Renderer>().material.name);

        Assert.False(UIManager.Instance.HasModule("MessageBox"));
        Tap(music);
        // Unmuting stores 0 and shows a message box.
        Assert.Equal(0, PlayerPrefs.GetInt("MusicStatus"));
        Assert.Equal("Music is on again.", Object.FindObjectOfType<MessageBox>()._messageText.text);
        Assert.StartsWith("MusicButton_ON", music.GetComponent<Renderer>().material.name);
    }

    [Fact]
    public void TheRangersButtonShowsEachRangersSavedLevelUntilATap()
    {
        // 1.5 XP for green reads as level 2, while red, with no XP, shows empty text.
        GameData.Instance.data.rangerLevels.AddXP("green", 1.5f);
        BootToMainMenu();
        Tap(Corner("RangersButton(Clone)"));
        PRRangerXPOverlay overlay = Object.FindObjectOfType<PRRangerXPOverlay>();
        Assert.Equal("Level 2", overlay.transform.Find("green/LevelText").GetComponent<DynamicText>().text);
        Assert.Equal("", overlay.transform.Find("red/LevelText").GetComponent<DynamicText>().text);
        // The overlay keeps touches disabled until its background is tapped.
        Assert.True(TouchController.Instance.TouchesAreDisabled());

        EngineHost.Step(30);
        Tap(overlay.transform.Find("BackgroundOverlay").gameObject);
        EngineHost.Step(30);
        // The == null comparison uses Unity's equality, which is true once the overlay is
        // destroyed.
        Assert.True(overlay == null);
        Assert.False(TouchController.Instance.TouchesAreDisabled());
    }

    [Fact]
    public void AnUnreadableSaveFileGivesFreshProgressAndTheMenuStillOpens()
    {
        // Writes unreadable text at the save file's path before the relaunch. Progress comes back
        // fresh and the menu still opens with chapter 1 locked.
        File.WriteAllText(Application.persistentDataPath + "/stSavedGamesTest_14.gd", "not a save");
        Relaunch();
        BootToMainMenu();

        Assert.False(GameData.Instance.data.progress.HasReached(0, 1));
        Assert.True(Chapter(1).IsLocked());
    }

    [Fact]
    public void TheBackKeyOnTheMainMenuEndsTheProgram()
    {
        // Runs the player in its own process with this test's data folder and a script that
        // presses Escape, then waits 60.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "player.dll --data \"" + Application.persistentDataPath + "\" key Escape wait 60")
        {
            WorkingDirectory = System.AppContext.BaseDirectory,
            RedirectStandardOutput = true
        };
        using (Process player = Process.Start(start))
        {
            // ReadToEnd collects the whole output before waiting for exit. The missing done line
            // shows the run ended before the script finished.
            string output = player.StandardOutput.ReadToEnd();
            player.WaitForExit();
            Assert.Contains("Player hit android back button on Main menu to exit application", output);
            Assert.DoesNotContain("[player] done", output);
        }
    }
}
