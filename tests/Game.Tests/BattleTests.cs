using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Story battles on the battle scene of the player's table, driven by touches through the TouchController.
public class BattleTests : EngineTest
{
    [Fact]
    public void TheBattleSetsUpTheChaptersTeamsAndTappingARangerOffersItsMoves()
    {
        BattlePlayer.Open(0, 1);
        EngineHost.Step(120);

        BattleScene battle = BattleScene.Instance;
        Assert.Equal(new[] { "green", "red" }, battle._rangers.Select(r => r.name).OrderBy(n => n));
        Assert.Equal(new[] { "vivex", "vivex" }, battle._foderEnemies.Select(e => e.name));
        Assert.All(battle._rangers, r => Assert.Equal("Holder_Rangers", r.transform.parent.name));
        Assert.All(battle._foderEnemies, e => Assert.Equal("Holder_Enemies", e.transform.parent.name));
        Assert.All(battle._rangers.Concat(battle._foderEnemies), c => Assert.Equal(1f, c.GetComponent<BattleCharacter>().GetHealthT()));
        Assert.Equal("PR_untamedWar01", CameraInstance_Main.Instance.GetComponent<AudioSource>().clip.name);
        Assert.True(GameObject.Find("PR_env_Park(Clone)") != null);
        // SetColor keeps the secondary colour apart from the primary one (the mini-games' particles use it).
        BattleCharacter red = battle.GetRanger("red").GetComponent<BattleCharacter>();
        Assert.NotEqual(red.GetColor(), red.GetSecondaryColor());
        Assert.Equal(RangerTurn.State.ChooseRanger, RangerTurn.Instance._state);

        BattlePlayer.Tap("hpBar_ranger_red");
        EngineHost.Step(60);
        Assert.Equal("red", battle.GetChosenRanger().name);
        Assert.Equal(RangerTurn.State.ChooseMove, RangerTurn.Instance._state);
        Assert.Equal(4, Object.FindObjectsOfType<SymbolButton>().Length);
    }

