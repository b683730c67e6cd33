// The engine's part for the battle scene and its prefabs (story battles): the scenes and prefabs, holding only the objects the game's code looks up in them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using static StartScenes;

public static class BattleScenes
{
    const string Characters = "Prefabs/BattlePrefabs/Characters/";
    const string MiniGames = "Prefabs/BattlePrefabs/MiniGames/";
    const string UIPrefabs = "Prefabs/BattlePrefabs/UI/";

    /// <summary>
    /// Each name yields two prefabs in Register: the player's version under rangers/ and an enemy
    /// copy under clones/clone_.
    /// </summary>
    static readonly string[] Rangers = { "red", "black", "blue", "green", "pink" };
    /// <summary>
    /// Megazords are registered like the rangers, with the megazord layout instead.
    /// </summary>
    static readonly string[] Megazords = { "megazord_ST", "megazord_SR", "megazord_PR" };

    // The bosses with their animation component and the bones their attacks aim from.
    static readonly (string name, Type animations, string bones)[] Bosses =
    {
        ("fury", typeof(FuryAnimations), "EnemyWeapon/Tip"),
        ("iceage", typeof(IceageAnimations), "EnemyWeapon/Tip"),
        ("scrapper", typeof(ScrapperAnimations), "EnemyWeapon/Tip; ScrapperBlasterFace; ScrapperBlasterHand"),
        ("stingrage", typeof(StingrageAnimations), "EnemyWeapon/Tip; StingrageStaffTip; StingrageStaffLeft; StingrageStaffMiddle; StingrageStaffRight"),
        ("duplicon", typeof(DupliconAnimations), "EnemyWeapon/Tip; DupliconPokerTip"),
        ("sledge", typeof(SledgeAnimations), "EnemyWeapon/Tip; SledgeBlasterTip; JetpackRight/SledgeJetpackRight; JetpackRight/JetpackRenderable=Renderer; JetpackLeft/SledgeJetpackLeft; JetpackLeft/JetpackRenderable=Renderer"),
    };

