using System.Linq;
using UnityEngine;
using Xunit;

// The main menu's chapter carousel, driven by touches through the TouchController.
public class MainMenuTests : EngineTest
{
    // Menu item of the chapter panel the carousel is on (item 0 is the arena, chapter i is item i + 1).
    static int CurrentItem()
    {
        return Object.FindObjectsOfType<PRSlidingPanel>().Single(p => p.IsCurrentItem()).GetMenuIndex();
    }

    static void Touch(float x, TouchPhase phase, float dx = 0f)
    {
        EngineHost.Touch(0, new Vector2(x, 540f), phase, new Vector2(dx, 0f));
        EngineHost.Step();
    }

    [Fact]
    public void TheChapterSwipedToIsWhereTheNextMainMenuOpens()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        // The screen fader keeps touches off while the menu fades in (1 s).
        EngineHost.Step(60);
        Assert.Equal(1, CurrentItem());

        // A slow drag of one panel width (about 920 of 1920 pixels) to the left, then release.
        Touch(1400f, TouchPhase.Began);
        for (float x = 1370f; x >= 470f; x -= 30f)
        {
            Touch(x, TouchPhase.Moved, -30f);
        }
        Touch(470f, TouchPhase.Ended);
        EngineHost.Step(90);
        Assert.Equal(2, CurrentItem());

        AppController.Instance.GoToMainMenu();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("LoadingScreen"), 5));
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        EngineHost.Step(60);
        Assert.Equal(2, CurrentItem());
    }

    [Fact]
    public void ATapOnTheCurrentChapterFadesOutAndLaunchesItsNextScene()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        EngineHost.Step(60);

        Touch(960f, TouchPhase.Began);
        Touch(960f, TouchPhase.Ended);
        Assert.True(EngineHost.RunUntil(() => StartTests.On("ComicMovieScene"), 120));
        Assert.Equal(0, GameData.Instance._currentChapter);
        Assert.Equal(0, GameData.Instance._currentScene);
    }
}
