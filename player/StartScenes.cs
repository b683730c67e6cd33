// The engine's part of the start: the scenes and prefabs of the start path, holding only the objects the game's code looks up in them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public static class StartScenes
{
    /// <summary>
    /// The scene SplashScreen builds, and the first name registered below.
    /// </summary>
    public const string FirstScene = "SplashScreen";

    /// <summary>
    /// Scenes are registered as a name plus a method that creates their objects from nothing.
    /// Prefabs are registered as a load path plus a method that fills in the GameObject p it is
    /// handed, so each prefab builder only adds components and children. The other scene groups'
    /// Register calls at the end add their prefabs to the same host.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(FirstScene, SplashScreen);
        // The loading scene holds just the LoadingScreen component, whose Start closes any UI
        // modules and loads AppController's sceneToLoad.
        EngineHost.RegisterScene("LoadingScreen", () => Make("LoadingScreen", null, typeof(LoadingScreen)));
        EngineHost.RegisterScene("MainMenu", MainMenu);
        EngineHost.RegisterScene("ComicMovieScene", ComicMovieScene);

        EngineHost.RegisterPrefab("Prefabs/EventSystem", p => p.AddComponent<EventSystem>());
        EngineHost.RegisterPrefab("Prefabs/Arena/ArenaManagerPrefab", p => p.AddComponent<ArenaManager>());
        EngineHost.RegisterPrefab("Prefabs/SfxManager", p =>
        {
            p.AddComponent<SfxManager>();
            p.AddComponent<AudioSource>().outputAudioMixerGroup = new AudioMixerGroup { name = "Sfx" };
        });
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/UIManager", p =>
        {
            // The UI manager prefab brings its own camera, and BaseCanvas is made as its child.
            p.AddComponent<Camera>();
            p.AddComponent<UIManager>();
            Make("BaseCanvas", p, typeof(Canvas));
        });
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/MenuButtons", p => p.AddComponent<MenuButtons>());
        // The corner buttons are unit quads with a collider, as MenuButtons lays them out.
        EngineHost.RegisterPrefab("PriveTecButton", p =>
        {
            Add(p, typeof(PriveTecButton_3D), typeof(BoxCollider));
            Make("Glow", p);
            BookshelfScenes.MoreFromButton(p);
        });
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/Buttons/RangersButton", p => Add(p, typeof(TouchBasic), typeof(BoxCollider)));
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/Buttons/ParentsButton", p => Add(p, typeof(TouchBasic), typeof(BoxCollider)));
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/Buttons/MusicButton", p => Add(p, typeof(TouchBasic), typeof(Renderer), typeof(BoxCollider)));
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/RangerProgress/RangerProgressScreen", RangerProgressScreen);
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/NavButtonAreaPrefab", p => p.AddComponent<TouchBasic>());
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/NavButtonPrefab", p =>
        {
            Add(p, typeof(TouchBasic), typeof(Renderer));
            // The highlight is a separate child renderer named Highlighted under the button.
            Make("Highlighted", p, typeof(Renderer));
        });
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/NavButtonArrowPrefab", p =>
        {
            p.AddComponent<Renderer>();
            Make("Highlighted", p, typeof(Renderer));
        });
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/PRSlidingArenaModePanelPrefab", p =>
        {
            p.AddComponent<PRSlidingArenaPanel>();
            Make("MainTexture", p, typeof(BoxCollider));
            Make("TouchGlow", p, typeof(Renderer));
        });
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/PRSlidingPanelPrefab", ChapterPanel);

        BattleScenes.Register();
        ParentsScenes.Register();
        ArenaScenes.Register();
        // ServicesScenes.Register adds the URL gate and the marketing message module with its
        // MessageButton.
        ServicesScenes.Register();
        BookshelfScenes.Register();
        InBattleScenes.Register();
    }

    static void SplashScreen()
    {
        // Make returns the GameObject, so GetComponent fetches the Camera it just added; the
        // camera is then listed as the TouchController's only scene camera.
        Camera camera = Make("Main Camera", null, typeof(Camera), typeof(TouchController), typeof(AssetBundleHandler)).GetComponent<Camera>();
        camera.GetComponent<TouchController>()._orderedSceneCameras = new Camera[] { camera };
        GameObject splash = Make("SplashScreenManager", null, typeof(SplashScreenManager));
        Make("SplashLogo", splash, typeof(Renderer));
        Make("SplashBackground", splash, typeof(Renderer));
        SplashScreenManager manager = splash.GetComponent<SplashScreenManager>();
        manager._associatedCamera = camera;
        // A single splash entry whose logo and background are blank 1 by 1 textures.
        manager._splashScreens = new List<SplashScreenTextures> { new SplashScreenTextures { SplashLogo = new Texture2D(1, 1), SplashBackground = new Texture2D(1, 1) } };
        Make("AdvertManager", null, typeof(AdvertManager));
        // Adds STExternals with STExternalsInit, and the AssetBundleConfig handler pointed at the
        // Data/AssetBundleConfig path.
        ServicesScenes.Splash();
    }

    static void MainMenu()
    {
        Camera camera = Make("UI Camera", null, typeof(Camera), typeof(CameraInstance_UI), typeof(ScreenFader), typeof(TouchController), typeof(AssetBundleHandler), typeof(AudioSnapshotManager), typeof(AndroidMainMenuBackListener)).GetComponent<Camera>();
        camera.GetComponent<TouchController>()._orderedSceneCameras = new Camera[] { camera };
        AudioSnapshotManager snapshots = camera.GetComponent<AudioSnapshotManager>();
        // Both snapshots belong to one mixer and are told apart only by their names, Default and
        // MuteMusic.
        AudioMixer mixer = new AudioMixer();
        snapshots._defaultSnapshot = new AudioMixerSnapshot { name = "Default", audioMixer = mixer };
        snapshots._muteMusicSnapshot = new AudioMixerSnapshot { name = "MuteMusic", audioMixer = mixer };
        Make("VOManager", null, typeof(AudioSource), typeof(VOManager));
        // The panels sit at z 0, the depth-2 plane the carousel and its drags are measured on.
        camera.transform.position = new Vector3(0f, 0f, -2f);
        // The swipe area: the carousel only takes touches that hit its own collider.
        Make("ChapterMenu", null, typeof(SlidingPanelMotionControl), typeof(SlidingPanelMenu), typeof(PRSlidingPanelFactory)).AddComponent<BoxCollider>().size = new Vector3(4.2f, 2.4f, 0f);
        // The inner Make runs first, so Ray is created as a child of the MainMenuParticles object
        // rather than at the scene root.
        Make("Ray", Make("MainMenuParticles", null, typeof(ParticleSystem), typeof(MainMenuParticles)));
        // Adds the Services object with SwrveMessageHandler and InAppReviewManager.
        ServicesScenes.MainMenu();
        BookshelfScenes.MainMenu();
    }

    // The movie plays on the stand-in; a tap on the skip button or the controller's timer goes on to the next scene.
    static void ComicMovieScene()
    {
        Camera camera = Make("Main Camera", null, typeof(Camera), typeof(TouchController)).GetComponent<Camera>();
        camera.GetComponent<TouchController>()._orderedSceneCameras = new Camera[] { camera };
        // Same camera depth as the main menu, so content at z 0 sits 2 units ahead of the camera.
        camera.transform.position = new Vector3(0f, 0f, -2f);
        Make("ComicMovieSceneController", null, typeof(ComicMovieSceneController));
        // The skip button is given this scene's camera as its associated camera.
        Make("NextSceneButton", null, typeof(NextSceneButton), typeof(BoxCollider)).GetComponent<NextSceneButton>()._associatedCamera = camera;
    }

    // PRRangerXPOverlay's children: one portrait per ranger name, with its level bar and text; any tap closes it.
    static void RangerProgressScreen(GameObject screen)
    {
        screen.AddComponent<PRRangerXPOverlay>();
        Make("RangerXPBackground", screen, typeof(Renderer));
        Make("BackgroundOverlay", screen, typeof(Renderer), typeof(BoxCollider));
        // One portrait per key of rangerNameToID, named by that key; dictionary keys are unique,
        // so no two portraits share a name. With five names there would be five portraits, each
        // with its own LevelBar and LevelText.
        foreach (string ranger in GlobalVariables.rangerNameToID.Keys)
        {
            GameObject portrait = Make(ranger, screen, typeof(Renderer));
            Make("LevelBar", portrait, typeof(Renderer));
            Make("LevelText", portrait, typeof(DynamicText));
        }
    }

    // The children PRSlidingPanel.ProcessPanelData finds, with the renderers and colliders it asks them for.
    static void ChapterPanel(GameObject panel)
    {
        panel.AddComponent<PRSlidingPanel>();
        Make("MainTexture", panel, typeof(Renderer), typeof(BoxCollider));
        // The inner Make creates Border under the panel, and this TouchGlow goes under Border. The
        // name TouchGlow repeats under Border, under each SubImage and under the preview button,
        // but each one sits under a different parent.
        Make("TouchGlow", Make("Border", panel), typeof(Renderer));
        // The sub-images and the preview button sit apart on the panel, in front of the main texture.
        for (int i = 1; i <= 3; i++)
        {
            GameObject subImage = Make("SubImage" + i, panel, typeof(Renderer), typeof(BoxCollider));
            // For i = 1, 2 and 3 the x offsets are -0.3, 0 and 0.3, so at scale 0.25 the three
            // sub-images sit 0.3 apart in one row at y -0.3. A z of -0.01 puts them just nearer
            // the camera (at z -2) than the main texture at z 0.
            subImage.transform.localPosition = new Vector3(-0.6f + 0.3f * i, -0.3f, -0.01f);
            subImage.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
            Make("TouchGlow", subImage, typeof(Renderer));
            // Each sub-image gets children Star1 to Star3, nine stars on the panel in all.
            for (int star = 1; star <= 3; star++)
            {
                Make("Star" + star, subImage, typeof(Renderer));
            }
        }
        Make("SubImageGlow", panel);
        Make("ChapterText", panel, typeof(DynamicText));
        GameObject preview = Make("previewVideoButton", panel, typeof(Renderer), typeof(BoxCollider));
        // The preview button sits toward the upper right of the panel, also at z -0.01, scaled to
        // 0.2.
        preview.transform.localPosition = new Vector3(0.35f, 0.3f, -0.01f);
        preview.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        Make("TouchGlow", preview, typeof(Renderer));
        Make("lockImage", panel, typeof(Renderer));
        Make("lockOverlay", panel, typeof(Renderer));
    }

    /// <summary>
    /// Creates the named GameObject and parents it when a parent is given; null leaves it at the
    /// scene root. It then adds the listed component types in order. Returning the GameObject lets
    /// callers chain GetComponent or nest another Make.
    /// </summary>
    internal static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the new object's local position, rotation and scale, so it
            // starts at its parent's origin instead of keeping a world position.
            go.transform.SetParent(parent.transform, false);
        }
        return Add(go, components);
    }

    /// <summary>
    /// Adds one component per entry, in the order given; an empty list adds nothing. Returns the
    /// same GameObject so Make and UI can finish with it.
    /// </summary>
    internal static GameObject Add(GameObject go, params Type[] components)
    {
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    // A UI element: a rect of w by h pixels whose centre sits (x, y) pixels from its parent's (a module's root sits on the
    // canvas's corner, so (960, 540) centres it on the screen).
    internal static GameObject UI(string name, GameObject parent, float x, float y, float w, float h, params Type[] components)
    {
        // With no parent the element is a root object; otherwise Make parents it without adding
        // any components yet.
        GameObject go = parent == null ? new GameObject(name) : Make(name, parent);
        RectTransform rect = (RectTransform)go.AddComponent(typeof(RectTransform));
        rect.localPosition = new Vector3(x, y, 0f);
        rect.sizeDelta = new Vector2(w, h);
        return Add(go, components);
    }

    // A button wired to the method the prefab's inspector calls on a click.
    internal static Button UIButton(string name, GameObject parent, float x, float y, UnityAction onClick)
    {
        // Every button is 200 by 80 with an Image and a Button. For example, ServicesScenes'
        // MessageButton at (0, -200) has its centre 200 pixels below its module's centre.
        Button button = UI(name, parent, x, y, 200f, 80f, typeof(Image), typeof(Button)).GetComponent<Button>();
        // A null action leaves the button with no listener, so clicks do nothing.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        // The label is a plain child made by Make, so it gets no position or size of its own here.
        Make("Text", button.gameObject, typeof(Text));
        return button;
    }
}