    // The attack effects under newAttacks/ whose parts the attack code finds: "prefab: child/path=Component,...; ..." ("." is the
    // root). Effects not listed are only instantiated and stay blank placeholders.
    static readonly string[] Effects =
    {
        "DupliconKick: .=ParticleSystem",
        "DupliconKickCharge: .=ParticleSystem",
        "DupliconKickHit: Point light=Light",
        "DupliconPokerCharge: .=ParticleSystem",
        "DupliconPokerHit: Point light=Light",
        "DupliconPokerProjectile: .=ParticleSystem",
        "DupliconPunch: .=ParticleSystem",
        "DupliconPunchCharge: .=ParticleSystem",
        "DupliconPunchHit: Point light=Light",
        "FurySwordCharge: .=ParticleSystem",
        "FurySwordDetonation: Point light=Light",
        "IceageIceball: .=ParticleSystem",
        "IceageIceballCharge: .=ParticleSystem",
        "IceageIceballChargeFinger: .=ParticleSystem",
        "IceageIceballHit: Point light=Light",
        "MegazordBlaster: Point light=Light; .=ParticleSystem",
        "MegazordBlasterCharge: Particles=ParticleSystem",
        "MegazordBlasterHit: Point light=Light",
        "MegazordClaw: Point light=Light; Claw/Sphere=Renderer; Claw/Trail/Main=Renderer; ClawBottom/Sphere=Renderer; ClawBottom/Trail/Main=Renderer; ClawTop/Sphere=Renderer; ClawTop/Trail/Main=Renderer",
        "MegazordClawCharge: .=ParticleSystem",
        "MegazordClawHit: Point light=Light",
        "MegazordDrill: .=ParticleSystem; PComponent Fire Embers Tail=ParticleSystem; PComponent Molten Ball Tail=ParticleSystem; Point light=Light",
        "MegazordDrillHit: Point light=Light",
        "MegazordDrillPowerUp: .=ParticleSystem",
        "MegazordKick: Point light=Light",
        "MegazordKickCharge: .=ParticleSystem",
        "MegazordKickDetonation: Point light=Light",
        "MegazordSaber: Point light=Light; Sphere=Renderer; Trail/Main=Renderer",
        "MegazordSaberHit: Point light=Light",
        "MegazordShoulder: .=ParticleSystem; Point light=Light; smoke=ParticleSystem",
        "MegazordShoulderCharge: .=ParticleSystem",
        "MegazordShoulderDetonation: .=ParticleSystem; KYdust=ParticleSystem; Point light=Light",
        "RangerTrails/BlackTrail: .=TrailRenderer",
        "RangerTrails/BlueTrail: .=TrailRenderer",
        "RangerTrails/GreenTrail: .=TrailRenderer",
        "RangerTrails/PinkTrail: .=TrailRenderer",
        "RangerTrails/RedTrail: .=TrailRenderer",
        "RangersBlasterCharge: .=ParticleSystem",
        "RangersBlasterHit: Color Line Explosion=ParticleSystem; Point light=Light",
        "RangersBlasterShot: Corkscrew Tails; Point light=Light",
        "RangersBlasterShot_SMALL: Corkscrew Tails; Point light=Light; .=ParticleSystem",
        "RangersFireCharge: .=ParticleSystem",
        "RangersFireHit: ColorFirework=ParticleSystem; Point light=Light",
        "RangersFireball: Color Trail=ParticleSystem; Point light=Light",
        "RangersFlashHit: Color Line Explosion=ParticleSystem; Point light=Light",
        "RangersFlashSaber: Color Trail=ParticleSystem; Point light=Light; Sphere=Renderer; Trail/Main=Renderer",
        "RangersIceCharge: .=ParticleSystem",
        "RangersIceHit: ColorFirework=ParticleSystem; Point light=Light",
        "RangersIceball: Color Ice Embers Tail=ParticleSystem; Point light=Light",
        "VivexBlaster: .=ParticleSystem",
        "VivexBlasterHit: Point light=Light",
        "VivexBlaster_SMALL: .=ParticleSystem",
        "VivexPunchKickDetonation: Point light=Light",
        "VivexPunchKickPowerUp: .=ParticleSystem",
        "scrapperBlaster: .=ParticleSystem",
        "scrapperBlasterCharge: .=ParticleSystem",
        "scrapperBlasterHit: Point light=Light",
        "scrapperBlaster_SMALL: Point light=Light; .=ParticleSystem",
        "scrapperHand: .=GiantHandSwatter",
        "scrapperHandHit: Point light=Light",
        "scrapperKick: .=ParticleSystem",
        "scrapperKickCharge: .=ParticleSystem",
        "scrapperKickHit: Point light=Light",
        "sledgeBlaster: .=ParticleSystem",
        "sledgeBlasterCharge: .=ParticleSystem",
        "sledgeBlasterHit: Point light=Light",
        "sledgeBlaster_SMALL: .=ParticleSystem",
        "sledgeJetpack: .=ParticleSystem",
        "sledgeKick: .=ParticleSystem",
        "sledgeKickCharge: .=ParticleSystem",
        "sledgeKickHit: Point light=Light",
        "stingrageBlaster: .=ParticleSystem",
        "stingrageBlasterCharge_SMALL: .=ParticleSystem",
        "stingrageBlasterHit: Point light=Light",
        "stingrageBlaster_SMALL: .=ParticleSystem",
        "stingrageElectricBall: .=ParticleSystem",
        "stingrageElectricBallDetonation: Point light=Light",
        "stingrageKick: .=ParticleSystem",
        "stingrageKickCharge: .=ParticleSystem",
        "stingrageKickHit: Point light=Light",
        "stingrageLightningCharge: .=ParticleSystem"
    };

