// The engine's part for the more-from bookshelf: the scenes and prefabs, holding only the objects the game's code looks up in them.
using UnityEngine;
using UnityEngine.UI;
using static StartScenes;

public static class BookshelfScenes
{
    public static void Register()
    {
        EngineHost.RegisterPrefab("Bookshelf/BookShelfUnityUI", Shelf);
    }

    // The shelf's asset loader, a main-menu object that outlives the scene.
    public static void MainMenu()
    {
        Make("BookShelfAssetLoader", null, typeof(BookShelfAssetsLoader));
    }

    // The more-from button's parts the shelf content sends to (its renderer, the "MoreFrom" text) and the shelf's content.
    internal static void MoreFromButton(GameObject button)
    {
        Add(button, typeof(Renderer), typeof(BookShelfContent));
        Make("MoreFrom", button, typeof(DynamicText));
    }

    // A screen-space canvas: the fade area over the top of the screen, the shelf panel along the bottom (256 reference
    // pixels high at a 768 reference height) with its scroll rect, the items' row and the edge shadows.
    static void Shelf(GameObject p)
    {
        RectTransform root = p.AddComponent<RectTransform>();
        root.localPosition = new Vector3(960f, 540f, 0f);
        root.sizeDelta = new Vector2(1920f, 1080f);
        p.AddComponent<Canvas>();
        p.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1024f, 768f);
        BookShelfUnityUI shelf = p.AddComponent<BookShelfUnityUI>();
        shelf.canvas = p.transform;
        shelf.alphaMaskMaterial = new Material();
        UIButton("Fade", p, 0f, 182f, shelf.fadeTapped).GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 716f);
        GameObject panel = UI("BookShelfPanel", p, 0f, -358f, 1920f, 364f, typeof(Image));
        shelf.bookShelfPanel = panel.GetComponent<RectTransform>();
        shelf.scrollRect = UI("ScrollRect", panel, 0f, 0f, 1920f, 364f, typeof(ScrollRect)).GetComponent<ScrollRect>();
        HorizontalLayoutGroup row = UI("Content", shelf.scrollRect.gameObject, 0f, 0f, 1920f, 364f, typeof(HorizontalLayoutGroup)).GetComponent<HorizontalLayoutGroup>();
        row.spacing = 20f;
        row.padding.left = 40;
        row.padding.right = 40;
        shelf.contentPanel = row.transform;
        shelf.leftEdgeShadow = Shadow("LeftEdgeShadow", panel, -930f);
        shelf.rightEdgeShadow = Shadow("RightEdgeShadow", panel, 930f);
        shelf.bookShelfItemPrefab = Item();
        shelf.parentGatePrefab = ParentGate();
    }

    static Image Shadow(string name, GameObject panel, float x)
    {
        Image shadow = UI(name, panel, x, 0f, 60f, 364f, typeof(Image)).GetComponent<Image>();
        shadow.raycastTarget = false;
        return shadow;
    }

    // The item prefab: its cover, tick and strap pictures and its button, which calls onClick.
    static GameObject Item()
    {
        GameObject item = UI("BookShelfItem", null, 0f, 0f, 160f, 180f, typeof(LayoutElement), typeof(BookShelfItem), typeof(Image), typeof(Button));
        BookShelfItem script = item.GetComponent<BookShelfItem>();
        item.GetComponent<Button>().onClick.AddListener(script.onClick);
        script.mainPicture = UI("MainPicture", item, 0f, 0f, 160f, 180f, typeof(RawImage));
        script.tick = UI("Tick", item, 50f, 60f, 40f, 40f, typeof(RawImage));
        script.strap = UI("Strap", item, 0f, 60f, 160f, 40f, typeof(RawImage));
        return item;
    }

    // The gate prefab the shelf holds: its instruction text and its icon inside a frame.
    static GameObject ParentGate()
    {
        GameObject gate = UI("BookShelfParentGate", null, 0f, 0f, 1920f, 1080f, typeof(BookShelfParentGate));
        BookShelfParentGate script = gate.GetComponent<BookShelfParentGate>();
        script.instructions = UI("Instructions", gate, 0f, 200f, 800f, 200f, typeof(Text)).GetComponent<Text>();
        script.icon = UI("Icon", UI("IconFrame", gate, 0f, -100f, 200f, 200f), 0f, 0f, 200f, 200f, typeof(RawImage)).GetComponent<RawImage>();
        return gate;
    }
}