    // Each move's power-up mini-game, played well: its score (0..1) goes into the damage the attack deals the target,
    // 25% fixed and 75% by score, within the 10% variation (all rangers at the same level). Rangers punch in the qte game,
    // kick in the multitap, shoot in the target game and slash in the swipe; the megazords (chapter 4's megazord_ST,
    // chapter 6's megazord_PR) map their moves per megazord.
    [Theory]
    [InlineData(0, 1, 0, typeof(qteScript))]
    [InlineData(0, 1, 1, typeof(multitapTargetScript))]
    [InlineData(0, 1, 2, typeof(Target))]
    [InlineData(0, 1, 3, typeof(swipeGuide))]
    [InlineData(3, 5, 1, typeof(multitapTargetScript))]
    [InlineData(3, 5, 2, typeof(swipeGuide))]
    [InlineData(3, 5, 3, typeof(Target))]
    [InlineData(5, 5, 2, typeof(Target))]
    public void EachMovePlaysItsMiniGameWhoseScoreSetsTheDamage(int chapter, int scene, int move, Type miniGame)
    {
        BattlePlayer.Open(chapter, scene);
        BattleScene battle = BattleScene.Instance;
        RangerTurn turn = RangerTurn.Instance;
        bool seen = false;
        float score = -1f;
        Assert.True(BattlePlayer.Play(() =>
        {
            seen |= Object.FindObjectsOfType<MonoBehaviour>().Any(miniGame.IsInstanceOfType);
            score = turn._achievedScore >= 0f ? turn._achievedScore : score;
            return turn._state == RangerTurn.State.AnimateMove;
        }, 60 * 60, () => move));
        Assert.True(seen);
        Assert.InRange(score, 0.7f, 1f);

        BattleCharacter target = battle.GetChosenEnemy().GetComponent<BattleCharacter>();
        Assert.True(EngineHost.RunUntil(() => turn._state == RangerTurn.State.MoveCompleted, 60 * 20));
        float damage = (1f - target.GetHealthT()) * GlobalVariables.hp_enemy;
        float expected = 25f + 75f * score;
        Assert.InRange(damage, 0.9f * expected - 0.01f, 1.1f * expected + 0.01f);
        Assert.Equal(1, battle._progress.totalMoves);
        Assert.Equal(score, battle._progress.averageScore);
        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("[Exception]"));
    }

    // A power-up left unplayed scores 0, and the attack still deals the fixed quarter of the damage.
    [Fact]
    public void AMissedMiniGameStillDealsTheFixedQuarterOfTheDamage()
    {
        BattlePlayer.Open(0, 1);
        RangerTurn turn = RangerTurn.Instance;
        Assert.True(BattlePlayer.Play(() => turn._state == RangerTurn.State.AnimateMove, 60 * 60, () => 0, powerUps: false));
        Assert.Equal(0f, turn._achievedScore);
        BattleCharacter target = BattleScene.Instance.GetChosenEnemy().GetComponent<BattleCharacter>();
        Assert.True(EngineHost.RunUntil(() => turn._state == RangerTurn.State.MoveCompleted, 60 * 20));
        Assert.InRange((1f - target.GetHealthT()) * GlobalVariables.hp_enemy, 22.5f - 0.01f, 27.5f + 0.01f);
    }

    // The enemy's normal attack hits the ranger the enemy turn picked, then the orbs tapped heal it.
    [Fact]
    public void AnEnemyHitIsFollowedByTheRecoveryOrbsThatHealTheRanger()
    {
        BattlePlayer.Open(0, 1);
        EnemyTurn_Normal enemyTurn = EnemyTurn_Normal.Instance;
        Assert.True(BattlePlayer.Play(() => enemyTurn._state == EnemyTurn_Normal.State.RecoveryStage, 60 * 60, () => 0, powerUps: false));
        BattleCharacter ranger = BattleScene.Instance.GetChosenRanger().GetComponent<BattleCharacter>();
        float hit = ranger.GetHealthT();
        Assert.True(hit < 1f);

        Assert.True(BattlePlayer.Play(() => enemyTurn._state == EnemyTurn_Normal.State.MoveCompleted, 60 * 30, () => 0));
        Assert.True(ranger.GetHealthT() > hit);
        // Each orb, tapped as it grows in, shrinks away before the mini-game ends, so it scores.
        Assert.Contains(EngineHost.Log, line => line.StartsWith("[Log] [Localytics] event Minigames_recovery {Score=10,"));
    }

    // Chapter 1's third battle (a vivex and the boss fury): the enemy AI's turns follow its rules (a special attack comes
    // no sooner than the third enemy turn, then with one or two other turns between, and with no fodder left the boss
    // attacks); the guard targets tapped put up a shield that takes part of the special's hit; and the battle is won once
    // the KO'd boss has had its last words.
    [Fact]
    public void TheBossBattleFollowsTheEnemyRulesGuardsTheSpecialAndEndsWithTheKodBoss()
    {
        BattlePlayer.Open(0, 5);
        EngineHost.Step();
        BattleScene battle = BattleScene.Instance;
        GameObject fury = battle._bossEnemies.Single();
        Assert.Equal("fury", fury.name);
        Assert.Equal(new[] { "fury", "vivex" }, battle._totalEnemies.Select(e => e.name));

        // Each enemy turn as it starts: "S" for the special, else the attacker, with "!" when no fodder is left.
        List<string> turns = new List<string>();
        bool normal = false, special = false;
        Dictionary<GameObject, float> beforeSpecial = null;
        float guardedHit = -1f;
        Assert.True(BattlePlayer.Play(() =>
        {
            if (!normal && EnemyTurn_Normal.Instance._chosenMove != null)
            {
                turns.Add(battle.GetChosenEnemy().name + (battle._foderEnemies.Count == 0 ? "!" : ""));
            }
            if (!special && EnemyTurn_Special.Instance._chosenMove != null)
            {
                turns.Add("S");
                beforeSpecial = battle._rangers_live.ToDictionary(r => r, r => r.GetComponent<BattleCharacter>().GetHealthT());
            }
            if (special && EnemyTurn_Special.Instance._chosenMove == null && guardedHit < 0f)
            {
                guardedHit = beforeSpecial.Max(pair => (pair.Value - pair.Key.GetComponent<BattleCharacter>().GetHealthT()) * GlobalVariables.hp_ranger);
            }
            normal = EnemyTurn_Normal.Instance._chosenMove != null;
            special = EnemyTurn_Special.Instance._chosenMove != null;
            return GameObject.Find("EndScreen3(Clone)") != null;
        }, 60 * 400, () => 1));

        string sequence = string.Join(" ", turns);
        Assert.Contains("S", turns);
        Assert.True(turns.IndexOf("S") >= 2, sequence);
        Assert.DoesNotMatch(@"S S|S [^S ]+ [^S ]+ [^S ]+", sequence);
        Assert.All(turns.Where(t => t.EndsWith("!")), t => Assert.Equal("fury!", t));
        // An unguarded special takes at least 76.5 points from each ranger.
        Assert.InRange(guardedHit, 1f, 76f);

        Assert.True(fury.GetComponent<BattleCharacter>().IsDead());
        Assert.True(fury.GetComponent<BattleCharacter>().HasDeathEffectBeenTriggered());
        Assert.Empty(battle._bossEnemies);
        Assert.True(battle._progress.IsWon());
        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("[Exception]"));
    }

    // A won story battle marks the next scene reached and saves, the end screen awards its stars and XP, and Continue goes
    // on through GameData.GoToNextScene to the chapter's next comic; a fresh launch finds it all in the save.
    [Fact]
    public void AWonBattleSavesItsProgressAndStarsAndContinueOpensTheNextComic()
    {
        BattlePlayer.Open(0, 1);
        int moves = 0;
        Assert.True(BattlePlayer.Play(() => GameObject.Find("EndScreen3(Clone)") != null, 60 * 300, () => moves++ % 4));
        BattleScene battle = BattleScene.Instance;
        Assert.True(battle._progress.IsWon());
        int stars = battle._progress.GetNumStarsWon();
        Assert.InRange(stars, 1, 3);
        Assert.True(GameData.Instance.data.progress.HasReached(0, 2));
        Assert.True(GameData.Instance.data.progress.HasReached(0, 3));
        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("[Exception]"));

        // Stars, then XP ticking into the levels (a level gained shows a +1), then the buttons wait. Each move made is a
        // point of XP; level 1 takes 1.2.
        bool plusOne = false;
        for (int frame = 0; frame < 60 * 8; frame++)
        {
            EngineHost.Step();
            plusOne |= Object.FindObjectOfType<PlusOne>() != null;
        }
        Assert.True(plusOne);
        string hero = battle._progress.rangerMoves.OrderByDescending(r => r.Value.Values.Sum()).First().Key;
        int level = GameData.Instance.data.rangerLevels.GetLevel(hero);
        Assert.True(level > 1);
        Assert.True(GameObject.Find("NextButton") != null);
        Assert.True(GameObject.Find("BackButton") == null);
        BattlePlayer.Tap("NextButton");
        Assert.True(EngineHost.RunUntil(() => StartTests.On("ComicMovieScene"), 600));
        Assert.Equal(2, GameData.Instance._currentScene);

        Relaunch();
        GameSave save = SaveLoad.GetSavedGame();
        Assert.True(save.progress.HasReached(0, 3));
        Assert.Equal(stars, save.scores.chapters[0].stars[1]);
        Assert.Equal(level, save.rangerLevels.GetLevel(hero));
    }

    // A lost battle saves no progress, its end screen offers only Replay, and Replay starts the same battle again.
    [Fact]
    public void ALostBattleSavesNoProgressAndReplayFightsItAgain()
    {
        BattlePlayer.Open(0, 1);
        BattleScene first = BattleScene.Instance;
        Assert.True(BattlePlayer.Play(() => GameObject.Find("EndScreen3(Clone)") != null, 60 * 600, () => 0, powerUps: false));
        Assert.False(first._progress.IsWon());
        Assert.Equal(0, first._progress.GetNumStarsWon());
        Assert.False(GameData.Instance.data.progress.HasReached(0, 2));

        EngineHost.Step(60 * 3);
        Assert.True(GameObject.Find("NextButton") == null);
        BattlePlayer.Tap("RestartButton");
        Assert.True(EngineHost.RunUntil(() => BattleScene.Instance != null && BattleScene.Instance != first && RangerTurn.Instance._state == RangerTurn.State.ChooseRanger, 600));
        Assert.Equal(2, BattleScene.Instance._rangers.Count);
        Assert.Equal(1, GameData.Instance._currentScene);
        Relaunch();
        Assert.False(SaveLoad.GetSavedGame().progress.HasReached(0, 2));
    }

    // The punch tutorial plays the first time (slowed, its hand shown) and is saved as played; it is due again only
    // when its last two scores average under 0.2. The score also moves the punch difficulty, which is saved and read
    // by the next punch game.
    [Fact]
    public void TheTutorialPlaysOnceAndTheScoreMovesTheSavedDifficulty()
    {
        BattlePlayer.Open(0, 1);
        RangerTurn turn = RangerTurn.Instance;
        bool slowed = false;
        Assert.True(BattlePlayer.Play(() =>
        {
            slowed |= Object.FindObjectOfType<qteScript>() != null && Time.timeScale == 0.6f;
            return turn._state == RangerTurn.State.AnimateMove;
        }, 60 * 60, () => 0));
        Assert.True(slowed);
        float score = turn._achievedScore;
        float difficulty = GameData.Instance.data.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_punch);
        Assert.Equal(0.25f + Mathf.Clamp(score - 0.75f, -0.25f, 0.25f) * 0.4f, difficulty, 4);

        Relaunch();
        GameSave save = SaveLoad.GetSavedGame();
        Assert.False(save.tutorials.ShouldPlayTutorial(TutorialType.TUT_QTE));
        Assert.True(save.tutorials.ShouldPlayTutorial(TutorialType.TUT_MULTITAP));
        Assert.Equal(difficulty, save.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_punch));

        AppController.Instance.GoToScene(0, 1);
        Assert.True(EngineHost.RunUntil(() => StartTests.On("LoadingScreen"), 60));
        Assert.True(EngineHost.RunUntil(() => StartTests.On("BattleScene"), 600));
        bool slowedAgain = false;
        Assert.True(BattlePlayer.Play(() =>
        {
            slowedAgain |= Time.timeScale != 1f;
            return Object.FindObjectOfType<qteScript>() != null;
        }, 60 * 60, () => 0));
        Assert.False(slowedAgain);
        Assert.Equal(difficulty, (float)typeof(qteGame).GetField("_difficulty", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(qteGame.Instance));

        TutorialProgress tutorials = GameData.Instance.data.tutorials;
        tutorials.UpdateScore(TutorialType.TUT_QTE, 0.3f);
        Assert.False(tutorials.ShouldPlayTutorial(TutorialType.TUT_QTE));
        tutorials.UpdateScore(TutorialType.TUT_QTE, 0f);
        Assert.True(tutorials.ShouldPlayTutorial(TutorialType.TUT_QTE));
    }

    // From the second ranger turn on, with more than two enemies, the target tutorial holds the turn until the player
    // picks another enemy than the one chosen for them (chapter 2's first battle, three vivex).
    [Fact]
    public void TheTargetTutorialHoldsTheTurnUntilAnotherEnemyIsPicked()
    {
        BattlePlayer.Open(1, 1);
        GameObject chosenForThePlayer = null;
        Assert.True(BattlePlayer.Play(() =>
        {
            if (TouchController.Instance.GetTouchState() == TouchController.TouchState.TARGET_TUTORIAL)
            {
                chosenForThePlayer = chosenForThePlayer ?? BattleScene.Instance.GetChosenEnemy();
            }
            return chosenForThePlayer != null && RangerTurn.Instance._state == RangerTurn.State.PowerUp;
        }, 60 * 120, () => 0));
        Assert.NotEqual(chosenForThePlayer, BattleScene.Instance.GetChosenEnemy());
        Assert.Equal(TouchController.TouchState.IN_GAME, TouchController.Instance.GetTouchState());
        Assert.False(GameData.Instance.data.tutorials.ShouldPlayTutorial(TutorialType.TUT_TARGET_SELECT));
    }

    // The back key pauses the battle (time stops, the pause menu shows); in the pause it leaves for the main menu.
    [Fact]
    public void TheBackKeyPausesTheBattleAndInThePauseLeavesIt()
    {
        BattlePlayer.Open(0, 1);
        EngineHost.Step(100);
        EngineHost.KeyUp(KeyCode.Escape);
        EngineHost.Step(20);
        Assert.Equal(TouchController.TouchState.PAUSED, TouchController.Instance.GetTouchState());
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameObject.Find("MainMenuButton") != null);

        EngineHost.KeyUp(KeyCode.Escape);
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        Assert.Equal(1f, Time.timeScale);
    }

    // Stars from the average move score of a won battle: over 0.8 three, over 0.6 two, over 0.4 one; a lost battle none.
    [Fact]
    public void StarsComeFromTheAverageScoreOfAWonBattle()
    {
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 0 }, new[] { 0.4f, 0.41f, 0.6f, 0.61f, 0.8f, 0.81f, 1f }.Select((score, i) =>
        {
            BattleProgress progress = new BattleProgress();
            progress.RegisterRanger("red");
            progress.AddRangerMove("red", GlobalVariables.AttackID.ATTACK_ID_PUNCH, score);
            progress.rangersWon = i < 6;
            return progress.GetNumStarsWon();
        }));
    }
}