    /// <summary>
    /// Maps the component names used in specs to their types. Parts looks every name up here, so a
    /// spec naming a component missing from this table throws KeyNotFoundException when that prefab
    /// is built.
    /// </summary>
    static readonly Dictionary<string, Type> PartTypes = new Dictionary<string, Type>
    {
        { "Light", typeof(Light) }, { "ParticleSystem", typeof(ParticleSystem) }, { "Renderer", typeof(Renderer) },
        { "TrailRenderer", typeof(TrailRenderer) }, { "GiantHandSwatter", typeof(GiantHandSwatter) }, { "AudioSource", typeof(AudioSource) },
        { "Saber", typeof(Saber) }, { "Blaster", typeof(Blaster) }, { "BlasterExtended", typeof(BlasterExtended) }, { "MegazordSword", typeof(MegazordSword) },
    };

    // The biped bones every humanoid character is found by.
    const string Bip = "Bip001 L Toe0; Bip001 R Toe0; Bip001 L Hand; Bip001 R Hand; Bip001 Head; ";

    public static void Register()
    {
        // Only the story scene is tied to Battle here; the arena scenes reach the same builder
        // through ArenaScenes.ArenaScene.
        EngineHost.RegisterScene("BattleScene", Battle);
        // Unity's script execution order: the HP bars are built in BattleUI.Start from the characters that register in
        // their own Start, so BattleUI starts after them.
        EngineHost.SetExecutionOrder(typeof(BattleUI), 100);

        // The loop variable is used only in the path, so all five colours build the identical
        // object layout. Only the player's version is made tappable.
        foreach (string ranger in Rangers)
        {
            EngineHost.RegisterPrefab(Characters + "rangers/" + ranger, p => Tappable(Ranger(p, typeof(BattleCharacter_Ranger))));
            EngineHost.RegisterPrefab(Characters + "clones/clone_" + ranger, p => Ranger(p, typeof(BattleCharacter_Enemy)));
        }
        // Megazords follow the same pattern: three player prefabs with a tap collider and three
        // enemy clones without.
        foreach (string megazord in Megazords)
        {
            EngineHost.RegisterPrefab(Characters + "rangers/" + megazord, p => Tappable(Megazord(p, typeof(BattleCharacter_Megazord))));
            EngineHost.RegisterPrefab(Characters + "clones/clone_" + megazord, p => Megazord(p, typeof(BattleCharacter_Enemy)));
        }
        // Bip ends with "; ", so prefixing it joins the shared biped bones and the character's own
        // parts into one spec. Here vivex also gets a Blaster child with a Renderer and a Blaster
        // component, plus a Tip under it.
        EngineHost.RegisterPrefab(Characters + "vivex", p => Character(p, typeof(BattleCharacter_Enemy), typeof(VivexAnimation), Bip + "EnemyWeapon/Tip; Blaster=Renderer,Blaster; Blaster/Tip"));
        // Vivizord gets no Bip prefix, so none of the biped bones are made for it, only its own
        // named bones.
        EngineHost.RegisterPrefab(Characters + "vivizord", p => Character(p, typeof(BattleCharacter_Enemy), typeof(VivizordAnimations),
            "Vivizord_LEFT_FOOT; Vivizord_RIGHT_FOOT; VIVIZORD_RIGHT_HAND; VIVIZORD_LEFT_HAND; VIVIZORD_TAIL_START; VIVIZORD_TAIL_TIP; VIVIZORD_HEAD"));
        // C# gives each foreach iteration its own boss variable. Every lambda therefore keeps its
        // own boss's animation type and bones rather than the last entry's.
        foreach (var boss in Bosses)
        {
            EngineHost.RegisterPrefab(Characters + boss.name, p => Character(p, typeof(BattleCharacter_Boss), boss.animations, Bip + boss.bones));
        }
        // ComboPoint is registered with an empty builder, so it exists only as a bare object.
        EngineHost.RegisterPrefab(Characters + "rangers/ComboPoint", p => { });
        EngineHost.RegisterPrefab(Characters + "Shadow_Foot", p => Add(p, typeof(Renderer), typeof(FootShadow)));
        EngineHost.RegisterPrefab(Characters + "Shadow_Body", p => Add(p, typeof(Renderer), typeof(BodyShadow)));

        EngineHost.RegisterPrefab("Prefabs/FinalEnvironments/CharacterLights", p =>
        {
            Make("RangerLight", p, typeof(Light));
            Make("EnemyLight", p, typeof(Light));
            Make("CloneLight", p, typeof(Light));
        });
        EngineHost.RegisterPrefab("Prefabs/EndOfBattleMusicManager", p =>
        {
            p.AddComponent<EndOfBattleMusicManager>();
            // The sound source is routed to a mixer group named BattleEndSfx, which is created
            // here in code.
            p.AddComponent<AudioSource>().outputAudioMixerGroup = new AudioMixerGroup { name = "BattleEndSfx" };
        });
        // Each entry is split at ": " into name and spec. For "MegazordBlaster: Point light=Light;
        // .=ParticleSystem" this registers newAttacks/MegazordBlaster, with a Point light child
        // holding a Light and a ParticleSystem on the root.
        foreach (string effect in Effects)
        {
            string[] spec = effect.Split(": ");
            // spec is declared inside the loop, so each lambda holds its own pair. spec[1] exists
            // for every listed entry because each has text after ": ".
            EngineHost.RegisterPrefab("newAttacks/" + spec[0], p => Parts(p, spec[1]));
        }
        // UI and mini-game prefabs are registered after the characters and effects, in two
        // helpers.
        RegisterUI();
        RegisterMiniGames();
    }

