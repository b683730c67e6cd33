using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The arena: its menus from the main menu's arena panel, training, challenges, saved scores and adverts.
public class ArenaTests : EngineTest
{
    // The scenes loaded, in order.
    readonly System.Collections.Generic.List<string> loads = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Index in loads where the next Loaded call starts searching, so a scene that loads twice is
    /// matched once for each load.
    /// </summary>
    int seen;

    // Whether the scene was loaded anew (since the last call) through the loading screen; then it runs for two seconds.
    bool Loaded(string scene)
    {
        // Requiring an index above 0 means an earlier entry exists to hold "LoadingScreen". For
        // example, with loads [MainMenu, LoadingScreen, ArenaTrainingScene] and seen 0, the index
        // is 2 and entry 1 is LoadingScreen, so the result is true.
        bool loaded = EngineHost.RunUntil(() => loads.IndexOf(scene, seen) > 0, 600) && loads[loads.IndexOf(scene, seen) - 1] == "LoadingScreen";
        // If the scene never appeared, IndexOf gives -1 and seen drops back to 0, so the next
        // search starts from the first load.
        seen = loads.IndexOf(scene, seen) + 1;
        EngineHost.Step(120);
        return loaded;
    }

    public ArenaTests()
    {
        RelaunchArenaSave();
        // Only loads made after this point are recorded, so every name in loads comes from the
        // current test.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name);
    }

    // The arena save as at a fresh launch: read again from its file.
    static void RelaunchArenaSave()
    {
        // The field names must match ArenaSaveLoad's private statics; after a rename GetField
        // returns null and SetValue throws.
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        typeof(ArenaSaveLoad).GetField("_hasLoaded", flags).SetValue(null, false);
        typeof(ArenaSaveLoad).GetField("_arenaSavedGame", flags).SetValue(null, new ArenaGameSave());
    }

    static void TouchAt(Vector2 point)
    {
        EngineHost.Touch(0, point, TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, point, TouchPhase.Ended);
        EngineHost.Step(2);
    }

    // A tap on the middle of the UI object of that name.
    static void Tap(string name)
    {
        // The world position of a UI rect is a screen point here, because the canvas works in
        // screen pixels.
        TouchAt(GameObject.Find(name).transform.position);
    }

    // Boots to the main menu, swipes the carousel from chapter 1 back to the arena panel and taps it.
    static void OpenArenaMenu()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        EngineHost.Step(60);
        // The finger lands at 470 and moves right to 1400 in 31 steps of 30 pixels, each reporting
        // a (30, 0) delta. That drag takes the carousel from chapter 1 back to the arena panel.
        EngineHost.Touch(0, new Vector2(470f, 540f), TouchPhase.Began);
        EngineHost.Step();
        for (float x = 500f; x <= 1400f; x += 30f)
        {
            EngineHost.Touch(0, new Vector2(x, 540f), TouchPhase.Moved, new Vector2(30f, 0f));
            EngineHost.Step();
        }
        EngineHost.Touch(0, new Vector2(1400f, 540f), TouchPhase.Ended);
        // The 90 frames let the carousel settle, so the tap at (960, 540) lands on the arena panel
        // now in the middle.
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
        // The first visit to the training menu stores 1 under this key.
        Assert.Equal(1, PlayerPrefs.GetInt("ST_TRAINING_MENU_PLAYED_INSTRUCTION_VO"));

