    /*
     * Sets a fixed Japanese no-connection message rather than a localized one, and either tap
     * destroys this object's parent, closing the whole dialogue with it.
     */
    using UnityEngine;

    [System.Serializable]
    public class NoInternetDialogueIAP : MonoBehaviour {
        public TextMesh noInternetMessageTextGO;
        public void Start () {
            noInternetMessageTextGO.text = "インターネットに せつぞくできません。\nあとで もういちど おためしください。";
        }
        public void fadeTapped () {
            Destroy(gameObject.transform.parent.gameObject);
        }
        public void blueBGTapped () {
            Destroy(gameObject.transform.parent.gameObject);
        }
    }