    // The parts of a spec "child/path=Component,...; ...", each made where missing.
    static GameObject Parts(GameObject root, string spec)
    {
        // Parts are handled left to right, and each is either "path" or "path=Type,Type". A part
        // with no "=", such as "Corkscrew Tails" or "Saber/Tip", only ensures that object exists
        // without adding a component.
        foreach (string part in spec.Split("; "))
        {
            string[] named = part.Split('=');
            // With "Blaster=Renderer,Blaster" the child Blaster gets both a Renderer and a Blaster
            // component. Otherwise an empty Type array is passed, so Path adds nothing.
            Path(root, named[0], named.Length > 1 ? Array.ConvertAll(named[1].Split(','), c => PartTypes[c]) : new Type[0]);
        }
        // Returning root lets Parts wrap builders such as Bar and Button that return the prefab.
        return root;
    }

    // The object at a path of names below root ("." is root itself), made where missing, with the given components.
    static GameObject Path(GameObject root, string path, params Type[] components)
    {
        // The walk starts at root and moves one child down per name, so the final transform is the
        // object the components go on.
        Transform at = root.transform;
        // "." gives an empty list of steps, so the components are added to root itself. Only '/'
        // splits names, so names with spaces such as "Point light" stay whole.
        foreach (string name in path == "." ? new string[0] : path.Split('/'))
        {
            // Each name is looked up among the current object's children, and a child is made only
            // when none matches. Two parts naming the same path, such as "Saber=..." and
            // "Saber/Tip", therefore share one Saber object.
            at = at.Find(name) ?? Make(name, at.gameObject).transform;
        }
        // Components are added to the object at the end of the path only; objects made along the
        // way stay bare.
        return Add(at.gameObject, components);
    }

