    /*
     * Shows a horizontally scrolling shelf of products while the game is paused. Start takes the
     * product list from a scene object when one exists. layOut then sizes the shelf and builds one
     * item per product from a prefab, choosing asset density from the screen height, and animateIn
     * slides the panel up. Items are given their index, which bookShelfItemClicked and
     * displayParentGate take. The scroll position is kept in a static field on destroy and
     * restored on the next layout, so it survives between openings.
     */
    using UnityEngine;
    using UnityEngine.UI;
    using PriveTec.Numerics;
    using System.Collections;

    [System.Serializable]
    public class BookShelfUnityUI : MonoBehaviour {
        public Product[] products;
        public GameObject bookShelfItemPrefab;
        /// <summary>
        /// Asset density factor of 0.5, 1 or 2, set by layOut from the screen height.
        /// </summary>
        private float screenScale = 0.5f;
        public Transform canvas;
        public CanvasScaler canvasScaler;
        public Transform contentPanel;
        public RectTransform bookShelfPanel;
        public Material alphaMaskMaterial;
        public GameObject parentGatePrefab;
        public ScrollRect scrollRect;
        public Image leftEdgeShadow;
        public Image rightEdgeShadow;
        /// <summary>
        /// Static, so the value is shared by every shelf instance and outlasts this one.
        /// </summary>
        [System.NonSerialized]
        public static float lastScrollPosition;

        public void Start () {
            // The game is paused while the shelf is open, and OnDestroy and fadeTapped set the
            // time scale back to 1.
            Time.timeScale = 0;
            if (canvas == null) {
                canvas = transform.parent;
            }
            if (canvasScaler == null) {
                canvasScaler = canvas.gameObject.GetComponent(typeof(CanvasScaler)) as CanvasScaler;
            }

            // When a scene object with this name carries a BookShelfContent, its products replace
            // any assigned in the inspector.
            GameObject moreFromButton = GameObject.Find("PriveTecButton");
            BookShelfContent shelfContent = moreFromButton != null ? moreFromButton.GetComponent(typeof(BookShelfContent)) as BookShelfContent : null;
            if (shelfContent != null) products = shelfContent.products;

            layOut();
            StartCoroutine(animateIn());
        }
        public void Update () {
            if (Input.GetKeyUp(KeyCode.Escape)) {
                print("Escape Released");
                fadeTapped();
            }
            // The left shadow's alpha comes from the normalized scroll position measured against a
            // 0.1 span. The right one comes from the distance to the far end, so each edge shadow
            // follows how far the list is from that edge.
            float newAlpha = Tween.Linear(scrollRect.horizontalNormalizedPosition , 0, 1, 0.1f);
            Color tempCol = leftEdgeShadow.color;
            tempCol.a = newAlpha;
            leftEdgeShadow.color = tempCol;

            newAlpha = Tween.Linear(1-scrollRect.horizontalNormalizedPosition , 0, 1, 0.1f);
            tempCol = rightEdgeShadow.color;
            tempCol.a = newAlpha;
            rightEdgeShadow.color = tempCol;
        }
        public void OnDestroy () {
            Time.timeScale = 1;
            // Saved here and read back at the end of layOut by the next shelf.
            lastScrollPosition = scrollRect.horizontalNormalizedPosition;
        }
        public void fadeTapped () {
            Time.timeScale = 1;
            Destroy(this.gameObject);
        }
        public void layOut () {
            screenScale = 0.5f;
            if (Screen.height>400) screenScale = 1;
            if (Screen.height>1000) screenScale = 2;
            // Converts asset pixels to canvas units. With a reference height of 768, a 1536 screen
            // gives scale 2 and 768/1536*2 = 1. A 320 screen gives scale 0.5 and 768/320*0.5 =
            // 1.2.
            float relativeScreenScale = canvasScaler.referenceResolution.y/Screen.height*screenScale;

            Vector2 bookSize = default(Vector2);
            Vector2 brickSize = default(Vector2);
            Sprite shelfSprite = null;
            Texture2D bookMask = null, brickMask = null, tickPicture = null;

            HorizontalLayoutGroup contentLayoutGroup =  contentPanel.gameObject.GetComponent(typeof(HorizontalLayoutGroup)) as HorizontalLayoutGroup;

            Vector2 shelfSize = bookShelfPanel.sizeDelta;
            shelfSize.y = 256*relativeScreenScale;
            bookShelfPanel.sizeDelta = shelfSize;

            bookSize = new Vector2(160,180)*relativeScreenScale;
            brickSize = new Vector2(328,180)*relativeScreenScale;
            // Spacing and padding are scaled in place on the layout group, so layOut is meant to
            // run once per shelf, because a second call would scale them again.
            contentLayoutGroup.spacing *= relativeScreenScale;
            contentLayoutGroup.padding.left = (int) (contentLayoutGroup.padding.left*relativeScreenScale);
            contentLayoutGroup.padding.right = (int) (contentLayoutGroup.padding.right*relativeScreenScale);

            bookShelfPanel.anchoredPosition = Vector2.zero;

            shelfSize = bookShelfPanel.sizeDelta;
            // A zero width delta makes the panel exactly as wide as the span between its anchors,
            // while it keeps the height set above.
            shelfSize.x = 0;
            bookShelfPanel.sizeDelta = shelfSize;

            // Casting truncates 0.5 to 0, so screens up to 400 high fall through to the default
            // case and load the base-density assets.
            switch ((int) screenScale) {
                case 1:
                    shelfSprite = Resources.Load("BookShelf/BookShelfAssets/shelfSprite@2x", typeof(Sprite)) as Sprite;
                    bookMask = Resources.Load("BookShelf/BookShelfAssets/bookmask@2x", typeof(Texture2D)) as Texture2D;
                    brickMask = Resources.Load("BookShelf/BookShelfAssets/brickmask@2x", typeof(Texture2D)) as Texture2D;
                    tickPicture = Resources.Load("BookShelf/BookShelfAssets/tick@2x", typeof(Texture2D)) as Texture2D;
                    break;
                case 2:
                    shelfSprite = Resources.Load("BookShelf/BookShelfAssets/shelfSprite@4x", typeof(Sprite)) as Sprite;
                    bookMask = Resources.Load("BookShelf/BookShelfAssets/bookmask@4x", typeof(Texture2D)) as Texture2D;
                    brickMask = Resources.Load("BookShelf/BookShelfAssets/brickmask@4x", typeof(Texture2D)) as Texture2D;
                    tickPicture = Resources.Load("BookShelf/BookShelfAssets/tick@4x", typeof(Texture2D)) as Texture2D;
                    break;
                default:
                    shelfSprite = Resources.Load("BookShelf/BookShelfAssets/shelfSprite", typeof(Sprite)) as Sprite;
                    bookMask = Resources.Load("BookShelf/BookShelfAssets/bookmask", typeof(Texture2D)) as Texture2D;
                    brickMask = Resources.Load("BookShelf/BookShelfAssets/brickmask", typeof(Texture2D)) as Texture2D;
                    tickPicture = Resources.Load("BookShelf/BookShelfAssets/tick", typeof(Texture2D)) as Texture2D;
                    break;
            }
            Image shelfImage = bookShelfPanel.GetComponent(typeof(Image)) as Image;
            shelfImage.sprite = (shelfSprite);

            // Each product gets its own item and its own material copy. The item stores the
            // product's index and this shelf's object, and that index is the one the click and
            // gate methods below take.
            for (int i=0;i<products.Length;i++) {
                GameObject tempItem = (GameObject) Instantiate(bookShelfItemPrefab);
                tempItem.transform.SetParent(contentPanel);
                tempItem.transform.localScale = Vector3.one;
                LayoutElement tempLayout = tempItem.GetComponent(typeof(LayoutElement)) as LayoutElement;
                Material tempMat = (Material) Instantiate(alphaMaskMaterial);
                // Only a panel type of exactly "Book" gets the 160 by 180 size and the book mask,
                // and every other value is laid out as a 328 by 180 brick.
                if (products[i].panelType=="Book") {
                    tempLayout.minWidth = bookSize.x;
                    tempLayout.minHeight = bookSize.y;
                    tempMat.SetTexture("_Mask", bookMask);
                } else {
                    tempLayout.minWidth = brickSize.x;
                    tempLayout.minHeight = brickSize.y;
                    tempMat.SetTexture("_Mask", brickMask);
                }
                tempMat.mainTexture = products[i].coverImage;
                BookShelfItem tempBookShelfItem = tempItem.GetComponent(typeof(BookShelfItem)) as BookShelfItem;
                tempBookShelfItem.productIndex = i;
                tempBookShelfItem.bookShelf = this.gameObject;
                RawImage tempImage = tempBookShelfItem.mainPicture.GetComponent(typeof(RawImage)) as RawImage;
                tempImage.material = tempMat;
                tempImage.texture = products[i].coverImage;

                RawImage tempTick = tempBookShelfItem.tick.GetComponent(typeof(RawImage)) as RawImage;
                RawImage tempStrap = tempBookShelfItem.strap.GetComponent(typeof(RawImage)) as RawImage;
                // An installed product shows the tick, and otherwise a non-empty strap image name
                // loads that strap. The tick's or strap's position and size are scaled only when
                // it is used.
                if (products[i].isInstalledOnDevice) {
                    tempTick.texture = tickPicture;
                    RectTransform tempTickTransform = tempBookShelfItem.tick.GetComponent(typeof(RectTransform)) as RectTransform;
                    tempTickTransform.anchoredPosition *= relativeScreenScale;
                    tempTickTransform.sizeDelta *= relativeScreenScale;

                } else if (products[i].strapImageName != string.Empty) {
                    tempStrap.texture = Resources.Load("BookShelf/BookShelfAssets/"+products[i].strapImageName, typeof(Texture2D)) as Texture2D;
                    RectTransform tempStrapTransform = tempBookShelfItem.strap.GetComponent(typeof(RectTransform)) as RectTransform;
                    tempStrapTransform.anchoredPosition *= relativeScreenScale;
                    tempStrapTransform.sizeDelta *= relativeScreenScale;
                }
                // Whichever of tick and strap received no texture is destroyed, so an item shows
                // at most one of them.
                if (tempTick.texture==null) Destroy(tempBookShelfItem.tick);
                if (tempStrap.texture==null) Destroy(tempBookShelfItem.strap);


            }
            // Restores the position saved when the previous shelf was destroyed, which is 0 before
            // any shelf has closed.
            scrollRect.horizontalNormalizedPosition = lastScrollPosition;
        }

        public void bookShelfItemClicked (int productIndex) {
            print("Clicked: "+products[productIndex].name);
            Application.OpenURL(products[productIndex].url);
            STAnalyticsEvent theEvent = new STAnalyticsEvent("Mainmenu.MoreFrom.ProductTapped");
            theEvent.Add("ProductName",products[productIndex].name).Send();
        }
        /// <summary>
        /// The gate is placed under the canvas rather than the shelf, and its product is set here,
        /// before the gate's own Start runs.
        /// </summary>
        public void displayParentGate (int productIndex) {
            GameObject parentGate = (GameObject) Instantiate(parentGatePrefab);
            parentGate.transform.SetParent(canvas);
            parentGate.transform.localScale = Vector3.one;
            BookShelfParentGate parentGateScript = parentGate.GetComponent(typeof(BookShelfParentGate)) as BookShelfParentGate;
            parentGateScript.product = products[productIndex];
        }
        public IEnumerator animateIn () {
            // The panel starts one panel height below its resting place, and start plus change
            // ends at y 0.
            float startValue = -bookShelfPanel.sizeDelta.y;
            float time = 0;
            // Real time is used because Start set the time scale to 0, which would freeze scaled
            // time and with it this animation.
            float initTime = Time.realtimeSinceStartup;
            float duration = 0.5f;
            Vector2 panelPosition;
            while (time < duration) {
                panelPosition = bookShelfPanel.anchoredPosition;
                panelPosition.y = Tween.QuadOut(time, startValue, -startValue, duration);
                bookShelfPanel.anchoredPosition = panelPosition;
                time = Time.realtimeSinceStartup-initTime;
                yield return null;
            }
            // The last frame can stop short of the end, so y is set to exactly 0 afterwards.
            panelPosition = bookShelfPanel.anchoredPosition;
            panelPosition.y = 0;
            bookShelfPanel.anchoredPosition = panelPosition;
        }
    }
