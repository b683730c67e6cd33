    /*
     * Handles a parent gate shown before a product's link is opened. Start masks the product icon,
     * and instructionRolled writes the swipe prompt for the chosen direction. gatePassed either
     * opens the product URL and sends an analytics event, or, with no network, swaps itself for a
     * no-connection dialogue. The product field must be set before Start runs, which the shelf
     * does right after creating the gate.
     */
    using UnityEngine;
    using System;

    [System.Serializable]
    public class BookShelfParentGate : MonoBehaviour {
        public Product product;
        public UnityEngine.UI.Text instructions;
        public UnityEngine.UI.RawImage icon;
        public Material iconMaterial;
        public GameObject noInternetPrefab;
        public void Start () {
            string chosenMaskName = "icon_mask";
            // Heights up to 400 keep the base mask, above 400 use the @2x one and above 1000 the
            // @4x one, the same thresholds the shelf layout uses.
            if (Screen.height>400) chosenMaskName = "icon_mask@2x";
            if (Screen.height>1000) chosenMaskName = "icon_mask@4x";
            Texture2D maskTexture = Resources.Load("BookShelf/BookShelfAssets/"+chosenMaskName , typeof(Texture2D)) as Texture2D;
            // If either the mask or the product icon is missing, the icon's parent object is
            // destroyed instead of showing an unmasked image.
            if (maskTexture != null && product.iconImage != null) {
                // The shared material is copied so that setting this icon's texture and mask does
                // not alter the asset that other gates use.
                Material tempMat = (Material) Instantiate(iconMaterial);
                tempMat.mainTexture = product.iconImage;
                tempMat.SetTexture("_Mask", maskTexture);
                icon.material = tempMat;
                icon.texture = product.iconImage;
            } else Destroy(icon.gameObject.transform.parent.gameObject);
        }
        public void instructionRolled (GateInstructionType instructionType) {
            // The small-size blank line spaces the bold heading from the direction prompt, and the
            // default branch covers Up and any other value.
            instructions.text = "<b>"+TextLocalization.GetString("ParentsOnly")+"</b>\n<size=10> </size>\n";
            switch (instructionType) {
                case GateInstructionType.Left:
                    instructions.text += TextLocalization.GetString("BookshelfGateSwipeLeft");
                    break;
                case GateInstructionType.Down:
                    instructions.text += TextLocalization.GetString("BookshelfGateSwipeDown");
                    break;
                case GateInstructionType.Right:
                    instructions.text += TextLocalization.GetString("BookshelfGateSwipeRight");
                    break;
                default:
                    instructions.text += TextLocalization.GetString("BookshelfGateSwipeUp");
                    break;
            }
        }
        public void gatePassed () {
            if (Application.internetReachability==NetworkReachability.NotReachable) displayNoConnectionDialogue();
                else {
                    sendGatePassedEvent();
                    Application.OpenURL(product.url);
                }
            Destroy(this.gameObject);
        }
        public void sendGatePassedEvent () {
            STAnalyticsEvent theEvent = new STAnalyticsEvent("Mainmenu.MoreFrom.GatePassed");
            theEvent.Add("ProductName",product.name).Send();
        }
        public void displayNoConnectionDialogue () {
            GameObject noInternetDialogue = (GameObject) Instantiate(noInternetPrefab);
            // SetParent keeps world position by default, so local scale is reset to one after the
            // dialogue is moved beside the gate.
            noInternetDialogue.transform.SetParent(transform.parent);
            noInternetDialogue.transform.localScale = Vector3.one;
            Destroy(this.gameObject);
        }
    }