    // The battle scene's objects; the arena scenes hold the same.
    public static void Battle()
    {
        // The main camera sits 2 up and 9 back from the origin and is turned to face it.
        Camera main = Make("Main Camera", null, typeof(Camera), typeof(CameraInstance_Main), typeof(CameraController), typeof(AudioSource)).GetComponent<Camera>();
        main.transform.position = new Vector3(0f, 2f, -9f);
        main.transform.LookAt(Vector3.zero);
        // The touch controller, screen fader and asset bundle handler all live on the UI camera's
        // object.
        Camera ui = Make("UI Camera", null, typeof(Camera), typeof(CameraInstance_UI), typeof(ScreenFader), typeof(TouchController), typeof(AssetBundleHandler)).GetComponent<Camera>();
        // The HUD is laid out in front of this camera, which looks at no part of the battlefield (its culling mask's part).
        ui.transform.position = new Vector3(0f, 1000f, 0f);
        // The touch controller is given both cameras, with the UI camera listed before the main
        // one.
        ui.GetComponent<TouchController>()._orderedSceneCameras = new Camera[] { ui, main };

        // The three holders are empty top-level objects with no components, made before
        // BattleScene.
        Make("Holder_Rangers", null);
        Make("Holder_Enemies", null);
        Make("Holder_GeneratedObjects", null);

        // One object carries the battle controller, the UI, both enemy turn kinds, the attack
        // manager and every mini-game component, so all of them sit on the same BattleScene
        // object.
        GameObject battle = Make("BattleScene", null, typeof(BattleScene), typeof(BattleUI), typeof(RangerTurn), typeof(EnemyTurn_Normal), typeof(EnemyTurn_Special),
            typeof(AttackManager), typeof(qteGame), typeof(multitapGame), typeof(targetGame), typeof(swipeGame), typeof(GuardMiniGame), typeof(RecoveryMiniGame));
        battle.GetComponent<BattleScene>()._audioMixer = new AudioMixer();
        // TutorialManager and VOManager are children of the battle object, each with its own
        // AudioSource beside it.
        Make("TutorialManager", battle, typeof(TutorialManager), typeof(AudioSource));
        Make("VOManager", battle, typeof(VOManager), typeof(AudioSource));
        // The back key pauses, and in the pause leaves the battle.
        Make("AndroidBattleBackListener", battle, typeof(AndroidBattleBackListener)).GetComponent<TouchBasic>()._activeWhenPaused = true;
        // BattleInitialiser is made last and without a parent, after every object above exists.
        Make("BattleInitialiser", null, typeof(BattleInitialiser));
    }

    // A character: its BattleCharacter and animation components, the sound sources and the bones it is found by.
    static GameObject Character(GameObject p, Type character, Type animations, string bones)
    {
        // Animation, the BattleCharacter type, the animation type and a Renderer go on the root
        // itself. Every character then gets three named AudioSource children ahead of its bones.
        Add(p, typeof(Animation), character, animations, typeof(Renderer));
        // For a ranger the spec starts with the three sound sources, then "Bip001 L Toe0; ...",
        // then the weapon parts, all parsed by Parts in that order.
        return Parts(p, "VO_SoundSource=AudioSource; SFX_SoundSource=AudioSource; SFX_SpecialSoundSource=AudioSource; " + bones);
    }

    // A ranger or megazord of the player's team is picked by a tap on it too.
    static void Tappable(GameObject p)
    {
        // The box is 1 wide, 2 high and 1 deep. The enemy clones get no collider or tap handler.
        p.AddComponent<OnRangerTapped>();
        p.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
    }

    static GameObject Ranger(GameObject p, Type character)
    {
        // A ranger's weapons are three children, Saber, Blaster and BlasterExtended. Each has a
        // Renderer, its own weapon component and a Tip child.
        return Character(p, character, typeof(RangerAnimations), Bip + "Saber=Renderer,Saber; Saber/Tip; Blaster=Renderer,Blaster; Blaster/Tip; BlasterExtended=Renderer,BlasterExtended; BlasterExtended/Tip");
    }

    static GameObject Megazord(GameObject p, Type character)
    {
        // The megazord adds its own attack points to the biped bones. Only MegazordSword carries a
        // Renderer, its MegazordSword component and a Tip.
        return Character(p, character, typeof(MegazordAnimations), Bip + "MegazordSwordTRexHead; MegazordSwordTRexTail; MegazordDrill; MegazordClaw; MegazordBlaster; MegazordSword=Renderer,MegazordSword; MegazordSword/Tip");
    }

