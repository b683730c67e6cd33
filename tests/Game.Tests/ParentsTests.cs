/*
 * Drives the game from the main menu through the parents' gate, the parent centre's tabs, the
 * upsell window and the purchase path, then asserts on live scene objects. Helpers find UI modules
 * by exact type and objects by hierarchy path. They feed synthetic touches through EngineHost and
 * step frames so that each tap or two-finger swipe takes effect before the asserts run. Every test
 * starts with ToMainMenu. Most reach the parent centre through OpenParentCentre, which opens the
 * gate from the menu button and answers it with the swipe its instruction text names. Unless a
 * test marks the product owned, a purchase ends in the failure message.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Utopia;
using Xunit;
using Object = UnityEngine.Object;

// The parents' gate and centre, the upsell and the purchase path, from the main menu.
public class ParentsTests : EngineTest
{
    static void ToMainMenu()
    {
        StartTests.Boot();
        // Boots, then waits for the main menu scene, with 600 as the limit RunUntil gets; the
        // assert fails if the menu never comes.
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        // The screen fader gives touches back when the menu has faded in.
        EngineHost.Step(90);
    }

    static T Open<T>() where T : UIModule
    {
        // Compares the exact runtime type, so an object of a type derived from T is not returned.
        // Returns null when no such module is active.
        return Object.FindObjectsOfType<T>().FirstOrDefault(m => m.GetType() == typeof(T));
    }

    static string Message()
    {
        MessageBox box = Open<MessageBox>();
        // Null when no message box is open, which lets tests check that OK closed it.
        return box == null ? null : box._messageText.text;
    }

    // The active object of this name, or of a path ending in it (Parent/Child).
    static GameObject Find(string path)
    {
        // SingleOrDefault throws when two active objects match the path, so a path must be unique
        // among active objects; it gives null when nothing matches.
        return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).SingleOrDefault(g =>
        {
            Transform t = g.transform;
            // Walks the path's names from last to first up the parent chain. For
            // "IAPsToggle/OnButton", the object must be named OnButton and its parent IAPsToggle.
            // The path need not reach the root.
            foreach (string name in path.Split('/').Reverse())
            {
                if (t == null || t.name != name)
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        });
    }

    static bool Shown(string path)
    {
        // Uses the same unique-match rule as Find, so two matches throw instead of giving true.
        return Find(path) != null;
    }

    // A tap, and a frame for what it opened to start.
    static void Tap(Vector2 point)
    {
        // ServiceTests.Tap presses and releases over two frames. The extra frame lets whatever the
        // tap opened run its first update.
        ServiceTests.Tap(point);
        EngineHost.Step();
    }

    static void Tap(string path)
    {
        // Uses the object's transform position, cast to x and y, directly as the touch point; Find
        // returning null makes this throw.
        Tap((Vector2)Find(path).transform.position);
    }

    // Two fingers moved by their offsets (the same one unless a second is given) over ten frames and lifted.
    static void Swipe2(Vector2 offset, Vector2? second = null)
    {
        // Without a second offset, both fingers move the same way.
        Vector2[] offsets = { offset, second ?? offset };
        Vector2[] starts = { new Vector2(860f, 540f), new Vector2(1060f, 540f) };
        // Frames 0 to 11: frame 0 is Began at the start, frames 1 to 10 are Moved by a tenth of
        // the offset each, and frame 11 is Ended at start plus the full offset. With offset (0,
        // 400), finger 0 goes from (860, 540) to (860, 580) on frame 1, reaches (860, 940) on
        // frame 10 and lifts there.
        for (int f = 0; f <= 11; f++)
        {
            for (int finger = 0; finger < 2; finger++)
            {
                TouchPhase phase = f == 0 ? TouchPhase.Began : f > 10 ? TouchPhase.Ended : TouchPhase.Moved;
                // The delta is zero on Began and Ended and a tenth of the offset on each Moved
                // frame, matching the position change.
                EngineHost.Touch(finger, starts[finger] + offsets[finger] * (Mathf.Min(f, 10) / 10f), phase, f == 0 || f > 10 ? Vector2.zero : offsets[finger] / 10f);
            }
            EngineHost.Step();
        }
        // Two trailing frames let the gate judge the swipe and close or wobble.
        EngineHost.Step(2);
    }

    // The swipe the gate asks for, read from its text.
    static Vector2 Asked(ParentGate gate, float length = 400f)
    {
        string text = gate._instructionText.text;
        // Only the instruction's ending is matched, so any lead-in text is ignored. Unknown text
        // fails the test with the text in the message, instead of swiping nowhere.
        return text.EndsWith("up with two fingers") ? new Vector2(0f, length)
            : text.EndsWith("down with two fingers") ? new Vector2(0f, -length)
            : text.EndsWith("left with two fingers") ? new Vector2(-length, 0f)
            : text.EndsWith("right with two fingers") ? new Vector2(length, 0f)
            : throw new Xunit.Sdk.XunitException("no instruction: " + text);
    }

    // The main menu's parents button, as its touch calls it.
    static ParentGate OpenGate()
    {
        // Calls the button's handler directly with a null argument, without a hit test, then gives
        // the gate two frames to open. Open may still return null.
        Object.FindObjectOfType<MenuButtons>().OnParentsTapped(null);
        EngineHost.Step(2);
        return Open<ParentGate>();
    }

    static void OpenParentCentre()
    {
        // The assert on the tab controller is what shows the swipe actually let the player into
        // the centre.
        Swipe2(Asked(OpenGate()));
        Assert.NotNull(Object.FindObjectOfType<PC_TabControlScript>());
    }

    [Fact]
    public void TheAskedTwoFingerSwipePassesTheGateIntoTheParentCentre()
    {
        ToMainMenu();
        ParentGate gate = OpenGate();
        // While the gate is up, the touch controller has touches disabled.
        Assert.True(TouchController.Instance.TouchesAreDisabled());

        Swipe2(Asked(gate));

        // Assert.False on a Unity object relies on its bool conversion, which is false once the
        // object is destroyed, so this checks the gate closed.
        Assert.False(gate);
        Assert.NotNull(Object.FindObjectOfType<PC_TabControlScript>());
        Assert.NotNull(Object.FindObjectOfType<PC_HomeTab>());
        // Each tab's label comes from its Text child, in tab order.
        Assert.Equal(new[] { "Home", "Settings", "Store" }, new[] { "HomeTab", "SettingsTab", "StoreTab" }.Select(tab => Find(tab + "/Text").GetComponent<Text>().text));
        Assert.StartsWith("Welcome to the parents' area.", Object.FindObjectOfType<pcHomeTabTranslations>()._body.text);
    }

    [Fact]
    public void HomeLinksOpenTheirPagesAndCreditsOpensAndCloses()
    {
        ToMainMenu();
        OpenParentCentre();

        // Each link is tapped in turn. The assert below expects the opened addresses in the same
        // order, one per tap.
        foreach (string link in new[] { "MailButton", "FacebookButton", "TwitterButton", "GooglePlusButton", "PrivacyPolicyButton" })
        {
            Tap(link);
        }
        Assert.Equal(new[] { "http://newsletter.example/signup", "http://facebook.com/ExampleStudio", "http://twitter.com/ExampleStudio", "http://plus.google.com/100000000000000000000", "http://examplestudio.example/privacy" }, EngineHost.OpenedUrls);

        Tap("CreditsButton");
        // GameObject's bool conversion is false for null, so these two asserts check the cloned
        // credits panel appears and then goes.
        Assert.True(Find("CreditsPanel(Clone)"));
        // A tap near the corner, outside the panel, closes the credits; the home tab stays.
        Tap(new Vector2(100f, 100f));
        Assert.False(Find("CreditsPanel(Clone)"));
        Assert.True(Object.FindObjectOfType<PC_HomeTab>());
    }

    [Fact]
    public void TheUpsellBuysThroughTheIAPGateAndTheUnpaidStoreSaysItFailed()
    {
        ToMainMenu();
        // Opens the upsell directly with the product id and "MainMenu" as the second argument,
        // then allows two frames for it to appear.
        AppController.Instance.LaunchIapUpsellWindow("UnlockAllChaptes", "MainMenu");
        EngineHost.Step(2);
        UpsellWindow upsell = Open<UpsellWindow>();
        Assert.Equal("Buy now", upsell._buyButton.transform.Find("Text").GetComponent<Text>().text);

        // The buy button opens the purchase gate, which is answered with the swipe it asks for.
        Tap("BuyButton");
        IAPGate gate = Open<IAPGate>();
        Swipe2(Asked(gate));

        // After the failed purchase the gate is gone and no spinner is left behind. The upsell
        // stays open under the message, and OK closes only the message.
        Assert.False(gate);
        Assert.Equal("The purchase could not be completed.", Message());
        Assert.Null(Open<NetworkConnectionSpinner>());
        Assert.True(upsell);
        Tap("OKButton");
        Assert.Null(Message());
        Assert.True(upsell);
        Assert.True(StartTests.On("MainMenu"));
    }

    [Fact]
    public void SettingsResetTutorialsAndDifficultyAndKeepTheirTogglesAcrossRuns()
    {
        ToMainMenu();
        // Marks a tutorial played and sets the kick difficulty to 1, so the reset buttons have
        // something to undo.
        GameData.Instance.data.tutorials.SetTutorialPlayed(TutorialType.TUT_TAP);
        GameData.Instance.data.difficulty.UpdateDifficulty(1f, DifficultySettings.diffGameType.gt_kick);
        OpenParentCentre();
        Tap("SettingsTab");
        // Neither haptic row is present on the settings tab in this run.
        Assert.False(Shown("HapticTitle") || Shown("HapticToggle"));
        Assert.Equal("In-app purchases", Find("IAPsTitle").GetComponent<Text>().text);

        Tap("ResetTutorialsButton");
        Tap("ResetDifficultyButton");
        // Tapping a toggle's OnButton switches it off, after which the toggle shows its OffButton.
        Tap("IAPsToggle/OnButton");
        Tap("MoreAppsToggle/OnButton");
        Assert.True(Shown("IAPsToggle/OffButton") && Shown("MoreAppsToggle/OffButton"));

        // Relaunch makes the asserts below read what was saved, not the in-memory state.
        Relaunch();
        EngineHost.PersistentDataPath = Application.persistentDataPath;
        Assert.True(GameData.Instance.data.tutorials.ShouldPlayTutorial(TutorialType.TUT_TAP));
        // After the reset, the kick difficulty reads back as 0.25.
        Assert.Equal(0.25f, GameData.Instance.data.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_kick));
        Assert.False(st.PrivetecPrefs.IsEnabled(st.PrefTypes.ST_IAPS_STATUS, st.PrefSettings.ENABLED));
        Assert.False(st.PrivetecPrefs.IsEnabled(st.PrefTypes.ST_MORE_APPS_STATUS, st.PrefSettings.ENABLED));
    }

    // Carousel drags of one panel each to the left, then a tap on the chapter in the middle.
    static void TapChapter(int chapter)
    {
        // Each pass drags one finger left from x 1400 to 470: 31 moved frames of 30 pixels, 930
        // pixels in all. It then waits 90 frames for the carousel to settle. TapChapter(2) makes
        // two drags before tapping the centre.
        for (int i = 0; i < chapter; i++)
        {
            EngineHost.Touch(0, new Vector2(1400f, 540f), TouchPhase.Began);
            EngineHost.Step();
            for (float x = 1370f; x >= 470f; x -= 30f)
            {
                EngineHost.Touch(0, new Vector2(x, 540f), TouchPhase.Moved, new Vector2(-30f, 0f));
                EngineHost.Step();
            }
            EngineHost.Touch(0, new Vector2(470f, 540f), TouchPhase.Ended);
            EngineHost.Step(90);
        }
        Tap(new Vector2(960f, 540f));
    }

    [Fact]
    public void PurchasesSwitchedOffInSettingsStopTheLockedChaptersUpsell()
    {
        ToMainMenu();
        OpenParentCentre();
        Tap("SettingsTab");
        // Tapping the IAPs toggle's OnButton turns purchases off before leaving the centre.
        Tap("IAPsToggle/OnButton");
        Tap("ExitButton");

        // With purchases off, the locked chapter answers with a message instead of the upsell.
        TapChapter(2);
        Assert.Null(Open<UpsellWindow>());
        Assert.Equal("In-app purchases are switched off in the parents' area settings.", Message());
        Tap("OKButton");

        OpenParentCentre();
        Tap("SettingsTab");
        Tap("IAPsToggle/OffButton");
        Tap("ExitButton");
        // After purchases are turned back on, tapping the middle again without dragging opens the
        // upsell.
        Tap(new Vector2(960f, 540f));
        Assert.NotNull(Open<UpsellWindow>());
    }

    [Fact]
    public void TheStoreTabShowsItsPriceAndBuysAtOnce()
    {
        ToMainMenu();
        OpenParentCentre();
        Tap("StoreTab");
        Assert.Equal("Buy now", Find("PurchaseButton/Text").GetComponent<Text>().text);
        // The restore button is hidden on the store tab in this run.
        Assert.False(Shown("RestoreButton"));

        Tap("PurchaseButton");

        // Buying from the store tab skips the upsell and gate and goes straight to the unpaid
        // store's failure; the tab stays open.
        Assert.Equal("The purchase could not be completed.", Message());
        Assert.True(Object.FindObjectOfType<PC_StoreTab>());
    }

    [Fact]
    public void RestoringOnTheUnpaidStoreFindsNothingAndGoesToTheMainMenu()
    {
        ToMainMenu();
        OpenParentCentre();
        Tap("StoreTab");
        // Switches the reported platform to iPhone before the restore handler is called directly.
        EngineHost.Platform = RuntimePlatform.IPhonePlayer;

        Object.FindObjectOfType<PC_StoreTab>().OnRestorePurchasesPressed();
        EngineHost.Step(2);

        Assert.Equal("There are no purchases to restore.", Message());
        // Keeps the current menu object so the asserts below can see it destroyed once OK sends
        // the game back to a freshly loaded main menu.
        MenuButtons menu = Object.FindObjectOfType<MenuButtons>();
        Tap("OKButton");
        Assert.False(Object.FindObjectOfType<PC_TabControlScript>());
        Assert.False(menu);
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
    }

    [Fact]
    public void TheGateWobblesAndAsksAgainUnlessBothFingersSwipeFarEnoughTheAskedWay()
    {
        ToMainMenu();
        ParentGate gate = OpenGate();
        // Each entry turns the asked vector into the two fingers' offsets. With asked (0, 400):
        // the first gives (0, -400); the diagonal gives (200, 400), only twice as long on one
        // axis; the last sends finger two along (400, 0).
        Func<Vector2, Vector2[]>[] wrongSwipes =
        {
            a => new[] { a * -1f, a * -1f },
            // 160 pixels, under a fifth of the screen's height.
            a => new[] { a * 0.4f, a * 0.4f },
            // Diagonal: not three times longer on one axis than on the other.
            a => new[] { a + new Vector2(a.y, a.x) * 0.5f, a + new Vector2(a.y, a.x) * 0.5f },
            // The fingers disagree.
            a => new[] { a, new Vector2(a.y, a.x) },
        };

        foreach (Func<Vector2, Vector2[]> wrong in wrongSwipes)
        {
            string asked = gate._instructionText.text;
            Vector2[] swipe = wrong(Asked(gate));
            Swipe2(swipe[0], swipe[1]);
            // Forty frames let the wobble finish. Then the gate must still be open with a
            // different instruction, so each wrong swipe is judged against a fresh direction.
            EngineHost.Step(40);
            Assert.True(gate);
            Assert.NotEqual(asked, gate._instructionText.text);
        }
        Assert.Null(Object.FindObjectOfType<PC_TabControlScript>());
    }

    [Fact]
    public void ATapInsideWobblesTheGateWhileATapOutsideOrTheBackKeyClosesIt()
    {
        ToMainMenu();
        ParentGate gate = OpenGate();
        string asked = gate._instructionText.text;
        // A tap in the middle, inside the gate, only wobbles it and changes the asked direction.
        Tap(new Vector2(960f, 540f));
        EngineHost.Step(40);
        Assert.True(gate);
        Assert.NotEqual(asked, gate._instructionText.text);

        Tap(new Vector2(100f, 100f));
        Assert.False(gate);
        Assert.False(TouchController.Instance.TouchesAreDisabled());

        gate = OpenGate();
        // The Escape key is pressed and released on separate frames, then two frames let the gate
        // close.
        EngineHost.KeyDown(KeyCode.Escape);
        EngineHost.Step();
        EngineHost.KeyUp(KeyCode.Escape);
        EngineHost.Step(2);
        Assert.False(gate);
        Assert.Null(Object.FindObjectOfType<PC_TabControlScript>());
    }

    [Fact]
    public void APurchaseNeedsTheNetworkThePurchasesSettingAndNoOtherPurchaseUnderway()
    {
        ToMainMenu();
        // With the network unreachable, the purchase stops at the connection message.
        EngineHost.InternetReachability = NetworkReachability.NotReachable;
        UIInAppPurchaseUtils.Instance.PurchaseIAP("UnlockAllChaptes");
        EngineHost.Step();
        Assert.Equal("No internet connection. Please connect and try again.", Message());
        Tap("OKButton");
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // With the purchases preference disabled, the purchase stops at the settings message. The
        // preference is set back before the next step.
        st.PrivetecPrefs.SetValue(st.PrefTypes.ST_IAPS_STATUS, st.PrefSettings.DISABLED);
        UIInAppPurchaseUtils.Instance.PurchaseIAP("UnlockAllChaptes");
        EngineHost.Step();
        Assert.Equal("In-app purchases are switched off in the parents' area settings.", Message());
        Tap("OKButton");
        st.PrivetecPrefs.SetValue(st.PrefTypes.ST_IAPS_STATUS, st.PrefSettings.ENABLED);

        // Sets the private static in-progress flag by reflection so a purchase seems to be
        // underway already.
        FieldInfo inProgress = typeof(InAppPurchaseUnityIAP).GetField("_purchaseInProgress", BindingFlags.NonPublic | BindingFlags.Static);
        inProgress.SetValue(null, true);
        try
        {
            UIInAppPurchaseUtils.Instance.PurchaseIAP("UnlockAllChaptes");
            EngineHost.Step();
        }
        finally
        {
            // Resetting the flag in finally keeps this static state from reaching later tests even
            // if the call throws.
            inProgress.SetValue(null, false);
        }
        Assert.Equal("The purchase could not be completed.", Message());
        Assert.Null(Open<NetworkConnectionSpinner>());
        Assert.Contains("[Log] InAppPurchaseUnityIAP - PurchaseSKU() - purchase already in progress", EngineHost.Log);
        // The log shows the purchase stopped early and the asynchronous purchase never started.
        Assert.DoesNotContain(EngineHost.Log, line => line.Contains("Purchasing product asychronously"));
    }

    [Fact]
    public void BuyingTheProductATestMarkedOwnedUnlocksChaptersThreeToSeven()
    {
        ToMainMenu();
        // As the end of chapter 2 does: chapter 3 reached, then the menu with the upsell.
        GameData.Instance.data.progress.SetReached(2, 0);
        // Returns to the menu with the upsell open, waits for it, then gives 90 frames for the
        // fade to hand touches back.
        AppController.Instance.GoToMainMenuAndLaunchUpsell("UnlockAllChaptes");
        Assert.True(EngineHost.RunUntil(() => Open<UpsellWindow>() != null, 600));
        EngineHost.Step(90);
        // Marks the product owned in the purchasing stub, so the purchase below succeeds.
        UnityPurchasing.MarkOwnedForTest("UnlockAllChaptes");

        Tap("BuyButton");
        Swipe2(Asked(Open<IAPGate>()));
        Assert.Equal("Thank you! All chapters are now unlocked.", Message());
        Tap("OKButton");

        // After OK the menu reloads. The wait lasts until all seven chapter panels exist.
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu") && Object.FindObjectsOfType<PRSlidingPanel>().Length == 7, 600));
        Assert.Null(Open<UpsellWindow>());
        // Premium panels are sorted by their initial carousel position, so premium[0] is the first
        // premium chapter.
        PRSlidingPanel[] premium = Object.FindObjectsOfType<PRSlidingPanel>().Where(p => p.IsPremium()).OrderBy(p => p.GetInitialPosition()).ToArray();
        Assert.Equal(5, premium.Length);
        // Every premium panel's lock image is hidden, and the first also reports itself unlocked.
        Assert.All(premium, p => Assert.False(p.transform.Find("lockImage").GetComponent<Renderer>().enabled));
        Assert.False(premium[0].IsLocked());
    }
}
