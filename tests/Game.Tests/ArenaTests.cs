using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The arena: its menus from the main menu's arena panel, training, challenges, saved scores and adverts.
public class ArenaTests : EngineTest
{
    static void TouchAt(Vector2 point)
    {
        EngineHost.Touch(0, point, TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, point, TouchPhase.Ended);
        EngineHost.Step();
    }

    // A tap on the middle of the UI object of that name.
    static void Tap(string name)
    {
        TouchAt(GameObject.Find(name).transform.position);
    }

    // Boots to the main menu, swipes the carousel from chapter 1 back to the arena panel and taps it.
    static void OpenArenaMenu()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        EngineHost.Step(60);
        EngineHost.Touch(0, new Vector2(470f, 540f), TouchPhase.Began);
        EngineHost.Step();
        for (float x = 500f; x <= 1400f; x += 30f)
        {
            EngineHost.Touch(0, new Vector2(x, 540f), TouchPhase.Moved, new Vector2(30f, 0f));
            EngineHost.Step();
        }
        EngineHost.Touch(0, new Vector2(1400f, 540f), TouchPhase.Ended);
        EngineHost.Step(90);
        TouchAt(new Vector2(960f, 540f));
        EngineHost.Step();
    }

    [Fact]
    public void TheArenaPanelOpensTheTypeSelectWhoseFirstVisitSavesTheInstructionAndBackClosesIt()
    {
        OpenArenaMenu();
        Assert.True(UIManager.Instance.HasModule("amTypeSelect"));

        Tap("TrainingButton");
        Assert.True(UIManager.Instance.HasModule("amTrainingMode"));
        Assert.Equal(1, PlayerPrefs.GetInt("ST_TRAINING_MENU_PLAYED_INSTRUCTION_VO"));

        Tap("BackButton");
        Assert.False(UIManager.Instance.HasModule("amTrainingMode"));
        Tap("BackButton");
        Assert.False(UIManager.Instance.HasModule("amTypeSelect"));
    }
}