    static void RegisterUI()
    {
        EngineHost.RegisterPrefab(UIPrefabs + "BattleMenuPrefab", p =>
        {
            BattleMenu menu = p.AddComponent<BattleMenu>();
            // Sized in world units at the UI camera's depth 0.5, where the menu is pinned to the top left; the buttons sit in the
            // part left on screen when it hides.
            Make("Background", p, typeof(Renderer)).transform.localScale = new Vector3(0.3f, 0.1f, 1f);
            Make("TutorialOverlay", p, typeof(Renderer));
            menu._pauseOverlay = Make("PauseOverlay", p, typeof(Renderer));
            menu._pauseOverlayBackground = Make("PauseOverlayBackground", p, typeof(Renderer));
            // The burger and pause buttons share x 0.09 and the same OnPauseTapped component, and
            // both sit directly on the menu root.
            menu._burgerButton = MenuButton("BurgerButton", p, 0.09f, typeof(OnPauseTapped));
            menu._pauseButton = MenuButton("PauseButton", p, 0.09f, typeof(OnPauseTapped));
            // The overlay's buttons are children of its background: main menu and back share x
            // -0.1, and replay sits at 0.1. All of them go through MenuButton, so they respond
            // while paused.
            menu._mainMenuButton = MenuButton("MainMenuButton", menu._pauseOverlayBackground, -0.1f, typeof(OnGoToMainMenuTapped));
            // The arena's back button, which leads out to the arena's battle select.
            menu._backButton = MenuButton("BackButton", menu._pauseOverlayBackground, -0.1f, typeof(OnGoToChapterSelectTapped));
            // Replay is made but not stored on the menu.
            MenuButton("ReplayButton", menu._pauseOverlayBackground, 0.1f, typeof(OnReplayTapped));
        });
        // Bar builds the shared health bar parts; the ranger bar adds portrait_selected and
        // glow_selected renderers on top.
        EngineHost.RegisterPrefab(UIPrefabs + "hpBar_ranger", p => Parts(Bar(p, typeof(hpBar_ranger)), "portrait_selected=Renderer; glow_selected=Renderer"));
        EngineHost.RegisterPrefab(UIPrefabs + "hpBar_enemy", p =>
        {
            Bar(p, typeof(hpBar_enemy));
            Make("target", p, typeof(Renderer));
            // The target tutorial waits for a tap on another enemy's bar.
            p.GetComponent<TouchBasic>()._activeForTargetTutorial = true;
        });
        // Both buttons get the flat-collider Button setup. ComboButton adds charged and glow
        // renderers, and SymbolButton adds a Symbol renderer.
        EngineHost.RegisterPrefab(UIPrefabs + "ComboButton", p => Parts(Button(p, typeof(ComboButton)), "charged=Renderer; glow=Renderer"));
        EngineHost.RegisterPrefab(UIPrefabs + "SymbolButtonPrefab", p => Parts(Button(p, typeof(SymbolButton)), "Symbol=Renderer"));
        // i is used only in the path string, built before registering, so the lambdas capture
        // nothing from the loop and the four prefabs are numbered 0 to 3.
        for (int i = 0; i < 4; i++)
        {
            EngineHost.RegisterPrefab(UIPrefabs + "ComboParticles_seperator_" + i, p => p.AddComponent<ParticleSystem>());
        }
        EngineHost.RegisterPrefab(UIPrefabs + "EndScreen3", p =>
        {
            Add(p, typeof(EndScreenController3), typeof(AudioSource));
            Make("Background", p, typeof(Renderer));
            // Star i lands at x -0.2 + 0.2 (i - 1), giving -0.2, 0 and 0.2, all at y 0.3.
            for (int i = 1; i <= 3; i++)
            {
                Make("Star" + i, p, typeof(Renderer)).transform.localPosition = new Vector3(-0.2f + 0.2f * (i - 1), 0.3f, 0f);
            }
            // Five ranger slots run from x -0.4 to 0.4 in 0.2 steps at y 0. Each has its level
            // text and a thin level bar scaled 0.15 by 0.02.
            for (int i = 1; i <= 5; i++)
            {
                GameObject ranger = Make("Ranger" + i, p, typeof(Renderer));
                ranger.transform.localPosition = new Vector3(-0.4f + 0.2f * (i - 1), 0f, 0f);
                Make("LevelText", ranger, typeof(DynamicText));
                Make("LevelBar", ranger, typeof(Renderer)).transform.localScale = new Vector3(0.15f, 0.02f, 1f);
            }
            // Next and Back share x 0.3, so they occupy the same spot, and Restart mirrors them at
            // -0.3.
            EndButton("NextButton", p, 0.3f);
            EndButton("BackButton", p, 0.3f);
            EndButton("RestartButton", p, -0.3f);
        });
        EngineHost.RegisterPrefab("Prefabs/BattlePrefabs/EndScreen/PlusOnePrefab", p => Add(p, typeof(Renderer), typeof(PlusOne)));
        EngineHost.RegisterPrefab("Prefabs/BattlePrefabs/TutorialArrow", p => p.AddComponent<Renderer>());
        EngineHost.RegisterPrefab("Prefabs/BattlePrefabs/TutorialHighlight", p => p.AddComponent<Renderer>());
        EngineHost.RegisterPrefab("Prefabs/BattlePrefabs/RangerDeathEffect", p => p.AddComponent<ParticleSystem>());
    }

