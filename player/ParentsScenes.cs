// The engine's part for the parent gate, parent centre, upsell, IAP gate and message boxes: the scenes and prefabs, holding only the objects the game's code looks up in them.
using System;
using UnityEngine;
using UnityEngine.UI;
using static StartScenes;

/// <summary>
/// Builds the parent-area prefabs in code, using the StartScenes helpers that are imported
/// statically (Make, Add, UI, UIButton). Each builder fills the object p that it is handed.
/// </summary>
public static class ParentsScenes
{
    /// <summary>
    /// Pairs each prefab path with a builder lambda. The lambdas wire each button straight to the
    /// module method it calls, so the handler names used here must exist on those module types.
    /// </summary>
    public static void Register()
    {
        // ParentGate and IAPGate share one builder. Gate takes a ParentGate, so the IAPGate module
        // gets the same window, instruction text and four swipe strings.
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/ParentCenter/ParentGate", p => Gate(Module<ParentGate>(p)));
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/IAPGate", p => Gate(Module<IAPGate>(p)));
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/ParentCenter/ParentCenter", ParentCenter);
        // The credits panel is a plain UIModule whose only content is its window, stored as
        // touchOutsideToDismissWindow.
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/ParentCenter/CreditsPanel", p => Module<UIModule>(p).touchOutsideToDismissWindow = Window(p));
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/UpsellWindow", p =>
        {
            // The window is made first. Both buttons are children of the root p rather than of the
            // window, on one row at x -150 and 150. Only the buy button is kept in a field; the
            // restore button is reached through its listener alone.
            UpsellWindow upsell = Module<UpsellWindow>(p);
            upsell.touchOutsideToDismissWindow = Window(p);
            upsell._buyButton = UIButton("BuyButton", p, -150f, -200f, upsell.OnPurchasePressed);
            UIButton("RestorePurchasesButton", p, 150f, -200f, upsell.OnRestorePurchasesPressed);
        });
        // The spinner is a single Image child made without a set rect and stored as _spinnerImage.
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/NetworkConnectionSpinner", p => Module<NetworkConnectionSpinner>(p)._spinnerImage = Make("Spinner", p, typeof(Image)).GetComponent<Image>());
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/MessageBox", p =>
        {
            // The two message boxes share Message for the root and the text and differ only in
            // their buttons. This one gets a single OK button calling ExitPanel; the yes/no box
            // gets Yes and No at x -150 and 150.
            MessageBox box = Message<MessageBox>(p);
            UIButton("OKButton", p, 0f, -200f, box.ExitPanel);
        });
        EngineHost.RegisterPrefab("Prefabs/CanvasUI/MessageBoxYesNo", p =>
        {
            MessageBoxYesNo box = Message<MessageBoxYesNo>(p);
            UIButton("YesButton", p, -150f, -200f, box.OnYesButton);
            UIButton("NoButton", p, 150f, -200f, box.OnNoButton);
        });
        // The purchase path's own warning, a box of the older kind that destroys its parent on closing.
        EngineHost.RegisterPrefab("NoConnectionWarning", p => Make("Canvas", p, typeof(Canvas), typeof(MessageBoxControl)));
    }

    // A module's root: a full-screen rect on the canvas whose image takes the touches meant for what lies below.
    static T Module<T>(GameObject p) where T : UIModule
    {
        // The root is placed at 960,540, half of its 1920 by 1080 size. The Image goes on before
        // T, and GetComponent(typeof(T)) finds the T just added, so the cast holds.
        RectTransform rect = (RectTransform)p.AddComponent(typeof(RectTransform));
        rect.localPosition = new Vector3(960f, 540f, 0f);
        rect.sizeDelta = new Vector2(1920f, 1080f);
        return (T)Add(p, typeof(Image), typeof(T)).GetComponent(typeof(T));
    }

    static RectTransform Window(GameObject p)
    {
        // A 1200 by 700 child named Window, centred on p. Gates, the credits panel and the upsell
        // store it as touchOutsideToDismissWindow; message boxes get none.
        return (RectTransform)UI("Window", p, 0f, 0f, 1200f, 700f).transform;
    }

    static T Message<T>(GameObject p) where T : MessageBox
    {
        // The constraint T : MessageBox means MessageBoxYesNo is also a MessageBox, so both
        // receive _messageText. The text child is made with Make and no set rect.
        T box = Module<T>(p);
        box._messageText = Make("MessageText", p, typeof(Text)).GetComponent<Text>();
        return box;
    }

    static void Gate(ParentGate gate)
    {
        // This assignment must come first, because the instruction text is created as a child of
        // the field just set, which places the text inside the window.
        gate.touchOutsideToDismissWindow = Window(gate.gameObject);
        gate._instructionText = Make("InstructionText", gate.touchOutsideToDismissWindow.gameObject, typeof(Text)).GetComponent<Text>();
        // The four direction fields receive fixed U_STR_ strings, one per swipe direction.
        gate._upSwipeInstructions = "U_STR_PARENT_GATE_UP";
        gate._downSwipeInstructions = "U_STR_PARENT_GATE_DOWN";
        gate._leftSwipeInstructions = "U_STR_PARENT_GATE_LEFT";
        gate._rightSwipeInstructions = "U_STR_PARENT_GATE_RIGHT";
    }

    // The tab bar over the panels Home, Settings, Store and Copyright, each with its tab script and its translations script.
    static void ParentCenter(GameObject p)
    {
        // Module adds the root and a plain UIModule; the tab control script then sits on the same
        // root. Its two Amazon lists are set to empty arrays rather than left unset.
        UIModule module = Module<UIModule>(p);
        PC_TabControlScript tabs = p.AddComponent<PC_TabControlScript>();
        tabs._disableForAmazonKFTU = new GameObject[0];
        tabs._enableForAmazonKFTU = new GameObject[0];
        // The exit button at 840,480 sits 120 and 60 inside the half-size 960,540 and closes the
        // whole centre through ExitPanel.
        UIButton("ExitButton", p, 840f, 480f, module.ExitPanel);
        string[] names = { "Home", "Settings", "Store", "Copyright" };
        Text[] titles = new Text[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            Button button = UIButton(names[i] + "Tab", p, -660f + 440f * i, 380f, null);
            PC_TabButtonScript tab = button.gameObject.AddComponent<PC_TabButtonScript>();
            tab._type = (PC_TabButtonType)(i + 1);
            button.onClick.AddListener(tab.OnSelected);
            // This relies on every UIButton carrying a child named Text. These four labels are
            // what Titles later hands to the translation scripts.
            titles[i] = button.transform.Find("Text").GetComponent<Text>();
            if (i == 0)
            {
                // The first tab, Home, is the starting button. It is paired with the Home panel,
                // which is set as _startingPanel below.
                tabs._startingTabButton = tab;
            }
        }

        GameObject home = Panel("Home", p, typeof(PC_HomeTab), typeof(pcHomeTabTranslations));
        tabs._startingPanel = (RectTransform)home.transform;
        PC_HomeTab links = home.GetComponent<PC_HomeTab>();
        pcHomeTabTranslations homeText = home.GetComponent<pcHomeTabTranslations>();
        Titles(titles, t => homeText._titleHomeTab = t, t => homeText._titleSettingsTabt = t, t => homeText._titleStoreTab = t);
        homeText._body = Make("Body", home, typeof(Text)).GetComponent<Text>();
        // Six link buttons sit on one row at y -300, 300 apart from -750 to 750. Only the privacy
        // and credits buttons have their labels stored for translation.
        UIButton("MailButton", home, -750f, -300f, links.OnMailPressed);
        UIButton("FacebookButton", home, -450f, -300f, links.OnFacebookPressed);
        UIButton("TwitterButton", home, -150f, -300f, links.OnTwitterPressed);
        UIButton("GooglePlusButton", home, 150f, -300f, links.OnGooglePlusPressed);
        homeText._privacyButton = Label(UIButton("PrivacyPolicyButton", home, 450f, -300f, links.OnPrivacyPolicyPressed));
        homeText._creditsButton = Label(UIButton("CreditsButton", home, 750f, -300f, links.OnCreditsPressed));

        GameObject settings = Panel("Settings", p, typeof(PC_SettingsTab), typeof(pcSettingsTabTranslations));
        PC_SettingsTab settingsTab = settings.GetComponent<PC_SettingsTab>();
        pcSettingsTabTranslations settingsText = settings.GetComponent<pcSettingsTabTranslations>();
        Titles(titles, t => settingsText._titleHomeTab = t, t => settingsText._titleSettingsTabt = t, t => settingsText._titleStoreTab = t);
        UIButton("ResetTutorialsButton", settings, -400f, -300f, settingsTab.OnResetTutorialsPressed);
        UIButton("ResetDifficultyButton", settings, 400f, -300f, settingsTab.OnResetDifficultyPressed);
        // Settings rows stand 150 apart at y 200, 50 and -100. For IAPs and MoreApps only the
        // title's Text is stored, while the haptic row keeps both its title and its toggle object
        // on the settings tab.
        settingsText._iapsEnabled = Toggle(settings, "IAPs", 200f, st.PrefTypes.ST_IAPS_STATUS).Item1.GetComponent<Text>();
        settingsText._moreApps = Toggle(settings, "MoreApps", 50f, st.PrefTypes.ST_MORE_APPS_STATUS).Item1.GetComponent<Text>();
        (settingsTab.HapticTitle, settingsTab.HapticButton) = Toggle(settings, "Haptic", -100f, st.PrefTypes.ST_ANDROID_HAPTIC_FEEDBACK_STATUS);

        GameObject store = Panel("Store", p, typeof(PC_StoreTab), typeof(pcStoreTabTranslations));
        PC_StoreTab storeTab = store.GetComponent<PC_StoreTab>();
        pcStoreTabTranslations storeText = store.GetComponent<pcStoreTabTranslations>();
        Titles(titles, t => storeText._titleHomeTab = t, t => storeText._titleSettingsTabt = t, t => storeText._titleStoreTab = t);
        // The purchase button sits inside a 1200 by 600 StorePanel. The restore button is a direct
        // child of the store panel, lower at y -380.
        UIButton("PurchaseButton", UI("StorePanel", store, 0f, 0f, 1200f, 600f), 0f, -150f, storeTab.OnPurchasePressed);
        storeText._restorePurchases = Label(UIButton("RestoreButton", store, 0f, -380f, storeTab.OnRestorePurchasesPressed));

        GameObject copyright = Panel("Copyright", p, typeof(pcCopyrightTabTranslations));
        pcCopyrightTabTranslations copyrightText = copyright.GetComponent<pcCopyrightTabTranslations>();
        Titles(titles, t => copyrightText._titleHomeTab = t, t => copyrightText._titleSettingsTabt = t, t => copyrightText._titleStoreTab = t);
        copyrightText._copyrightText = Make("CopyrightText", copyright, typeof(Text)).GetComponent<Text>();
    }

    static GameObject Panel(string name, GameObject p, params Type[] components)
    {
        // All four panels share one 1800 by 840 rect at y -80, below the tab row at 380, so they
        // overlap one another.
        return UI(name, p, 0f, -80f, 1800f, 840f, components);
    }

    // The tab labels that a tab's translations script writes: Home, Settings and Store.
    static void Titles(Text[] titles, params Action<Text>[] set)
    {
        // The setters decide the count. Callers pass three, so titles[0] to titles[2] are handed
        // out and titles[3] never is. More setters than titles would index past the array.
        for (int i = 0; i < set.Length; i++)
        {
            set[i](titles[i]);
        }
    }

    static Text Label(Button button)
    {
        // Like the tab loop, this assumes the button has a child named Text.
        return button.transform.Find("Text").GetComponent<Text>();
    }

    // A settings row: its title and a toggle whose on and off buttons (one shown at a time) flip the preference.
    static (GameObject, GameObject) Toggle(GameObject panel, string name, float y, st.PrefTypes pref)
    {
        // The title is made with Make and no set rect. The toggle is 200 by 80 at x 300 on the
        // row's y.
        GameObject title = Make(name + "Title", panel, typeof(Text));
        PC_Settings_PrefButtonScript toggle = UI(name + "Toggle", panel, 300f, y, 200f, 80f, typeof(PC_Settings_PrefButtonScript)).GetComponent<PC_Settings_PrefButtonScript>();
        // The preference is set before the buttons are made. Both buttons overlap at the toggle's
        // centre and both call ChangeButtonStatus.
        toggle._stPrefEffected = pref;
        toggle._onButton = UIButton("OnButton", toggle.gameObject, 0f, 0f, toggle.ChangeButtonStatus).gameObject;
        toggle._offButton = UIButton("OffButton", toggle.gameObject, 0f, 0f, toggle.ChangeButtonStatus).gameObject;
        // The pair is the title, then the toggle object; the haptic row deconstructs it into
        // HapticTitle and HapticButton.
        return (title, toggle.gameObject);
    }
}
