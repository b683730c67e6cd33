/*
 * Drag handle for the sliding panel menu. While it is touched it shows its "Highlighted" child
 * instead of its own renderer. A drag maps the touch's world x across the gizmo area to a value
 * for the menu, and releasing the touch snaps the menu to the nearest item. Init must supply the
 * camera and menu first.
 */
using UnityEngine;

public class SlidingNavArrow : TouchBasic
{
    private Vector3 _gizmoAreaCenter;
    private float _gizmoAreaWidth;

    private SlidingPanelMenu _menu;

    public void Init(Camera associatedCamera, SlidingPanelMenu menu, Vector3 gizmoAreaCenter, float gizmAreaWidth) 
    {
        _associatedCamera = associatedCamera;
        _menu = menu;
        _gizmoAreaCenter = gizmoAreaCenter;
        _gizmoAreaWidth = gizmAreaWidth;
    }
	
    // Update is called once per frame
    void Update ()
    {
        // Does nothing until Init has supplied the menu.
        if (_menu == null)
        {
            return;
        }

        if (IsBeingTouched())
        {
            this.GetComponent<Renderer>().enabled = false;
            transform.Find("Highlighted").GetComponent<Renderer>().enabled = true;
        }
        else
        {
            this.GetComponent<Renderer>().enabled = true;
            transform.Find("Highlighted").GetComponent<Renderer>().enabled = false;
        }
    }

    protected override void OnTouchMoved_Owned(TouchData data)
    {
        Vector3 worldPos = _associatedCamera.ScreenToWorldPoint(data.position);

        float min = _gizmoAreaCenter.x - 0.5f * _gizmoAreaWidth;

        // The area's left edge maps to 0 and its right edge to 1, and clamping to -0.1..1.1 allows
        // a small overshoot past each end.
        float offsetT = (worldPos.x - min) / _gizmoAreaWidth;
        offsetT = Mathf.Clamp(offsetT, -0.1f, 1.1f);

        _menu.SetOffsetFromT(offsetT);
    }

    protected override void OnTouchEnded_Owned(TouchData data) 
    {
        _menu.GoToClosestItem();
    }
}