// Plays a battle the way a player does, with touches on the objects the battle shows.
static class BattlePlayer
{
    // Boots to the main menu and opens a chapter's battle scene as GameData.GoToNextScene does after its comic.
    internal static void Open(int chapter, int scene)
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        AppController.Instance.GoToScene(chapter, scene);
        Assert.True(EngineHost.RunUntil(() => StartTests.On("BattleScene"), 600));
    }

    // The screen point of an object, through the camera its touches are taken from.
    static Vector2 ScreenPoint(GameObject go)
    {
        TouchBasic touch = go.GetComponent<TouchBasic>();
        Camera cam = touch != null && touch._associatedCamera != null ? touch._associatedCamera : CameraInstance_UI.Instance.GetCamera();
        Vector3 at = cam.WorldToScreenPoint(go.transform.position);
        return new Vector2(at.x, at.y);
    }

    internal static void Tap(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, name);
        Tap(go);
    }

    static void Tap(GameObject go)
    {
        Vector2 at = ScreenPoint(go);
        EngineHost.Touch(0, at, TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, at, TouchPhase.Ended);
        EngineHost.Step();
    }

    static void Swipe(Vector2 from, Vector2 to, int steps = 6)
    {
        EngineHost.Touch(0, from, TouchPhase.Began);
        EngineHost.Step();
        for (int i = 1; i <= steps; i++)
        {
            EngineHost.Touch(0, from + (to - from) * (i / (float)steps), i == steps ? TouchPhase.Ended : TouchPhase.Moved, (to - from) / steps);
            EngineHost.Step();
        }
    }

    // Plays until the condition holds: the first live ranger, the move given (0 punch, 1 kick, 2 blaster, 3 saber), its
    // power-up mini-game played well (or not at all), every orb and guard target tapped, and the combo or another target
    // when their tutorials ask for it.
    internal static bool Play(Func<bool> until, int maxFrames, Func<int> move, bool powerUps = true)
    {
        int end = Time.frameCount + maxFrames;
        HashSet<Object> done = new HashSet<Object>();
        while (Time.frameCount < end)
        {
            if (until())
            {
                return true;
            }
            BattleScene battle = BattleScene.Instance;
            RangerTurn turn = RangerTurn.Instance;
            SymbolButton[] buttons = Object.FindObjectsOfType<SymbolButton>();
            qteScript qte = Object.FindObjectsOfType<qteScript>().FirstOrDefault(q => !done.Contains(q));
            multitapTargetScript multitap = turn._state == RangerTurn.State.PowerUp && !turn._powerUpMinigameFinished ? Object.FindObjectOfType<multitapTargetScript>() : null;
            Target target = Object.FindObjectsOfType<Target>().FirstOrDefault(t => !t.WasHit() && t.transform.localScale.x > 0.05f);
            swipeGuide swipe = Object.FindObjectsOfType<swipeGuide>().FirstOrDefault(s => !done.Contains(s));
            RecoveryTarget orb = Object.FindObjectsOfType<RecoveryTarget>().FirstOrDefault(o => !o.WasHit() && !done.Contains(o));
            NewGuardTarget guard = Object.FindObjectsOfType<NewGuardTarget>().FirstOrDefault(g => !g.IsTargetCompleted());
            if (TouchController.Instance.GetTouchState() == TouchController.TouchState.COMBO_TUTORIAL)
            {
                // The combo tutorial waits for the combo button.
                Tap("ComboButton");
            }
            else if (TouchController.Instance.GetTouchState() == TouchController.TouchState.TARGET_TUTORIAL)
            {
                // The target tutorial waits for another enemy to be picked on its health bar.
                Tap(Object.FindObjectsOfType<hpBar_enemy>().First(bar => bar.GetAssociatedCharacter() != battle.GetChosenEnemy() && battle._foderEnemies.Contains(bar.GetAssociatedCharacter())).gameObject);
            }
            else if (turn._state == RangerTurn.State.ChooseRanger && battle.GetChosenRanger() == null && battle._rangers_live.Count > 1)
            {
                Tap("hpBar_ranger_" + battle._rangers_live[0].name);
            }
            else if (turn._state == RangerTurn.State.ChooseMove && turn._moveChoice == -1 && buttons.Length > 0)
            {
                // A combo offers only the blaster and the saber.
                int choice = battle.IsComboSelected() ? 2 + move() % 2 : move();
                Tap(buttons[Mathf.Min(choice, buttons.Length - 1)].gameObject);
            }
            else if (powerUps && qte != null && Mathf.Abs(qte.transform.Find("ShrinkingCircle").localScale.x - qte.transform.Find("InnerCircle").localScale.x) < 0.1f)
            {
                done.Add(qte);
                Tap(qte.transform.Find("InnerCircle").gameObject);
            }
            else if (powerUps && multitap != null)
            {
                Tap(multitap.gameObject);
            }
            else if (powerUps && target != null)
            {
                Tap(target.gameObject);
            }
            else if (powerUps && swipe != null)
            {
                done.Add(swipe);
                Vector3 from = swipe._associatedCamera.WorldToScreenPoint(swipe.transform.Find("Guide/start").position);
                Vector3 to = swipe._associatedCamera.WorldToScreenPoint(swipe.transform.Find("Guide/end").position);
                Swipe(new Vector2(from.x, from.y), new Vector2(to.x, to.y));
            }
            else if (orb != null)
            {
                done.Add(orb);
                Tap(orb.gameObject);
            }
            else if (guard != null)
            {
                Tap(guard.gameObject);
            }
            else
            {
                EngineHost.Step();
            }
        }
        return until();
    }
}
