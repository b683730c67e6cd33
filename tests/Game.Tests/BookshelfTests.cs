/*
 * Boots to the main menu, taps its more-from button through the UI camera's screen point, and
 * checks what that tap leads to: the shelf with its products and stopped time, an inbox campaign
 * in its place, or the settings message. Each test sets up what it needs first, such as inbox
 * campaigns, cached XML lists or the more-apps preference, then calls MainMenu, then OpenShelf. A
 * null return from OpenShelf is how the campaign and switched-off cases show that no shelf opened.
 */
using System.IO;
using System.Linq;
using LocalyticsUnity;
using UnityEngine;
using Xunit;

// The more-from bookshelf, opened from the main menu's more-from button.
public class BookshelfTests : EngineTest
{
    /// <summary>
    /// A screen point on the shelf's fade area; the closing test expects a tap here to dismiss the
    /// shelf.
    /// </summary>
    static readonly Vector2 FadeArea = new Vector2(960f, 800f);

    // Boots to the main menu and waits until its fade gives touches back; returns the more-from button.
    static GameObject MainMenu()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        EngineHost.Step(60);
        return GameObject.Find("PriveTecButton");
    }

    /// <summary>
    /// The touch begins and ends on the same point, with a frame stepped after each phase so the
    /// game sees them in separate frames.
    /// </summary>
    static void Tap(Vector2 point)
    {
        EngineHost.Touch(0, point, TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, point, TouchPhase.Ended);
        EngineHost.Step();
    }

    // Taps the more-from button (a 3D button seen by the UI camera) and returns the shelf it opened, if any.
    static BookShelfUnityUI OpenShelf(GameObject button)
    {
        // WorldToScreenPoint gives a Vector3; its depth is dropped when it converts to the Vector2
        // that Tap takes.
        Tap(CameraInstance_UI.Instance.GetCamera().WorldToScreenPoint(button.transform.position));
        // One more frame passes before the lookup, so the result reflects the shelf the tap
        // opened, if any.
        EngineHost.Step();
        return Object.FindObjectOfType<BookShelfUnityUI>();
    }

    static string[] Names(BookShelfUnityUI shelf)
    {
        return shelf.products.Select(p => p.name).ToArray();
    }

    /// <summary>
    /// Writes straight into the shelf's cache folder under the persistent data path, creating the
    /// folders first; call it before MainMenu so the cached lists are in place when the shelf
    /// loads.
    /// </summary>
    static void Cache(string file, string xml)
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/bscache/XMLs");
        File.WriteAllText(Application.persistentDataPath + "/bscache/XMLs/" + file, xml);
    }

    [Fact]
    public void ATapOnMoreFromOpensTheShelfWithOneItemPerProductAndStopsTime()
    {
        GameObject button = MainMenu();
        Assert.Equal("More from us", button.transform.Find("MoreFrom").GetComponent<DynamicText>().text);

        BookShelfUnityUI shelf = OpenShelf(button);

        // UnityEngine.Object converts to bool, false for null or destroyed objects, so this
        // asserts that a shelf exists.
        Assert.True(shelf);
        Assert.Equal(new[] { "ExampleStoryBook", "ExamplePuzzles", "ExampleColouring" }, Names(shelf));
        Assert.Equal(3, Object.FindObjectsOfType<BookShelfItem>().Length);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains(Localytics.TaggedEvents, e => e.Name == "crosssell.bookshelf.shown");
    }

    [Fact]
    public void WithAFeedInboxCampaignTheButtonShowsTheCampaignInsteadOfTheShelf()
    {
        // Both campaigns are added before boot; only the Feed one (id 8) is expected among those
        // shown, and it replaces the shelf.
        InboxCampaign.InboxCampaigns.Add(new InboxCampaign(7, InboxCampaign.InboxCampaignType.ADV_APP_POPOVER));
        InboxCampaign.InboxCampaigns.Add(new InboxCampaign(8, InboxCampaign.InboxCampaignType.Feed));
        GameObject button = MainMenu();

        Assert.False(OpenShelf(button));
        Assert.Equal(new[] { 8 }, Localytics.ShownInboxCampaigns);
    }

    [Fact]
    public void ATapOnAnItemOpensItsStoreUrlAndSendsTheProductTapped()
    {
        OpenShelf(MainMenu());
        // productIndex 1 is the second bundled product, ExamplePuzzles, whose store URL and name
        // are checked below.
        BookShelfItem item = Object.FindObjectsOfType<BookShelfItem>().Single(i => i.productIndex == 1);

        Tap(item.transform.position);

        Assert.Equal(new[] { "market://details?id=com.example.puzzles" }, EngineHost.OpenedUrls);
        Assert.Contains(SwrveComponent.Instance.SDK.NamedEvents, e => e.Name == "Mainmenu.MoreFrom.ProductTapped" && e.Payload["ProductName"] == "ExamplePuzzles");
    }

    [Fact]
    public void TheFadeAreaOrTheBackKeyClosesTheShelfAndTimeRunsAgain()
    {
        GameObject button = MainMenu();
        OpenShelf(button);

        // Tapping outside the items closes the shelf and sets the time scale back to 1.
        Tap(FadeArea);
        Assert.False(Object.FindObjectOfType<BookShelfUnityUI>());
        Assert.Equal(1f, Time.timeScale);

        Assert.True(OpenShelf(button));
        // Reopening first shows that a closed shelf can be opened again before the back key closes
        // it.
        EngineHost.KeyUp(KeyCode.Escape);
        EngineHost.Step();
        Assert.False(Object.FindObjectOfType<BookShelfUnityUI>());
        Assert.Equal(1f, Time.timeScale);
        // Neither way of closing opens a store URL.
        Assert.Empty(EngineHost.OpenedUrls);
    }

    // The message box is the parents area's prefab: where it is not registered, its failed instantiation shows the call.
    [Fact]
    public void WithMoreAppsSwitchedOffTheButtonShowsTheSettingsMessageWithinASecond()
    {
        GameObject button = MainMenu();
        // The preference is set after boot; the 61 frames give the menu just over a second to pick
        // up the change before the tap.
        st.PrivetecPrefs.SetValue(st.PrefTypes.ST_MORE_APPS_STATUS, st.PrefSettings.DISABLED);
        EngineHost.Step(61);

        Assert.False(OpenShelf(button));
        MessageBox box = Object.FindObjectOfType<MessageBox>();
        if (box != null)
        {
            Assert.Equal("More apps are switched off. A parent can switch them on in the settings.", box._messageText.text);
        }
        else
        {
            Assert.Contains(EngineHost.Log, l => l.EndsWith("ui prefab! : Prefabs/CanvasUI/MessageBox"));
        }
        Assert.DoesNotContain(Localytics.TaggedEvents, e => e.Name == "crosssell.bookshelf.shown");
    }

    // A cached list wins over the bundled one; an item is kept only with a product node that is live on this store
    // (Google Play) with a URL.
    [Fact]
    public void TheCachedListsWinAndOnlyLiveProductsWithAStoreUrlAreShelved()
    {
        // Five items, of which only Live passes: NotLive is not live, AmazonOnly has no Google
        // Play node, NoUrl has an empty URL, and Unknown has no product node.
        Cache("items.xml", "<Shelf><Item Product=\"Live\" Type=\"Book\"/><Item Product=\"NotLive\" Type=\"Book\"/>"
            + "<Item Product=\"AmazonOnly\" Type=\"Book\"/><Item Product=\"NoUrl\" Type=\"Book\"/><Item Product=\"Unknown\" Type=\"Book\"/></Shelf>");
        Cache("products.xml", "<Products>"
            + "<Product Name=\"Live\"><StoreURL><Android.GooglePlay IsLive=\"True\" URL=\"market://details?id=live\"/></StoreURL><URLScheme/><Swrve/></Product>"
            + "<Product Name=\"NotLive\"><StoreURL><Android.GooglePlay IsLive=\"False\" URL=\"market://details?id=off\"/></StoreURL><URLScheme/><Swrve/></Product>"
            + "<Product Name=\"AmazonOnly\"><StoreURL><Android.Amazon IsLive=\"True\" URL=\"amzn://apps/android?p=a\"/></StoreURL><URLScheme/><Swrve/></Product>"
            + "<Product Name=\"NoUrl\"><StoreURL><Android.GooglePlay IsLive=\"True\" URL=\"\"/></StoreURL><URLScheme/><Swrve/></Product>"
            + "</Products>");

        BookShelfUnityUI shelf = OpenShelf(MainMenu());

        Assert.Equal(new[] { "Live" }, Names(shelf));
        Assert.Equal("market://details?id=live", shelf.products[0].url);
    }
}
