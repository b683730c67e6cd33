// The engine's part for the arena menus, scenes and displays: the scenes and prefabs, holding only the objects the game's code looks up in them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ArenaScenes
{
    const string Menu = "Prefabs/CanvasUI/Arena/Menu/";
    const string Arena = "Prefabs/CanvasUI/Arena/";

    public static void Register()
    {
        // Both arena scenes build the same objects through ArenaScene. They differ only in the
        // advert zone handed to their AdvertEntryPoint.
        EngineHost.RegisterScene("ArenaTrainingScene", () => ArenaScene(AdvertZones.ArenaTraining));
        EngineHost.RegisterScene("ArenaChallengeScene", () => ArenaScene(AdvertZones.ArenaChallenge));

        // Each builder receives the empty prefab object p and fills it. The menu's buttons call
        // methods of the module, so Module runs before the UIButton calls that pass select's
        // methods.
        EngineHost.RegisterPrefab(Menu + "amTypeSelect", p =>
        {
            amTypeSelect select = Module<amTypeSelect>(p, true);
            // The three mode buttons sit in one row, 500 units apart around the centre. The back
            // button at (-800, 450) is the same spot every menu here uses.
            StartScenes.UIButton("TrainingButton", p, -500f, 0f, select.OnTrainigModeSelected);
            StartScenes.UIButton("RangerChallengeButton", p, 0f, 0f, select.OnRangerChallengeSelected);
            StartScenes.UIButton("MegazordChallengeButton", p, 500f, 0f, select.OnMegazordChallengeSelected);
            StartScenes.UIButton("BackButton", p, -800f, 450f, select.ExitPanel);
        });
        EngineHost.RegisterPrefab(Menu + "amTrainingMode", p =>
        {
            amTrainingMode training = Module<amTrainingMode>(p, true);
            // The four rows form a two by two grid. Ranger and enemy choices sit on the upper row
            // at y 250 and the chosen teams below at y -150, each column 480 units off the centre.
            training.rangerPanel = Panel("RangerPanel", p, -480f, 250f);
            training.enemyPanel = Panel("EnemyPanel", p, 480f, 250f);
            training.playerTeamPanel = Panel("PlayerTeamPanel", p, -480f, -150f);
            training.enemyTeamPanel = Panel("EnemyTeamPanel", p, 480f, -150f);
            // Only the train button is stored on the module; the back button is just wired to
            // ExitPanel.
            training._trainButton = StartScenes.UIButton("TrainButton", p, 0f, -420f, training.OnTrainSelected);
            StartScenes.UIButton("BackButton", p, -800f, 450f, training.ExitPanel);
        });
        EngineHost.RegisterPrefab(Menu + "amTrainingPortraitButton", p =>
        {
            // The portrait is a 100 by 100 clickable image. Its Cell gives a layout group the same
            // 100 by 100 minimum, which fits inside a 160 high Panel row.
            Root(p, 0f, 0f, 100f, 100f, typeof(Image), typeof(Button));
            Cell(p, 100f, 100f);
            amTrainingPortrait portrait = p.AddComponent<amTrainingPortrait>();
            // Unity UI draws later siblings over earlier ones, so the portrait is made first and
            // the overlays and glow lie over it in this order.
            portrait._portrait = StartScenes.Make("Portrait", p, typeof(Image)).GetComponent<Image>();
            portrait._selectedOverlay = StartScenes.Make("SelectedOverlay", p, typeof(Image));
            portrait._blockedOverlay = StartScenes.Make("BlockedOverlay", p, typeof(Image));
            portrait._iapLockOverlay = StartScenes.Make("IAPLockOverlay", p, typeof(Image));
            portrait._activeGlow = StartScenes.Make("ActiveGlow", p, typeof(Image));
        });
        // The blank has the same root and cell size as the portrait button but nothing else, so it
        // fills a slot in a row without being clickable.
        EngineHost.RegisterPrefab(Menu + "amTrainingPortraitBlank", p => Cell(Root(p, 0f, 0f, 100f, 100f), 100f, 100f));
        // C# evaluates the module reference before the right side of the assignment. Module has
        // therefore added the UIModule by the time ChallengeList looks it up on p for its back
        // button.
        EngineHost.RegisterPrefab(Menu + "amRangerChallengeMode", p => Module<amRangerChallengeMode>(p, true).contentPanel = ChallengeList(p));
        EngineHost.RegisterPrefab(Menu + "amMegazordChallengeMode", p => Module<amMegazordChallengeMode>(p, true).contentPanel = ChallengeList(p));
        // ChallengeButton builds the entries that go into the content RectTransform returned by
        // ChallengeList.
        EngineHost.RegisterPrefab(Menu + "amChallengeButton", ChallengeButton);
        EngineHost.RegisterPrefab(Menu + "amChallengePortrait", p =>
        {
            // Root returns p, so the portrait component lands on the prefab root. Round is made
            // before Portrait and so is drawn under it.
            amChallengePortrait portrait = Root(p, 0f, 0f, 100f, 100f).AddComponent<amChallengePortrait>();
            portrait.roundImage = StartScenes.Make("Round", p, typeof(Image)).GetComponent<Image>();
            portrait.portraitImage = StartScenes.Make("Portrait", p, typeof(Image)).GetComponent<Image>();
        });
        EngineHost.RegisterPrefab(Menu + "amChallengeRangerSelectSimple", p =>
        {
            amChallengeRangerSelect select = Module<amChallengeRangerSelect>(p, true);
            // Instructions sit at the top, with the ranger row and the team row centred below it
            // and the start button at the bottom.
            select._instructions = StartScenes.UI("Instructions", p, 0f, 420f, 800f, 80f, typeof(Text)).GetComponent<Text>();
            select._rangerPanel = Panel("RangerPanel", p, 0f, 150f);
            select._playerTeamPanel = Panel("PlayerTeamPanel", p, 0f, -150f);
            select._startChallengeButton = StartScenes.UIButton("StartChallengeButton", p, 0f, -420f, select.OnStartChallenge);
            StartScenes.UIButton("BackButton", p, -800f, 450f, select.ExitPanel);
        });

        // The displays over a battle let its touches through; the intro text skips ahead on a tap.
        EngineHost.RegisterPrefab(Arena + "ArenaScoreDisplay", p =>
        {
            // Module is called with background false, so no Image is added and nothing spans the
            // screen to catch taps.
            ChallengeScoreDisplay display = Module<ChallengeScoreDisplay>(p, false);
            display._blocksInputToModulesBelow = false;
            display.score = StartScenes.UI("Score", p, 0f, 480f, 300f, 60f, typeof(Text)).GetComponent<Text>();
        });
        EngineHost.RegisterPrefab(Arena + "TrainingScoreDisplay", p =>
        {
            TrainingScoreDisplay display = Module<TrainingScoreDisplay>(p, false);
            display._blocksInputToModulesBelow = false;
            display._scorePanels = new List<RectTransform>();
            // Four panels stack down the right side, 120 units apart. i = 0 sits at y 400 with
            // scale 1, i = 1 at y 280 with 0.8, i = 2 at y 160 with 0.6, and i = 3 at y 40 with
            // scale 0, so the fourth panel starts invisible.
            for (int i = 0; i < 4; i++)
            {
                GameObject panel = StartScenes.UI("ScorePanel" + i, p, 700f, 400f - i * 120f, 300f, 100f);
                // The score, difficulty and title texts are children of each panel rather than of
                // p, and none of them is stored on the display.
                StartScenes.Make("Score", panel, typeof(Text));
                StartScenes.Make("Difficulty", panel, typeof(Text));
                StartScenes.Make("Title", panel, typeof(Text));
                display._scorePanels.Add((RectTransform)panel.transform);
                display._panelScales.Add(Vector3.one * (i < 3 ? 1f - i * 0.2f : 0f));
            }
        });
        // The won and lost displays share one builder, so a change in ChallengeEnd alters both.
        EngineHost.RegisterPrefab(Arena + "ChallengeWonDisplay", ChallengeEnd);
        EngineHost.RegisterPrefab(Arena + "ChallengeLostDisplay", ChallengeEnd);
        EngineHost.RegisterPrefab(Arena + "ChallengeEndRanger", p =>
        {
            // Root here adds no components, so the entry is a plain 240 by 300 rect. The level bar
            // hangs 100 units below the portrait's centre as its child, while the level text is a
            // child of the root.
            Root(p, 0f, 0f, 240f, 300f);
            GameObject portrait = StartScenes.Make("Portrait", p, typeof(Image));
            StartScenes.UI("LevelBar", portrait, 0f, -100f, 200f, 20f, typeof(Image));
            StartScenes.Make("LevelText", p, typeof(Text));
        });
        EngineHost.RegisterPrefab(Arena + "ChallengeEndLevelUp", p =>
        {
            // This is a small 100 by 60 image root built without Module, so it covers no screen
            // area beyond its own rect.
            ChallengeBattleEndLevelUp levelUp = Root(p, 0f, 0f, 100f, 60f, typeof(Image)).AddComponent<ChallengeBattleEndLevelUp>();
            levelUp._blocksInputToModulesBelow = false;
        });
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/FadingUIText", p =>
        {
            FadingUIText text = Module<FadingUIText>(p, false);
            text._blocksInputToModulesBelow = false;
            text._dismissOnAnyTouchEnd = true;
            // The Text is made inside a 900 by 120 Window placed 200 units above centre, and only
            // the Text component is stored.
            text._messageText = StartScenes.Make("Text", StartScenes.UI("Window", p, 0f, 200f, 900f, 120f), typeof(Text)).GetComponent<Text>();
        });
    }

    // The battle scene's objects, and the advert entry point of the scene's zone.
    static void ArenaScene(AdvertZones zone)
    {
        BattleScenes.Battle();
        // The entry point has no parent and is made after all the battle objects. Its zone comes
        // straight from the scene registration.
        StartScenes.Make("AdvertEntryPoint", null, typeof(AdvertEntryPoint)).GetComponent<AdvertEntryPoint>().zone = zone;
    }

    // A module filling the screen; a menu's background stops taps from reaching the modules below it.
    static T Module<T>(GameObject p, bool background) where T : UIModule
    {
        // The root covers 1920 by 1080, with its local position at (960, 540), half of each size.
        Root(p, 960f, 540f, 1920f, 1080f);
        if (background)
        {
            // The background Image is added before T, so T is the last component added and is the
            // one returned.
            p.AddComponent<Image>();
        }
        return p.AddComponent<T>();
    }

    static GameObject Root(GameObject p, float x, float y, float w, float h, params Type[] components)
    {
        // The RectTransform is added first so position and size land on it. Any requested
        // components then go through StartScenes.Add, whose result is returned so calls can be
        // chained, as in Cell(Root(...)).
        RectTransform rect = (RectTransform)p.AddComponent(typeof(RectTransform));
        rect.localPosition = new Vector3(x, y, 0f);
        rect.sizeDelta = new Vector2(w, h);
        return StartScenes.Add(p, components);
    }

    // A row of portraits, side by side.
    static RectTransform Panel(string name, GameObject parent, float x, float y)
    {
        // Every panel is 800 by 160 with a HorizontalLayoutGroup, so its children are placed side
        // by side using the LayoutElement minimums that Cell sets.
        return (RectTransform)StartScenes.UI(name, parent, x, y, 800f, 160f, typeof(HorizontalLayoutGroup)).transform;
    }

    // The size a layout group gives the element.
    static GameObject Cell(GameObject p, float w, float h)
    {
        // Cell returns p so it can wrap Root and end a lambda that hands the object back.
        LayoutElement cell = p.AddComponent<LayoutElement>();
        cell.minWidth = w;
        cell.minHeight = h;
        return p;
    }

    // The scroll view of a challenge list: the buttons go into its content, whose layout the list freezes after a few frames.
    static RectTransform ChallengeList(GameObject p)
    {
        // The back button needs the module already on p. GetComponent finds whichever UIModule is
        // there, so each challenge mode wires to its own ExitPanel.
        StartScenes.UIButton("BackButton", p, -800f, 450f, p.GetComponent<UIModule>().ExitPanel);
        GameObject view = StartScenes.UI("ScrollView", p, 0f, -50f, 1400f, 800f, typeof(ScrollRect));
        // A vertical normalized position of 1 starts the scroll view at its top.
        view.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        // The content starts at the view's 1400 by 800 size, and the ContentSizeFitter then sizes
        // it from its laid-out children. This RectTransform becomes the module's contentPanel.
        return (RectTransform)StartScenes.UI("Content", view, 0f, 0f, 1400f, 800f, typeof(HorizontalLayoutGroup), typeof(ContentSizeFitter)).transform;
    }

    // The objects amChallengeButton and the lists fill in, under the child the list looks up as child/CentralPanel/Score/Stars.
    static void ChallengeButton(GameObject p)
    {
        // Root and cell share 440 by 260, so the layout group in the list's content gives each
        // button a slot of that size.
        Cell(Root(p, 0f, 0f, 440f, 260f, typeof(Image), typeof(Button)), 440f, 260f);
        amChallengeButton button = p.AddComponent<amChallengeButton>();
        // The Button added by Root is fetched back, since Root returns the GameObject and not its
        // components.
        button.button = p.GetComponent<Button>();
        // All visuals go under one child rather than the root, and that child's transform is
        // stored as childTransform.
        GameObject child = StartScenes.Make("child", p);
        button.childTransform = child.transform;
        button.BackgroundLeft = ImageAt("BackgroundLeft", child);
        button.BackgroundRight = ImageAt("BackgroundRight", child);
        button.rangerPortrait = ImageAt("RangerPortrait", child);
        button.enemyPortrait = ImageAt("EnemyPortrait", child);
        button.EnemyPortrat2 = ImageAt("EnemyPortrait2", child);
        button.EnemyPortrat3 = ImageAt("EnemyPortrait3", child);
        button.VivexPortrait = ImageAt("VivexPortrait", child);
        button.Lock = ImageAt("Lock", child);
        // The one-row and two-row enemy groups share x 400 inside the child and differ only in
        // height, 100 against 200.
        button.MultiBattleEnemyPortrait_1Row = (RectTransform)StartScenes.UI("MultiBattleEnemyPortrait_1Row", child, 400f, 0f, 400f, 100f, typeof(LayoutGroup)).transform;
        button.MultiBattleEnemyPortrait_2Row = (RectTransform)StartScenes.UI("MultiBattleEnemyPortrait_2Row", child, 400f, 0f, 400f, 200f, typeof(LayoutGroup)).transform;
        GameObject central = StartScenes.Make("CentralPanel", child);
        button.Title = StartScenes.Make("Title", central, typeof(Text)).GetComponent<Text>();
        GameObject score = StartScenes.Make("Score", central, typeof(Text));
        button.Score = score.GetComponent<Text>();
        // Stars is a child of the Score text, not of CentralPanel, which gives the path named
        // above.
        GameObject stars = StartScenes.Make("Stars", score, typeof(LayoutGroup));
        button.Star1 = ImageAt("Star1", stars);
        button.Star2 = ImageAt("Star2", stars);
        button.Star3 = ImageAt("Star3", stars);
    }

    /// <summary>
    /// Makes an Image child with the given name and returns the Image component rather than the
    /// GameObject.
    /// </summary>
    static Image ImageAt(string name, GameObject parent)
    {
        return StartScenes.Make(name, parent, typeof(Image)).GetComponent<Image>();
    }

    // Won and lost share one layout: the title, score, stars and rounds the display fills, the rangers' XP panel and the two buttons.
    static void ChallengeEnd(GameObject p)
    {
        ChallengeBattleEndDisplay display = Module<ChallengeBattleEndDisplay>(p, true);
        // The AudioSource goes on the root next to the display component.
        p.AddComponent<AudioSource>();
        display._challengeName = StartScenes.UI("ChallengeName", p, 0f, 420f, 800f, 80f, typeof(Text)).GetComponent<Text>();
        display._score = StartScenes.UI("Score", p, 0f, 330f, 600f, 60f, typeof(Text)).GetComponent<Text>();
        display._rounds = StartScenes.UI("Rounds", p, 0f, 260f, 600f, 60f, typeof(Text)).GetComponent<Text>();
        // The stars are made with ImageAt and get no position here, unlike the texts placed with
        // StartScenes.UI.
        display._star1 = ImageAt("Star1", p);
        display._star2 = ImageAt("Star2", p);
        display._star3 = ImageAt("Star3", p);
        // The ranger panel is an empty 1400 by 300 rect at the centre, and the display gets only
        // its RectTransform.
        display._rangerPanelRect = (RectTransform)StartScenes.UI("RangerPanel", p, 0f, 0f, 1400f, 300f).transform;
        // Restart and home sit symmetrically at the bottom, 300 units either side of centre.
        StartScenes.UIButton("RestartButton", p, -300f, -420f, display.OnRestartChallengePressed);
        StartScenes.UIButton("HomeButton", p, 300f, -420f, display.OnHomeButtonPressed);
    }
}
