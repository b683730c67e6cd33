    /*
     * Shows a localized no-connection message whose panel scales up when it opens, and closes on
     * Escape or a fade tap.
     */
    using UnityEngine;
    using UnityEngine.UI;
    using PriveTec.Numerics;
    using System.Collections;

    [System.Serializable]
    public class NoInternet : MonoBehaviour {
        public Transform panel;
        public Text noInternetMessageText;
        public bool messWithInput;
        public void Start() {
            // With messWithInput set, the game and the camera's input are paused here and both are
            // restored in OnDestroy, so the two must stay paired.
            if (messWithInput) {
                Camera.main.SendMessage("enableInput", false);
                Time.timeScale = 0;
            }
            noInternetMessageText.text = TextLocalization.GetString("NoInternet");
            StartCoroutine(animateIn());
        }
        public void Update () {
            if (Input.GetKeyUp(KeyCode.Escape)) {
                print("Escape Released");
                fadeTapped();
            }
        }
        public void OnDestroy () {
            if (messWithInput) {
                Time.timeScale = 1;
                Camera.main.SendMessage("enableInput", true);
            }
        }
        public IEnumerator animateIn () {
            float time = 0;
            // Real time keeps the animation running even while the time scale is 0.
            float initTime = Time.realtimeSinceStartup;
            Vector3 startScale = Vector3.one*0.75f;
            // Scale grows from 0.75 to 1, a change of 0.25 on each axis over 0.3 seconds, and is
            // set to exactly one after the loop.
            Vector3 changeInScale = Vector3.one - startScale;
            float duration = 0.3f;
            while (time < duration) {
                panel.localScale = Tween.BackOut(time, startScale, changeInScale, duration);
                time = Time.realtimeSinceStartup-initTime;
                yield return null;
            }
            panel.localScale = Vector3.one;
        }
        public void fadeTapped () {
            Destroy(this.gameObject);
        }
    }
