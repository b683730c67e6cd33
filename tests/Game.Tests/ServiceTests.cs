using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LocalyticsUnity;
using PriveTec.Core;
using PriveTec.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The services GameLoader sets up: deep links behind the swipe gate, the inbox upsell and the installed-apps poller.
public class ServiceTests : EngineTest
{
    const string Gate = "Prefabs/CanvasUI/ParentCenter/ParentGate";

    // The gate's instruction string ids are the directions themselves; unknown ids read back as the id.
    static readonly Dictionary<string, Vector2> Directions = new Dictionary<string, Vector2>
    {
        { "Up", new Vector2(0f, 1f) }, { "Down", new Vector2(0f, -1f) }, { "Left", new Vector2(-1f, 0f) }, { "Right", new Vector2(1f, 0f) }
    };

    class StoreRecorder : IAppStoreHandler
    {
        public readonly List<string> Opened = new List<string>();

        public void OnOpenAppInStore(string appId)
        {
            Opened.Add(appId);
        }
    }

    static void Boot(bool toMainMenu)
    {
        StartTests.Boot(() =>
        {
            EngineHost.RegisterPrefab(Gate, p =>
            {
                ParentGate gate = p.AddComponent<ParentGate>();
                gate._instructionText = p.AddComponent<Text>();
                (gate._upSwipeInstructions, gate._downSwipeInstructions, gate._leftSwipeInstructions, gate._rightSwipeInstructions) = ("Up", "Down", "Left", "Right");
                gate.touchOutsideToDismissWindow = p.AddComponent<RectTransform>();
                gate.touchOutsideToDismissWindow.sizeDelta = new Vector2(800f, 600f);
                p.transform.localPosition = new Vector3(960f, 540f, 0f);
            });
            EngineHost.RegisterPrefab("Prefabs/CanvasUI/NetworkConnectionSpinner", p => p.AddComponent<NetworkConnectionSpinner>()._spinnerImage = p.AddComponent<Image>());
        });
        Assert.True(!toMainMenu || EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
    }

    // Two fingers drag 30% of the screen height the way the gate asks, then lift.
    static void Swipe(ParentGate gate)
    {
        Vector2 move = Directions[gate._instructionText.text] * (EngineHost.ScreenHeight * 0.3f);
        Vector2[] start = { new Vector2(800f, 500f), new Vector2(1100f, 500f) };
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            for (int finger = 0; finger < 2; finger++)
            {
                EngineHost.Touch(finger, phase == TouchPhase.Began ? start[finger] : start[finger] + move, phase);
            }
            EngineHost.Step();
        }
        EngineHost.Step(2);
    }

    static void Tap(Vector2 at)
    {
        EngineHost.Touch(0, at, TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, at, TouchPhase.Ended);
        EngineHost.Step();
    }

    [Fact]
    public void AStoreDeepLinkReachesTheStoreOnlyThroughAPassedSwipeGate()
    {
        Boot(true);
        // The store handler leaves no trace of its own; the deep link reads it from the container.
        StoreRecorder store = new StoreRecorder();
        ServiceContainer.AddService<IAppStoreHandler>(store);
        GameObject links = GameObject.Find("DeepLinksHandler");

        links.SendMessage("OnDeepLinks", "app://showproduct/com.example.game");
        EngineHost.Step();
        Assert.True(UIManager.Instance.HasModule("ParentGate"));
        EngineHost.KeyUp(KeyCode.Escape);
        EngineHost.Step();
        Assert.False(UIManager.Instance.HasModule("ParentGate"));

        links.SendMessage("OnDeepLinks", "app://showproduct/com.example.game");
        EngineHost.Step();
        ParentGate gate = Object.FindObjectOfType<ParentGate>();
        Assert.Empty(store.Opened);
        Swipe(gate);

        Assert.Equal(new[] { "com.example.game" }, store.Opened);
        Assert.False(gate);
    }

    [Fact]
    public void TappingOutsideTheSwipeGateAnswersCancelled()
    {
        Boot(true);
        List<string> answers = new List<string>();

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
        Boot(true);
        InboxCampaign.InboxCampaigns.Add(new InboxCampaign(7, InboxCampaign.InboxCampaignType.Feed));
        InboxCampaign.InboxCampaigns.Add(new InboxCampaign(42, InboxCampaign.InboxCampaignType.ADV_APP_POPOVER));

        AppController.Instance.LaunchIapUpsellWindow("UnlockAllChaptes");
        EngineHost.Step();
        Assert.Equal(new[] { 42 }, Localytics.ShownInboxCampaigns);
        Assert.True(UIManager.Instance.HasModule("NetworkConnectionSpinner"));

        GameObject.Find("Localytics_Object").SendMessage("OnInboxClosed", "");
        EngineHost.Step();
        Assert.False(UIManager.Instance.HasModule("NetworkConnectionSpinner"));
        Assert.Null(GameObject.Find("NetworkConnectionSpinner"));
    }

    [Fact]
    public async Task ThePollerReportsTheInstalledAppsTheEndpointAnswersForTheCustomer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        try
        {
            Task<string> served = Task.Run(async () =>
            {
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"" + LocalyticsProperties.InstalledAppsKey + "\": [\"a\",\"b\"]}"));
                context.Response.Close();
                return context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
            });
            Boot(false);
            ((RemoteConfigS3)ServiceContainer.GetService<IRemoteConfig>()).configVars[LocalyticsProperties.EndpointURLID] = "http://127.0.0.1:" + port + "/lookup/";

            Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(2); return Localytics.CustomDimensions.ContainsKey(19); }, 2500));
            Assert.Equal("a,b", Localytics.CustomDimensions[19]);
            Assert.False(string.IsNullOrEmpty(Localytics.CustomerId));
            Assert.Equal("POST /lookup/" + Localytics.CustomerId, await served);
        }
        finally
        {
            listener.Close();
        }
    }
}
