using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The in-battle extras on the battle scene of the player's table: the pause menu and its buttons, the back key, the team
// combo and its tutorial, and the developer test scenes.
public class InBattleTests : EngineTest
{
    static string SaveFile
    {
        get { return Application.persistentDataPath + "/stSavedGamesTest_14.gd"; }
    }

    // Chapter 1's first battle, waiting for the player to pick a ranger.
    static BattleScene OpenFirstBattle()
    {
        BattlePlayer.Open(0, 1);
        Assert.True(EngineHost.RunUntil(() => RangerTurn.Instance._state == RangerTurn.State.ChooseRanger, 300));
        EngineHost.Step(60);
        return BattleScene.Instance;
    }

    // A menu button's tap, then the frames its slide takes.
    static void TapMenu(string button)
    {
        BattlePlayer.Tap(button);
        EngineHost.Step(20);
    }

    static void PressBack()
    {
        EngineHost.KeyDown(KeyCode.Escape);
        EngineHost.Step();
        EngineHost.KeyUp(KeyCode.Escape);
        EngineHost.Step();
    }

    static bool Paused
    {
        get { return TouchController.Instance.GetTouchState() == TouchController.TouchState.PAUSED && Time.timeScale == 0f; }
    }

    [Fact]
    public void ThePauseMenuStopsTheBattleResumesItReplaysItAndLeavesForTheMainMenuWithTheGameSaved()
    {
        BattleScene first = OpenFirstBattle();
        TapMenu("BurgerButton");
        Assert.True(Paused);
        Assert.True(GameObject.Find("PauseOverlay").activeSelf);
        BattlePlayer.Tap("hpBar_ranger_red");
        Assert.Null(first.GetChosenRanger());

        TapMenu("PauseButton");
        Assert.Equal(TouchController.TouchState.IN_GAME, TouchController.Instance.GetTouchState());
        Assert.Equal(1f, Time.timeScale);
        BattlePlayer.Tap("hpBar_ranger_red");
        Assert.Equal("red", first.GetChosenRanger().name);

        TapMenu("BurgerButton");
        TapMenu("ReplayButton");
        Assert.True(EngineHost.RunUntil(() => BattleScene.Instance != null && BattleScene.Instance != first && RangerTurn.Instance._state == RangerTurn.State.ChooseRanger, 300));
        Assert.Equal(1f, Time.timeScale);

        EngineHost.Step(60);
        File.Delete(SaveFile);
        TapMenu("BurgerButton");
        TapMenu("MainMenuButton");
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 300));
        Assert.True(File.Exists(SaveFile));
        Assert.Equal(1f, Time.timeScale);
    }

    // The fighters take taps on their bodies: a tapped ranger is chosen as a tap on its health bar would.
    [Fact]
    public void TappingARangersBodyChoosesIt()
    {
        BattleScene battle = OpenFirstBattle();
        BattlePlayer.Tap("green");
        Assert.Equal("green", battle.GetChosenRanger().name);
        Assert.True(EngineHost.RunUntil(() => RangerTurn.Instance._state == RangerTurn.State.ChooseMove, 120));
    }

    // Only a press while paused leaves: after the menu resumes the battle a press pauses again, and in a tutorial the key
    // is not heard at all.
    [Fact]
    public void OnlyABackPressWhilePausedLeavesAndTutorialsDoNotHearTheKey()
    {
        OpenFirstBattle();
        PressBack();
        EngineHost.Step(20);
        TapMenu("PauseButton");
        PressBack();
        Assert.True(Paused);
        EngineHost.Step(20);
        TapMenu("PauseButton");

        TouchController.Instance.SetTouchState(TouchController.TouchState.COMBO_TUTORIAL);
        PressBack();
        PressBack();
        EngineHost.Step(30);
        Assert.True(StartTests.On("BattleScene"));
        Assert.Equal(TouchController.TouchState.COMBO_TUTORIAL, TouchController.Instance.GetTouchState());
        Assert.Equal(1f, Time.timeScale);
    }

    // Played with the saber in chapter 2's second battle (two rangers), the meter fills after three good moves; with the
    // combo tutorial already played, the player taps the combo button themselves.
    [Fact]
    public void AFullComboMeterLetsThePairAttackTogetherAtOneAndAHalfTimesTheDamageAndResetsTheMeter()
    {
        BattlePlayer.Open(1, 3);
        GameData.Instance.data.tutorials.SetTutorialPlayed(TutorialType.TUT_COMBO);
        BattleScene battle = BattleScene.Instance;
        RangerTurn turn = RangerTurn.Instance;
        Assert.True(BattlePlayer.Play(() => turn._state == RangerTurn.State.ChooseRanger && battle._progress.GetComboT() >= 1f, 60 * 120, () => 3));
        EngineHost.Step(30);
        BattlePlayer.Tap("ComboButton");
        Assert.True(battle.IsComboSelected());
        GameObject marker = GameObject.Find("ComboPoint(Clone)");
        Assert.Equal(0.5f * (battle.GetComboRanger1().transform.position + battle.GetComboRanger2().transform.position), marker.transform.position);
        Assert.Same(marker, battle._selectedRanger);
        // Side by side, the pair's particles are those with no ranger between them.
        Assert.True(GameObject.Find("ComboParticles_seperator_0(Clone)") != null);

        Assert.True(BattlePlayer.Play(() => turn._state == RangerTurn.State.PowerUp, 60 * 30, () => 3));
        Assert.Equal(0f, battle._progress.GetComboT());
        int moves = battle._progress.totalMoves;
        Assert.True(BattlePlayer.Play(() => turn._state == RangerTurn.State.AnimateMove, 60 * 60, () => 3));
        EngineHost.Step();
        // Both rangers of the pair attack the same enemy, each at one and a half times the damage the score gives.
        Attack_Base[] attacks = AttackManager.Instance.GetComponents<Attack_Base>();
        Assert.Equal(new[] { battle.GetComboRanger1(), battle.GetComboRanger2() }, attacks.Select(a => Field<GameObject>(a, "_actor")));
        Assert.All(attacks, a => Assert.Same(battle.GetChosenEnemy(), Field<GameObject>(a, "_target")));
        float expected = 1.5f * (25f + 75f * turn._achievedScore);
        Assert.All(attacks, a => Assert.InRange(Field<float>(a, "_damage"), 0.9f * expected - 0.01f, 1.1f * expected + 0.01f));
        Assert.True(BattlePlayer.Play(() => turn._state == RangerTurn.State.MoveCompleted, 60 * 60, () => 3));
        Assert.Equal(moves + 2, battle._progress.totalMoves);
    }

    static T Field<T>(Attack_Base attack, string name)
    {
        return (T)typeof(Attack_Base).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(attack);
    }

    // The combo button does nothing until the meter is full; full, it switches the combo on and off; with one ranger left
    // the meter reads empty.
    [Fact]
    public void TheComboButtonTakesATapOnlyWhenTheMeterIsFullAndTwoRangersStand()
    {
        BattleScene battle = OpenFirstBattle();
        GameData.Instance.data.tutorials.SetTutorialPlayed(TutorialType.TUT_COMBO);
        battle._progress.AddRangerMove("red", GlobalVariables.AttackID.ATTACK_ID_BLASTER, 1f);
        battle._progress.AddRangerMove("green", GlobalVariables.AttackID.ATTACK_ID_BLASTER, 1f);
        EngineHost.Step();
        BattlePlayer.Tap("ComboButton");
        Assert.False(battle.IsComboSelected());

        battle._progress.AddRangerMove("red", GlobalVariables.AttackID.ATTACK_ID_BLASTER, 0.75f);
        EngineHost.Step();
        BattlePlayer.Tap("ComboButton");
        Assert.True(battle.IsComboSelected());
        BattlePlayer.Tap("ComboButton");
        Assert.False(battle.IsComboSelected());

        battle.HitRanger(battle.GetRanger("green"), 1000f);
        EngineHost.Step();
        BattlePlayer.Tap("ComboButton");
        Assert.False(battle.IsComboSelected());
    }

    // The first full meter of a save brings the combo tutorial: the overlay, arrow and highlight over the combo button,
    // which alone takes taps until the combo is on; then the overlay fades and the tutorial is saved as played.
    [Fact]
    public void TheComboTutorialPointsAtTheComboButtonUntilItIsTappedAndIsSavedAsPlayed()
    {
        BattlePlayer.Open(1, 3);
        BattleScene battle = BattleScene.Instance;
        Assert.True(BattlePlayer.Play(() => TouchController.Instance.GetTouchState() == TouchController.TouchState.COMBO_TUTORIAL, 60 * 120, () => 3));
        EngineHost.Step(30);
        GameObject arrow = GameObject.Find("TutorialArrow(Clone)");
        GameObject highlight = GameObject.Find("TutorialHighlight(Clone)");
        Assert.True(arrow.activeSelf && highlight.activeSelf && GameObject.Find("TutorialOverlay").activeSelf);
        Assert.Equal(GameObject.Find("ComboButton").transform.position.x, arrow.transform.position.x, 2);

        GameObject chosen = battle.GetChosenRanger();
        BattlePlayer.Tap("hpBar_ranger_green");
        Assert.Same(chosen, battle.GetChosenRanger());
        BattlePlayer.Tap("ComboButton");
        Assert.True(battle.IsComboSelected());
        Assert.True(EngineHost.RunUntil(() => !arrow.activeSelf && !highlight.activeSelf, 120));
        Assert.Equal(TouchController.TouchState.IN_GAME, TouchController.Instance.GetTouchState());

        Relaunch();
        Assert.False(SaveLoad.GetSavedGame().tutorials.ShouldPlayTutorial(TutorialType.TUT_COMBO));
    }

    // Paused in the punch game, the prompt's ring stops shrinking and takes no tap; resumed, it goes on.
    [Fact]
    public void PauseFreezesTheTurnsMiniGameAndItsTouches()
    {
        BattlePlayer.Open(0, 1);
        Assert.True(BattlePlayer.Play(() => Object.FindObjectOfType<qteScript>() != null, 60 * 60, () => 0, powerUps: false));
        EngineHost.Step(10);
        PressBack();
        EngineHost.Step(20);
        qteScript qte = Object.FindObjectOfType<qteScript>();
        Transform ring = qte.transform.Find("ShrinkingCircle");
        Vector3 scale = ring.localScale;
        RangerTurn.State state = RangerTurn.Instance._state;
        TapAt(qte.transform.Find("InnerCircle").gameObject);
        EngineHost.Step(120);
        Assert.Equal(scale, ring.localScale);
        Assert.Equal(state, RangerTurn.Instance._state);
        Assert.Equal(-1f, RangerTurn.Instance._achievedScore);
        Assert.Same(qte, Object.FindObjectOfType<qteScript>());

        TapMenu("PauseButton");
        EngineHost.Step(10);
        Assert.NotEqual(scale, ring.localScale);
    }

    // The developer scenes: Q plays the ranger's current attack, W the next, E steps the score, as do the three buttons;
    // the hit and KO scene's second button cycles the hit and KO animations.
    [Fact]
    public void TheTestScenesPlayEachAttackAndCycleTheHitAndKoAnimations()
    {
        StartTests.Boot();
        SceneManager.LoadScene("MoveTestingScene");
        EngineHost.Step(2);
        foreach (KeyCode key in new[] { KeyCode.Q, KeyCode.W, KeyCode.E })
        {
            EngineHost.KeyDown(key);
            EngineHost.Step();
            EngineHost.KeyUp(key);
            EngineHost.Step(30);
        }
        Assert.Equal(new[] { "[Log] [GUI] AttackType = Attack_rangerKick1", "[Log] [GUI] AttackType = Attack_rangerKick2", "[Log] score = 0.1" },
            EngineHost.Log.Where(l => l.Contains("AttackType = Attack") || l.Contains("score =")));
        Assert.True(GameObject.Find("red").transform.position == new Vector3(-3f, 0f, 0f));
        SymbolButton[] buttons = Object.FindObjectsOfType<SymbolButton>().OrderBy(b => b.transform.position.x).ToArray();
        TapAt(buttons[0].gameObject);
        Assert.Equal(2, Object.FindObjectOfType<AttackManager>().GetComponents<Attack_rangerKick2>().Length);
        TapAt(buttons[1].gameObject);
        TapAt(buttons[2].gameObject);
        Assert.Equal(new[] { "[Log] [GUI] AttackType = Attack_rangerKick3", "[Log] score = 0.2" }, EngineHost.Log.Where(l => l.Contains("AttackType = Attack") || l.Contains("score =")).Skip(3));

        SceneManager.LoadScene("HitKOTestingScene");
        EngineHost.Step(2);
        GameObject next = Object.FindObjectsOfType<SymbolButton>().OrderBy(b => b.transform.position.x).Last().gameObject;
        for (int i = 0; i < 6; i++)
        {
            TapAt(next);
        }
        Assert.Equal(new[] { "ranger_hit_2", "ranger_hit_3", "ranger_ko_1", "ranger_ko_2", "ranger_ko_3", "staggerExample 0" },
            EngineHost.Log.Where(l => l.StartsWith("[Log] [GUI] currentAnimation = ")).Skip(1).Select(l => l.Substring(31)));
    }

    static void TapAt(GameObject button)
    {
        Vector3 at = CameraInstance_UI.Instance.GetCamera().WorldToScreenPoint(button.transform.position);
        EngineHost.Touch(0, new Vector2(at.x, at.y), TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, new Vector2(at.x, at.y), TouchPhase.Ended);
        EngineHost.Step();
    }
}