    static void RegisterMiniGames()
    {
        EngineHost.RegisterPrefab(MiniGames + "Target_QTE_2", p =>
        {
            // The QTE root carries only qteScript. Its two circles are separate touch targets with
            // qteTouch, while the highlight, symbol and particles are plain children.
            p.AddComponent<qteScript>();
            Make("HighlightCircle", p, typeof(Renderer));
            Button("InnerCircle", p, typeof(qteTouch));
            Button("ShrinkingCircle", p, typeof(qteTouch));
            Make("Symbol", p, typeof(Renderer));
            Make("Particle System", p, typeof(ParticleSystem), typeof(Renderer));
            Hand(p);
        });
        EngineHost.RegisterPrefab(MiniGames + "Target_Multitap_2", p =>
        {
            // In the multitap game the touch target is the Target child, and its progress, symbol
            // and particles are made under it rather than under the root.
            GameObject target = Button("Target", p, typeof(multitapTargetScript));
            Make("Progress", target, typeof(Renderer));
            Make("Symbol", target, typeof(Renderer));
            Make("Particle System", target, typeof(ParticleSystem), typeof(Renderer));
            Hand(p);
        });
        EngineHost.RegisterPrefab(MiniGames + "Target_Tap_2", p =>
        {
            // Here the root itself is the touch target. Its rotating part holds four rings, each
            // with a Main renderer, and a Center holding the Symbol.
            Button(p, typeof(Target));
            GameObject rotating = Make("RotatingTarget", p, typeof(TargetColorAndRotation));
            foreach (string ring in new[] { "Inner", "Outer", "Middle", "Shadow" })
            {
                Make("Main", Make(ring, rotating), typeof(Renderer));
            }
            Make("Symbol", Make("Center", rotating), typeof(Renderer));
            Hand(p);
        });
        EngineHost.RegisterPrefab(MiniGames + "TargetBlasterCharge", p => p.AddComponent<ParticleSystem>());
        EngineHost.RegisterPrefab(MiniGames + "Target_Swipe_2", p =>
        {
            Button(p, typeof(swipeGuide));
            GameObject guide = Make("Guide", p);
            // The ends of the bar the swipe is scored along.
            Make("start", guide).transform.localPosition = new Vector3(-0.5f, 0f, 0f);
            Make("end", guide).transform.localPosition = new Vector3(0.5f, 0f, 0f);
            // Four arrows go under the guide, each with a front and a back renderer.
            for (int i = 1; i <= 4; i++)
            {
                GameObject arrow = Make("arrow" + i, guide);
                Make("front", arrow, typeof(Renderer));
                Make("back", arrow, typeof(Renderer));
            }
            Hand(p);
        });
        EngineHost.RegisterPrefab(MiniGames + "SwipeGuideEndParticles", p => p.AddComponent<ParticleSystem>());
        EngineHost.RegisterPrefab(MiniGames + "NewGuardTarget", p =>
        {
            Button(p, typeof(NewGuardTarget));
            Make("Symbol", p, typeof(Renderer));
            GameObject spokes = Make("SpokeContainer", p);
            // Eight spokes, Spoke1 to Spoke8, go under one container.
            for (int i = 1; i <= 8; i++)
            {
                Make("Spoke" + i, spokes, typeof(Renderer));
            }
            Hand(p);
        });
        // GuardShield gets a renderer and its logic but no collider.
        EngineHost.RegisterPrefab(MiniGames + "GuardShield", p => Add(p, typeof(Renderer), typeof(GuardShieldLogic)));
        EngineHost.RegisterPrefab(MiniGames + "RecoveryTargetPrefab2", p =>
        {
            // The recovery target holds two renderers, made in this order.
            Button(p, typeof(RecoveryTarget));
            Make("FirstRenderable", p, typeof(Renderer));
            Make("SecondRenderable", p, typeof(Renderer));
            Hand(p);
        });
    }

