/*
 * Boots to the main menu and checks services set up at boot: deep links that reach the app store
 * only through a passed parents' gate, the swipe gate service's cancelled answer, and the inbox
 * popover shown under a spinner that the SDK's close callback removes. Its static helpers Boot,
 * Swipe and Tap are also called from the other test classes.
 */
using System.Collections.Generic;
using LocalyticsUnity;
using PriveTec.Core;
using UnityEngine;
using Xunit;

// The services GameLoader sets up: deep links behind the swipe gate and the inbox upsell.
public class ServiceTests : EngineTest
{
    // The directions the gates' instructions name.
    static readonly Dictionary<string, Vector2> Directions = new Dictionary<string, Vector2>
    {
        { "Swipe up with two fingers", new Vector2(0f, 1f) }, { "Swipe down with two fingers", new Vector2(0f, -1f) },
        { "Swipe left with two fingers", new Vector2(-1f, 0f) }, { "Swipe right with two fingers", new Vector2(1f, 0f) }
    };

    // Boots to the main menu; registerMore adds prefabs of other areas the test reaches.
    internal static void Boot(System.Action registerMore = null)
    {
        StartTests.Boot(registerMore);
        // Waits for the main menu with 600 as the RunUntil limit; the assert fails the test if it
        // never comes.
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
    }

    // Two fingers drag 30% of the screen height the way the gate asks, then lift.
    internal static void Swipe(ParentGate gate)
    {
        // The drag is 30% of the screen height; with a height of 1080, that is 324 pixels.
        Vector2 move = Directions[gate._instructionText.text] * (EngineHost.ScreenHeight * 0.3f);
        Vector2[] start = { new Vector2(800f, 500f), new Vector2(1100f, 500f) };
        // One frame per phase: Began at the start, then Moved and Ended both at the end point,
        // with no delta passed.
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            for (int finger = 0; finger < 2; finger++)
            {
                EngineHost.Touch(finger, phase == TouchPhase.Began ? start[finger] : start[finger] + move, phase);
            }
            EngineHost.Step();
        }
        // Two extra frames let the gate judge the swipe and run what it guards.
        EngineHost.Step(2);
    }

    internal static void Tap(Vector2 at)
    {
        // Press and release at the same point on two separate frames.
        EngineHost.Touch(0, at, TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, at, TouchPhase.Ended);
        EngineHost.Step();
    }

    [Fact]
    public void AStoreDeepLinkReachesTheStoreOnlyThroughAPassedSwipeGate()
    {
        Boot();
        GameObject links = GameObject.Find("DeepLinksHandler");

        // The show-product link first raises the parents' gate. Releasing Escape alone is enough
        // to close it.
        links.SendMessage("OnDeepLinks", "app://showproduct/com.example.game");
        EngineHost.Step();
        Assert.True(UIManager.Instance.HasModule("ParentGate"));
        EngineHost.KeyUp(KeyCode.Escape);
        EngineHost.Step();
        Assert.False(UIManager.Instance.HasModule("ParentGate"));

        links.SendMessage("OnDeepLinks", "app://showproduct/com.example.game");
        EngineHost.Step();
        ParentGate gate = Object.FindObjectOfType<ParentGate>();
        // Nothing reaches the store before the swipe; after it, exactly one store address opens
        // and the gate closes.
        Assert.Empty(Android.NativeAppStoreController.OpenedInStore);
        Swipe(gate);

        Assert.Equal(new[] { "market://details?id=com.example.game" }, Android.NativeAppStoreController.OpenedInStore);
        Assert.False(gate);
    }

    [Fact]
    public void TappingOutsideTheSwipeGateAnswersCancelled()
    {
        Boot();
        List<string> answers = new List<string>();

        // ShowSwipeGate returns true when the gate is shown. The first outside tap leaves the
        // answers empty, and the second answers cancelled exactly once.
        Assert.True(ServiceContainer.GetService<ISwipeGateService>().ShowSwipeGate(m => answers.Add("passed"), m => answers.Add("cancelled")));
        EngineHost.Step();
        Tap(new Vector2(100f, 100f));
        Assert.Empty(answers);
        Tap(new Vector2(100f, 100f));

        Assert.Equal(new[] { "cancelled" }, answers);
        Assert.False(UIManager.Instance.HasModule("ParentGate"));
    }

    [Fact]
    public void TheUpsellShowsTheInboxPopoverUnderASpinnerThatTheSdksCloseCallbackTakesDown()
    {
        Boot();
        // Two campaigns are queued, but only the popover-type one, id 42, is shown by the upsell.
        InboxCampaign.InboxCampaigns.Add(new InboxCampaign(7, InboxCampaign.InboxCampaignType.Feed));
        InboxCampaign.InboxCampaigns.Add(new InboxCampaign(42, InboxCampaign.InboxCampaignType.ADV_APP_POPOVER));

        AppController.Instance.LaunchIapUpsellWindow("UnlockAllChaptes");
        EngineHost.Step();
        Assert.Equal(new[] { 42 }, Localytics.ShownInboxCampaigns);
        Assert.True(UIManager.Instance.HasModule("NetworkConnectionSpinner"));

        // Imitates the SDK's close callback by SendMessage with an empty argument; both the
        // spinner module and its object must then be gone.
        GameObject.Find("Localytics_Object").SendMessage("OnInboxClosed", "");
        EngineHost.Step();
        Assert.False(UIManager.Instance.HasModule("NetworkConnectionSpinner"));
        Assert.Null(GameObject.Find("NetworkConnectionSpinner"));
    }
}