        // Modules close one per back tap: the first tap removes the training menu, the second
        // removes the type select below it.
        Tap("BackButton");
        Assert.False(UIManager.Instance.HasModule("amTrainingMode"));
        Tap("BackButton");
        Assert.False(UIManager.Instance.HasModule("amTypeSelect"));
    }

    // The portraits under a panel, by the character each stands for (blanks have none).
    static string[] Names(RectTransform panel)
    {
        return panel.GetComponentsInChildren<amTrainingPortrait>().Select(p => p._associatedCharacter).ToArray();
    }

    static amTrainingPortrait Portrait(amTrainingMode training, string name)
    {
        // Single throws if no portrait in either picker panel stands for that name, or if more
        // than one does.
        return training.rangerPanel.GetComponentsInChildren<amTrainingPortrait>().Concat(training.enemyPanel.GetComponentsInChildren<amTrainingPortrait>()).Single(p => p._associatedCharacter == name);
    }

    // A click on a picker portrait, through the listener the training menu gave it.
    static void Pick(amTrainingMode training, string name, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            // Calling the listener skips hit-testing, so the portrait need not be on screen or on
            // top.
            Portrait(training, name).GetComponent<Button>().onClick.Invoke();
        }
        EngineHost.Step();
    }

    [Fact]
    public void TrainingKeepsRangersFromMegazordsAllowsOneMegazordAndFillsAtMostSixEnemySlots()
    {
        // With the unlock owned no ranger is locked, so picks are only limited by the blocking
        // rules.
        UnityEngine.Purchasing.UnityPurchasing.MarkOwnedForTest("UnlockAllChaptes");
        OpenArenaMenu();
        Tap("TrainingButton");
        amTrainingMode training = Object.FindObjectOfType<amTrainingMode>();
        // The team panels have fixed slots, 5 for players and 6 for enemies. Picks fill or empty
        // slots and never change these counts, as the later checks confirm.
        Assert.Equal(5, training.playerTeamPanel.childCount);
        Assert.Equal(6, training.enemyTeamPanel.childCount);

        Pick(training, "red");
        Assert.True(Portrait(training, "megazord_ST").IsBlocked());
        Assert.True(Portrait(training, "vivizord").IsBlocked());
        // Both picks land on blocked portraits, so they change nothing: the player team stays just
        // red and no enemy is added.
        Pick(training, "megazord_ST");
        Pick(training, "vivizord");
        Assert.Equal(new[] { "red" }, Names(training.playerTeamPanel));
        Assert.Empty(Names(training.enemyTeamPanel));
        Assert.Equal(5, training.playerTeamPanel.childCount);

        // Picking red again takes it off the team and lifts the blocks; then one megazord blocks the others and the rangers.
        Pick(training, "red");
        Assert.False(Portrait(training, "megazord_ST").IsBlocked());
        Pick(training, "megazord_ST");
        Pick(training, "megazord_SR");
        Pick(training, "red");
        Pick(training, "vivex");
        Assert.Equal(new[] { "megazord_ST" }, Names(training.playerTeamPanel));

        // Vivizords may be picked again and again until the six enemy slots are full, which blocks every other enemy.
        Pick(training, "vivizord", 6);
        Assert.Equal(6, Names(training.enemyTeamPanel).Length);
        Assert.True(Portrait(training, "fury").IsBlocked());
        Pick(training, "fury");
        // After these two picks, five of the six enemy slots hold a character.
        Pick(training, "vivizord");
        Assert.Equal(5, Names(training.enemyTeamPanel).Length);
        Assert.Equal(6, training.enemyTeamPanel.childCount);

        // Taking the megazord off while the vivizords stay frees the other two megazords.
        Pick(training, "megazord_ST");
        Assert.False(Portrait(training, "megazord_SR").IsBlocked());
    }

    static amChallengeButton ChallengeButton(string title)
    {
        // Single throws unless exactly one challenge button carries the title.
        return Object.FindObjectsOfType<amChallengeButton>().Single(b => b.Title.text == title);
    }

    [Fact]
    public void ALockedChallengeOpensTheUpsellUntilTheUnlockIsOwnedWhileAFreeOneStarts()
    {
        OpenArenaMenu();
        Tap("RangerChallengeButton");
        // The titles are sorted before comparing, so the check doesn't depend on the order the
        // buttons are found in.
        Assert.Equal(new[] { "First Fight", "Tag Team", "The Gauntlet" }, Object.FindObjectsOfType<amChallengeButton>().Select(b => b.Title.text).OrderBy(t => t));
        Assert.False(ChallengeButton("First Fight").Lock.enabled);
        Assert.True(ChallengeButton("The Gauntlet").Lock.enabled);

        // Without the unlock, the locked challenge records its upsell path and starts no challenge
        // battle.
        ChallengeButton("The Gauntlet").button.onClick.Invoke();
        Assert.Equal("ArenaChallenge", AppController.Instance.UpsellPathForAnalytics);
        Assert.False(ArenaManager.Instance.IsArenaChallengeBattle());

        UnityEngine.Purchasing.UnityPurchasing.MarkOwnedForTest("UnlockAllChaptes");
        // The same click once the unlock is owned starts the challenge. It also sets the challenge
        // details and the scene to load.
        ChallengeButton("The Gauntlet").button.onClick.Invoke();
        Assert.True(ArenaManager.Instance.IsArenaChallengeBattle());
        Assert.Equal("PR_STR_ARENA_CHALLENGE_GAUNTLET", ArenaManager.Instance.GetCurrentChallengeDetails().uniqueTitleStringID);
        Assert.Equal("ArenaChallengeScene", AppController.Instance.sceneToLoad);
    }

    // The score still to count up, counted: the manager adds about 7% of it a frame.
    static int ScoreAfter(DifficultySettings.diffGameType type)
    {
        // The 300 frames let the score finish counting up. At about 7% a frame, the part still
        // uncounted is about 0.93^300, well under one point.
        ArenaManager.Instance.AddScore(0f, 1f, type);
        EngineHost.Step(300);
        return ArenaManager.Instance.GetScore();
    }

    [Fact]
    public void TheSameAttackTwiceInARowScoresThreeQuartersAndAHeartBetweenDoesNotBreakTheRun()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        Assert.True(ArenaManager.Instance);
        EngineHost.Step();
        // At score 0 an attack is worth its difficulty times 500, plus a random bonus below 30.
        int[] totals = new[] { DifficultySettings.diffGameType.gt_punch, DifficultySettings.diffGameType.gt_punch, DifficultySettings.diffGameType.gt_heart,
            DifficultySettings.diffGameType.gt_punch, DifficultySettings.diffGameType.gt_kick }.Select(ScoreAfter).ToArray();
        // Each gain is one total minus the one before it. For example, totals 510 and 890 give
        // gains 510 and 380.
        int[] gains = totals.Select((t, i) => t - (i == 0 ? 0 : totals[i - 1])).ToArray();
        // A repeated punch gives 375, three quarters of 500. The punch after the heart still
        // counts as a repeat, so it also gives 375. The kick breaks the run and gives the full
        // 500.
        int[] expected = { 500, 375, 100, 375, 500 };
        for (int i = 0; i < gains.Length; i++)
        {
            // The range allows one point under, for rounding down, and up to 30 over, for the
            // random bonus.
            Assert.InRange(gains[i], expected[i] - 1, expected[i] + 30);
        }
    }

    [Fact]
    public void TheArenaSaveKeepsTheBestStarsAndTheBestScoreEachFromItsOwnAttempt()
    {
        // Tag Team gets 3 stars with 800 and then 1 star with 1200. The save must keep 3 stars and
        // 1200, even though they come from different attempts.
        ArenaSaveLoad.UpdateScore("PR_STR_ARENA_CHALLENGE_TAG_TEAM", 3, 800);
        ArenaSaveLoad.UpdateScore("PR_STR_ARENA_CHALLENGE_TAG_TEAM", 1, 1200);
        ArenaSaveLoad.UpdateScore("PR_STR_ARENA_CHALLENGE_FIRST_FIGHT", 2, 500);
        // Dropping the cached save makes the reads below come from what was written to the file.
        RelaunchArenaSave();

        ChallengeScore score = ArenaSaveLoad.GetChallengeScore("PR_STR_ARENA_CHALLENGE_TAG_TEAM");
        Assert.Equal((3, 1200), (score.numStars, score.highScore));
        Assert.Equal(500, ArenaSaveLoad.GetHighScore("PR_STR_ARENA_CHALLENGE_FIRST_FIGHT"));
        // A challenge never scored gives a high score of 0.
        Assert.Equal(0, ArenaSaveLoad.GetChallengeScore("PR_STR_ARENA_CHALLENGE_GAUNTLET").highScore);
    }

    // PlayAd in a zone as if the ad network had filled an advert (its stand-in never does).
    static bool PlayFilledAd()
    {
        AdvertManager adverts = AdvertManager.Instance;
        // _Advert is set by reflection so PlayAd sees a loaded advert. PlayAd's result tells
        // whether the advert was shown.
        typeof(AdvertManager).GetField("_Advert", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(adverts, new AdColony.InterstitialAd());
        return adverts.PlayAd(AdvertZones.ArenaChallenge);
    }

    [Fact]
    public void AnAdvertWaitsTwoDaysFromTheFirstRunAndThirtyMinutesFromTheLastAndNeverShowsToAnOwner()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        // Just after the first boot, DateInitialized is less than two days old, so no advert
        // plays.
        Assert.False(PlayFilledAd());

        PlayerPrefs.SetString("DateInitialized", System.DateTime.Now.AddDays(-2.1).ToString());
        // Moving DateInitialized 2.1 days back lets one advert play. The second call comes at
        // once, inside the 30 minutes from the last advert, so it plays nothing.
        Assert.True(PlayFilledAd());
        Assert.False(PlayFilledAd());

        // 31 minutes since the last advert is past the 30-minute wait.
        PlayerPrefs.SetString("LastAdvertTime", System.DateTime.Now.AddMinutes(-31).ToString());
        Assert.True(PlayFilledAd());

        PlayerPrefs.SetString("LastAdvertTime", System.DateTime.Now.AddMinutes(-31).ToString());
        // The timing allows an advert, so only ownership of the unlock stops it.
        UnityEngine.Purchasing.UnityPurchasing.MarkOwnedForTest("UnlockAllChaptes");
        Assert.False(PlayFilledAd());
    }

    // A tap on a 3D button through the UI camera its touches are taken from.
    static void Tap3D(string name)
    {
        // WorldToScreenPoint gives pixels in x and y and depth in z; the touch takes only x and y.
        Vector3 point = CameraInstance_UI.Instance.GetCamera().WorldToScreenPoint(GameObject.Find(name).transform.position);
        TouchAt(new Vector2(point.x, point.y));
    }

    // What a ranger's move records in the battle (as RangerTurn does), then the end of the battle: one side knocked out and the turn over.
    static void EndBattle(bool rangersWin, float moveScore = 0.9f)
    {
        BattleScene battle = BattleScene.Instance;
        foreach (GameObject ranger in battle._rangers_live)
        {
            // Each live ranger gets a punch recorded with moveScore, and the difficulty settings
            // are updated with the same score.
            battle._progress.AddRangerMove(ranger.name, GlobalVariables.AttackID.ATTACK_ID_PUNCH, moveScore);
            GameData.Instance.data.difficulty.UpdateDifficulty(moveScore, DifficultySettings.diffGameType.gt_punch);
        }
        // The list is copied first, so hits that knock characters out don't change the sequence
        // being walked. A 10000 hit is meant to knock out each character on the losing side.
        foreach (GameObject character in (rangersWin ? battle._foderEnemies.Concat(battle._bossEnemies) : battle._rangers_live).ToList())
        {
            if (rangersWin)
            {
                battle.HitEnemy(character, 10000f);
            }
            else
            {
                battle.HitRanger(character, 10000f);
            }
        }
        battle.TurnComplete();
    }

    [Fact]
    public void TrainingTakesTheTeamsPickedByPortraitIntoTheBattleWhoseEndScreenLeavesForTheArenaMenu()
    {
        OpenArenaMenu();
        Tap("TrainingButton");
        amTrainingMode training = Object.FindObjectOfType<amTrainingMode>();
        // Without the unlock, blue is locked. Picking it records the training upsell path and
        // opens the upsell window instead of adding blue.
        Pick(training, "blue");
        Assert.Equal("ArenaTraining", AppController.Instance.UpsellPathForAnalytics);
        // The locked ranger's upsell opens over the menu; the back key closes it.
        Assert.True(UIManager.Instance.HasModule("UpsellWindow"));
        EngineHost.KeyUp(KeyCode.Escape);
        EngineHost.Step();
        Assert.False(UIManager.Instance.HasModule("UpsellWindow"));
        Assert.Empty(Names(training.playerTeamPanel));
        Pick(training, "red");
        Pick(training, "green");
        Pick(training, "vivex");
        Pick(training, "fury");

        Tap("TrainButton");
        Assert.True(Loaded("ArenaTrainingScene"));
        BattleScene battle = BattleScene.Instance;
        // Ranger names are sorted before comparing, while the enemies must come out in the order
        // vivex, fury.
        Assert.Equal(new[] { "green", "red" }, battle._rangers.Select(r => r.name).OrderBy(n => n));
        Assert.Equal(new[] { "vivex", "fury" }, battle._foderEnemies.Concat(battle._bossEnemies).Select(e => e.name));
        Assert.True(Object.FindObjectOfType<TrainingScoreDisplay>());
        Assert.False(UIManager.Instance.HasModule("amTrainingMode"));

        EndBattle(true);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<EndScreenController3>(), 600));
        EngineHost.Step(300);
        // The end screen's back button is a 3D object, so it is hit through the UI camera rather
        // than at its world position.
        Tap3D("BackButton");
        Assert.True(Loaded("MainMenu"));
        // Leaving the battle clears the training flag and reopens the training menu on the main
        // menu.
        Assert.False(ArenaManager.Instance.IsArenaTrainingBattle());
        Assert.True(UIManager.Instance.HasModule("amTrainingMode"));
    }

    [Fact]
    public void AChallengePlaysItsRoundsWithTheTeamPickedAndEndsWonOrLostWithScoreStarsAndXP()
    {
        OpenArenaMenu();
        Tap("RangerChallengeButton");
        ChallengeButton("Tag Team").button.onClick.Invoke();
        EngineHost.Step();
        amChallengeRangerSelect picker = Object.FindObjectOfType<amChallengeRangerSelect>();
        // Tag Team opens a picker for two rangers, and the team is chosen through the portraits'
        // listeners.
        Assert.Equal("Select 2 Rangers", picker._instructions.text);
        foreach (string ranger in new[] { "red", "pink" })
        {
            picker._rangerPanel.GetComponentsInChildren<amTrainingPortrait>().Single(p => p._associatedCharacter == ranger).GetComponent<Button>().onClick.Invoke();
        }
        Tap("StartChallengeButton");

        // Round 1 won, round 2 (the final one) lost.
        Assert.True(Loaded("ArenaChallengeScene"));
        Assert.Equal(new[] { "pink", "red" }, BattleScene.Instance._rangers.Select(r => r.name).OrderBy(n => n));
        Assert.True(Object.FindObjectOfType<ChallengeScoreDisplay>());
        Assert.Equal("Round 1", Object.FindObjectOfType<FadingUIText>()._messageText.text);
        EndBattle(true);
        // Winning round 1 reloads the challenge scene for the final round. Losing the final round
        // ends the challenge with 1 of its 2 rounds won.
        Assert.True(Loaded("ArenaChallengeScene"));
        Assert.Equal("Final round!", Object.FindObjectOfType<FadingUIText>()._messageText.text);
        EndBattle(false);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<ChallengeBattleEndDisplay>(), 600));
        EngineHost.Step();
        Assert.Equal("1 / 2 Rounds", Object.FindObjectOfType<ChallengeBattleEndDisplay>()._rounds.text);

        // Restart keeps the team; both rounds won give the won display with the score, the stars and the rangers' XP.
        int redLevel = GameData.Instance.data.rangerLevels.GetLevel("red");
        float redXP = GameData.Instance.data.rangerLevels.GetXpT("red");
        // Restart keeps red and pink, so the check below expects the same team without picking
        // again.
        Tap("RestartButton");
        Assert.True(Loaded("ArenaChallengeScene"));
        Assert.Equal(new[] { "pink", "red" }, BattleScene.Instance._rangers.Select(r => r.name).OrderBy(n => n));
        EndBattle(true);
        Assert.True(Loaded("ArenaChallengeScene"));
        EndBattle(true);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<ChallengeBattleEndDisplay>(), 600));
        EngineHost.Step(120);
        ChallengeBattleEndDisplay won = Object.FindObjectOfType<ChallengeBattleEndDisplay>();
        Assert.Equal("Tag Team", won._challengeName.text);
        int score = ArenaManager.Instance.GetScore();
        Assert.True(score > 0);
        Assert.Equal("score : " + score, won._score.text);
        // Only the part after the last '/' of the sprite name is compared.
        Assert.Equal("starGold", won._star3.sprite.name.Split('/').Last());
        // Level and XP are folded into one number, level times 10 plus XP, and that number must
        // have grown since before the restart.
        Assert.True(GameData.Instance.data.rangerLevels.GetLevel("red") * 10 + GameData.Instance.data.rangerLevels.GetXpT("red") > redLevel * 10 + redXP);
        // The winning run saves 3 stars, and its score becomes the high score.
        Assert.Equal((3, score), (ArenaSaveLoad.GetChallengeScore("PR_STR_ARENA_CHALLENGE_TAG_TEAM").numStars, ArenaSaveLoad.GetHighScore("PR_STR_ARENA_CHALLENGE_TAG_TEAM")));

        Tap("HomeButton");
        Assert.True(Loaded("MainMenu"));
        // Home returns to the main menu with the challenge list open, and Tag Team's button now
        // shows the saved score.
        Assert.True(UIManager.Instance.HasModule("amRangerChallengeMode"));
        Assert.Equal(score.ToString(), ChallengeButton("Tag Team").Score.text);
    }

    [Fact]
    public void TheBestStarsAndScoreOfAChallengeAreListedAgainAfterARestart()
    {
        OpenArenaMenu();
        Tap("RangerChallengeButton");
        ChallengeButton("First Fight").button.onClick.Invoke();
        Assert.True(Loaded("ArenaChallengeScene"));
        // A move score of 0.7 should earn two silver stars and no third, as checked after the
        // restart.
        EndBattle(true, 0.7f);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<ChallengeBattleEndDisplay>(), 600));
        EngineHost.Step(60);
        int score = ArenaManager.Instance.GetScore();
        Tap("HomeButton");
        Assert.True(Loaded("MainMenu"));

        // A second run on the same data folder.
        EngineHost.Reset(Application.persistentDataPath);
        Relaunch();
        RelaunchArenaSave();
        typeof(GameLoader).GetField("SceneInitialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        OpenArenaMenu();
        Tap("RangerChallengeButton");
        amChallengeButton button = ChallengeButton("First Fight");
        Assert.Equal(score.ToString(), button.Score.text);
        Assert.Equal(new[] { "starSilver", "starSilver", null }, new[] { button.Star1, button.Star2, button.Star3 }.Select(s => s.sprite == null ? null : s.sprite.name.Split('/').Last()));
        // Tag Team was never played in this run's data, so its button shows 0.
        Assert.Equal("0", ChallengeButton("Tag Team").Score.text);
    }

    [Fact]
    public void TheAdvertManagerOfTheFirstSceneStaysAndTheArenaScenesReportTheAdvertNotShown()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        AdvertManager adverts = Object.FindObjectOfType<AdvertManager>();
        Assert.True(adverts);
        // The first boot stores DateInitialized, which starts the two-day wait for adverts.
        Assert.True(PlayerPrefs.HasKey("DateInitialized"));

        TrainingDetails details = new TrainingDetails();
        details.rangers.Add("red");
        details.enemies.Add("vivex");
        // Training starts straight from details, with one ranger and one enemy, without going
        // through the menus.
        ArenaManager.Instance.StartTraining(details);
        Assert.True(Loaded("ArenaTrainingScene"));
        Assert.Same(adverts, Object.FindObjectOfType<AdvertManager>());
        // The arena training zone reports that no advert was shown, and no shown event is tagged.
        Assert.Contains(LocalyticsUnity.Localytics.TaggedEvents, e => e.Name.EndsWith("advert_not_shown") && e.Attributes["Zone"] == "ArenaTraining");
        Assert.DoesNotContain(LocalyticsUnity.Localytics.TaggedEvents, e => e.Name.Contains("AdvertShown") || e.Name.Contains("advert_shown"));
    }
}