    // The collider of a flat touchable: a unit quad (the prefab's scale sizes it).
    static readonly Vector3 Flat = new Vector3(1f, 1f, 0f);

    // A touchable 3D button: its component and a quad collider.
    static GameObject Button(GameObject p, Type touch)
    {
        // The touch component type is passed in, so one helper serves every touchable. The
        // collider is the flat unit quad.
        Add(p, typeof(Renderer), touch);
        p.AddComponent<BoxCollider>().size = Flat;
        return p;
    }

    /// <summary>
    /// Makes a new child under parent and turns it into a button.
    /// </summary>
    static GameObject Button(string name, GameObject parent, Type touch)
    {
        return Button(Make(name, parent), touch);
    }

    static GameObject MenuButton(string name, GameObject parent, float x, Type touch)
    {
        GameObject button = Button(name, parent, touch);
        // GetComponent<TouchBasic> finds the touch component passed in; if that type is not a
        // TouchBasic the result is null and this assignment throws. Marking it active while paused
        // lets it respond during the pause.
        button.GetComponent<TouchBasic>()._activeWhenPaused = true;
        button.transform.localPosition = new Vector3(x, 0f, 0f);
        // The 0.05 scale also shrinks the unit quad collider to 0.05 by 0.05.
        button.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
        return button;
    }

    static void EndButton(string name, GameObject endScreen, float x)
    {
        // End screen buttons get a renderer and the flat collider but no touch component.
        GameObject button = Make(name, endScreen, typeof(Renderer));
        button.AddComponent<BoxCollider>().size = Flat;
        // All three sit at y -0.35, and the 0.11 by 0.15 scale also sizes their collider.
        button.transform.localPosition = new Vector3(x, -0.35f, 0f);
        button.transform.localScale = new Vector3(0.11f, 0.15f, 1f);
    }

    static GameObject Bar(GameObject p, Type bar)
    {
        // Bars pair the given bar type with a TouchBasic, which hpBar_enemy then fetches to set
        // its tutorial flag.
        Add(p, bar, typeof(TouchBasic));
        p.AddComponent<BoxCollider>().size = Flat;
        // Every bar gets healthBar, portrait and glow renderers. Returning p lets hpBar_ranger add
        // its own parts.
        return Parts(p, "healthBar=Renderer; portrait=Renderer; glow=Renderer");
    }

    static void Hand(GameObject p)
    {
        // Every mini-game target gets a TutorialHand child with three renderers: hand,
        // hand_pressed and hand_forbidden.
        GameObject hand = Make("TutorialHand", p, typeof(newTutorialHand));
        Make("hand", hand, typeof(Renderer));
        Make("hand_pressed", hand, typeof(Renderer));
        Make("hand_forbidden", hand, typeof(Renderer));
    }
}
