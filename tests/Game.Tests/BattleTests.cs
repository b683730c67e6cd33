using System.Linq;
using UnityEngine;
using Xunit;

// Story battles on the battle scene of the player's table, driven by touches through the TouchController.
public class BattleTests : EngineTest
{
    // Boots to the main menu and opens chapter 1's first battle (scene 1) as GameData.GoToNextScene does after the comic.
    static void OpenBattle(int chapter = 0, int scene = 1)
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        AppController.Instance.GoToScene(chapter, scene);
        Assert.True(EngineHost.RunUntil(() => StartTests.On("BattleScene"), 600));
    }

    // A tap (touch begun and ended) on the named object, seen through the camera its touches are taken from.
    static void Tap(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, name);
        TouchBasic touch = go.GetComponent<TouchBasic>();
        Camera cam = touch != null && touch._associatedCamera != null ? touch._associatedCamera : CameraInstance_UI.Instance.GetCamera();
        Vector3 s = cam.WorldToScreenPoint(go.transform.position);
        EngineHost.Touch(0, new Vector2(s.x, s.y), TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, new Vector2(s.x, s.y), TouchPhase.Ended);
        EngineHost.Step();
    }

    [Fact]
    public void TheBattleSetsUpTheChaptersTeamsAndTappingARangerOffersItsMoves()
    {
        OpenBattle();
        EngineHost.Step(120);

        BattleScene battle = BattleScene.Instance;
        Assert.Equal(new[] { "green", "red" }, battle._rangers.Select(r => r.name).OrderBy(n => n));
        Assert.Equal(new[] { "vivex", "vivex" }, battle._foderEnemies.Select(e => e.name));
        Assert.All(battle._rangers, r => Assert.Equal("Holder_Rangers", r.transform.parent.name));
        Assert.All(battle._rangers, r => Assert.Equal(1f, r.GetComponent<BattleCharacter>().GetHealthT()));
        Assert.Equal(RangerTurn.State.ChooseRanger, RangerTurn.Instance._state);

        Tap("hpBar_ranger_red");
        EngineHost.Step(60);
        Assert.Equal("red", battle.GetChosenRanger().name);
        Assert.Equal(RangerTurn.State.ChooseMove, RangerTurn.Instance._state);
        Assert.Equal(4, Object.FindObjectsOfType<SymbolButton>().Length);
    }
}
