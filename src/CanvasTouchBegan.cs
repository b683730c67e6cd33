/*
 * Reports the start of a canvas touch to the app controller's touch feedback.
 */
using UnityEngine;

public class CanvasTouchBegan : MonoBehaviour {

    public void OnTouchBegan()
    {
        AppController.Instance.TouchFeedback(true);
    }
}
