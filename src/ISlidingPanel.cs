using UnityEngine;

/// <summary>
/// A panel of the SlidingPanelMenu carousel.
/// </summary>
public interface ISlidingPanel
{
    float GetWidth();
    void SetInitialPosition(float position);
    float GetInitialPosition();
    void SetMenuIndex(int index);
    void SetTouch(bool enabled);
    void SetCurrentItem(bool isCurrent);
    Color GetColor();
    void SetOffset(float offset);
    void SetScale(Vector3 scale);
}
