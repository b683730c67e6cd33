// The engine's part for the services' prefabs (swipe gate, URL gate, marketing message): the scenes and prefabs, holding only the objects the game's code looks up in them.
using UnityEngine;
using UnityEngine.UI;

public static class ServicesScenes
{
    public const string BundleConfigPath = "Data/AssetBundleConfig";

    public static void Register()
    {
        // The gate a marketing message's link opens (deep links open the parents' gate, registered with the parents' prefabs).
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/GoToUrlGate", p => Gate(p.AddComponent<GoToUrlGate>()));
        // The module under a marketing message; its button stands for the message's own button.
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/SwrveMessageDummyUI", p =>
        {
            Window(p.AddComponent<SwrveMessageDummyUI>());
            StartScenes.UIButton("MessageButton", p, 0f, -200f, STMarketingMessage.PressButton);
        });
    }

    // The splash: the outside services' set-up and the bundle configs the splash waits on.
    public static void Splash()
    {
        StartScenes.Make("STExternals", null, typeof(STExternalsInit));
        StartScenes.Make("AssetBundleConfig", null, typeof(AssetBundleConfigHandler)).GetComponent<AssetBundleConfigHandler>()._defaultConfigXMLPath = BundleConfigPath;
    }

    // The main menu: the marketing message request and the review prompt.
    public static void MainMenu()
    {
        StartScenes.Make("Services", null, typeof(SwrveMessageHandler), typeof(InAppReviewManager));
    }

    static void Gate(ParentGate gate)
    {
        Window(gate);
        gate._instructionText = StartScenes.UI("Instruction", gate.gameObject, 0f, 200f, 600f, 80f, typeof(Text)).GetComponent<Text>();
        gate._upSwipeInstructions = "U_STR_PARENT_GATE_UP";
        gate._downSwipeInstructions = "U_STR_PARENT_GATE_DOWN";
        gate._leftSwipeInstructions = "U_STR_PARENT_GATE_LEFT";
        gate._rightSwipeInstructions = "U_STR_PARENT_GATE_RIGHT";
    }

    // A centred window; a touch outside it dismisses the module.
    static void Window(UIModule module)
    {
        module.touchOutsideToDismissWindow = module.gameObject.AddComponent<RectTransform>();
        module.touchOutsideToDismissWindow.localPosition = new Vector3(960f, 540f, 0f);
        module.touchOutsideToDismissWindow.sizeDelta = new Vector2(800f, 600f);
    }
}
