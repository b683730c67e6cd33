    /*
     * While input is enabled, polls for a Fire1 press and finds which object tagged "Button" lies
     * under the pointer by its GUITexture hit test. That object is sent OnFingerUpAsButton, and
     * enableInput turns the polling on or off.
     */
    using UnityEngine;

    [System.Serializable]
    public class DummyInputController : MonoBehaviour {
        private GameObject tappedButton;
        private bool readInput = true;
        public void Start () {
        }
        public void Update () {
            if (readInput) {
                if (Input.GetButtonDown ("Fire1")) {
                    tappedButton = tappedOnButton("Button");
                    if (tappedButton!=null) tappedButton.SendMessage("OnFingerUpAsButton");
                }
            }
        }
        /// <summary>
        /// Returns null when nothing is hit. When several overlap, the one with the largest z
        /// position wins, and ties keep the first found.
        /// </summary>
        public GameObject tappedOnButton(string tag) {
            GameObject thisMainMenuLevelDisplay = null;
            GameObject[] array = null;
            array = GameObject.FindGameObjectsWithTag(tag);
            Vector2 touch;
            touch = default(Vector2);
            touch = Input.mousePosition;
            foreach (GameObject go in array) {
                if ((go.GetComponent(typeof(GUITexture)) as GUITexture).HitTest(touch)) {
                    if (thisMainMenuLevelDisplay!=null) { //prevent returning objects further back in screen
                        if (go.transform.position.z>thisMainMenuLevelDisplay.transform.position.z) {
                            thisMainMenuLevelDisplay = go;
                        }
                    } else thisMainMenuLevelDisplay = go;
                }
            }
            return thisMainMenuLevelDisplay;
        }
        /// <summary>
        /// NoInternet sends this message name to the main camera to pause and resume tapping while
        /// its dialogue is shown.
        /// </summary>
        public void enableInput(bool b) {
            readInput = b;
        }
    }
