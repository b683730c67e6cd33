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
    public const string FirstScene = "SplashScreen";

    public static void Register()
    {
        EngineHost.RegisterScene(FirstScene, SplashScreen);
        EngineHost.RegisterScene("LoadingScreen", () => Make("LoadingScreen", null, typeof(LoadingScreen)));
        EngineHost.RegisterScene("MainMenu", MainMenu);

        EngineHost.RegisterPrefab("Prefabs/EventSystem", p => p.AddComponent<EventSystem>());
        EngineHost.RegisterPrefab("Prefabs/Arena/ArenaManagerPrefab", p => p.AddComponent<ArenaManager>());
        EngineHost.RegisterPrefab("Prefabs/SfxManager", p =>
        {
            p.AddComponent<SfxManager>();
            p.AddComponent<AudioSource>().outputAudioMixerGroup = new AudioMixerGroup { name = "Sfx" };
        });
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/UIManager", p =>
        {
            p.AddComponent<Camera>();
            p.AddComponent<UIManager>();
            Make("BaseCanvas", p, typeof(Canvas));
        });
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/MenuButtons", p => p.AddComponent<MenuButtons>());
        EngineHost.RegisterPrefab("PriveTecButton", p =>
        {
            p.AddComponent<PriveTecButton_3D>();
            Make("Glow", p);
        });
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/Buttons/RangersButton", p => p.AddComponent<TouchBasic>());
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/Buttons/ParentsButton", p => p.AddComponent<TouchBasic>());
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/Buttons/MusicButton", p => Add(p, typeof(TouchBasic), typeof(Renderer)));
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/NavButtonAreaPrefab", p => p.AddComponent<TouchBasic>());
        EngineHost.RegisterPrefab("Prefabs/ChapterSelect/NavButtonPrefab", p =>
        {
            Add(p, typeof(TouchBasic), typeof(Renderer));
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
        ServicesScenes.Register();
        BookshelfScenes.Register();
    }

    static void SplashScreen()
    {
        Camera camera = Make("Main Camera", null, typeof(Camera), typeof(TouchController), typeof(AssetBundleHandler)).GetComponent<Camera>();
        camera.GetComponent<TouchController>()._orderedSceneCameras = new Camera[] { camera };
        GameObject splash = Make("SplashScreenManager", null, typeof(SplashScreenManager));
        Make("SplashLogo", splash, typeof(Renderer));
        Make("SplashBackground", splash, typeof(Renderer));
        SplashScreenManager manager = splash.GetComponent<SplashScreenManager>();
        manager._associatedCamera = camera;
        manager._splashScreens = new List<SplashScreenTextures> { new SplashScreenTextures { SplashLogo = new Texture2D(1, 1), SplashBackground = new Texture2D(1, 1) } };
    }

    static void MainMenu()
    {
        Camera camera = Make("UI Camera", null, typeof(Camera), typeof(CameraInstance_UI), typeof(ScreenFader), typeof(TouchController), typeof(AssetBundleHandler)).GetComponent<Camera>();
        camera.GetComponent<TouchController>()._orderedSceneCameras = new Camera[] { camera };
        // The panels sit at z 0, the depth-2 plane the carousel and its drags are measured on.
        camera.transform.position = new Vector3(0f, 0f, -2f);
        // The swipe area: the carousel only takes touches that hit its own collider.
        Make("ChapterMenu", null, typeof(SlidingPanelMotionControl), typeof(SlidingPanelMenu), typeof(PRSlidingPanelFactory)).AddComponent<BoxCollider>().size = new Vector3(4.2f, 2.4f, 0f);
        Make("Ray", Make("MainMenuParticles", null, typeof(ParticleSystem), typeof(MainMenuParticles)));
        Make("VOManager", null, typeof(AudioSource), typeof(VOManager));
    }

    // The children PRSlidingPanel.ProcessPanelData finds, with the renderers and colliders it asks them for.
    static void ChapterPanel(GameObject panel)
    {
        panel.AddComponent<PRSlidingPanel>();
        Make("MainTexture", panel, typeof(Renderer), typeof(BoxCollider));
        Make("TouchGlow", Make("Border", panel), typeof(Renderer));
        for (int i = 1; i <= 3; i++)
        {
            GameObject subImage = Make("SubImage" + i, panel, typeof(Renderer), typeof(BoxCollider));
            Make("TouchGlow", subImage, typeof(Renderer));
            for (int star = 1; star <= 3; star++)
            {
                Make("Star" + star, subImage, typeof(Renderer));
            }
        }
        Make("SubImageGlow", panel);
        Make("ChapterText", panel, typeof(DynamicText));
        // The preview button is a small box in the panel's corner, so the rest of a locked panel reaches its main texture.
        GameObject preview = Make("previewVideoButton", panel, typeof(Renderer), typeof(BoxCollider));
        preview.transform.localPosition = new Vector3(0.35f, -0.35f, 0f);
        preview.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        Make("TouchGlow", preview, typeof(Renderer));
        Make("lockImage", panel, typeof(Renderer));
        Make("lockOverlay", panel, typeof(Renderer));
    }

    internal static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return Add(go, components);
    }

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
        GameObject go = parent == null ? new GameObject(name) : Make(name, parent);
        RectTransform rect = (RectTransform)go.AddComponent(typeof(RectTransform));
        rect.localPosition = new Vector3(x, y, 0f);
        rect.sizeDelta = new Vector2(w, h);
        return Add(go, components);
    }

    // A button wired to the method the prefab's inspector calls on a click.
    internal static Button UIButton(string name, GameObject parent, float x, float y, UnityAction onClick)
    {
        Button button = UI(name, parent, x, y, 200f, 80f, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        Make("Text", button.gameObject, typeof(Text));
        return button;
    }
}
