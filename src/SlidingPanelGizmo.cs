/*
 * Builds the navigation strip under a sliding panel menu: a backing area, a row of evenly spaced
 * buttons and a draggable arrow, all placed in a band of the UI camera's view. Init must run
 * before any button is added, because RepositionButtons uses the band bounds it computes. A button
 * tap calls GoToItemCallback, which finds the button's index and sends the menu to it; SetOffsetT
 * and SetCurrentItem move the arrow and highlight a button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlidingPanelGizmo
{
    SlidingPanelMenu _associatedMenu;

    float _gizmoAreaWidth;
    float _gizmoAreaHeight;
    Vector3 _gizmoAreaCenter;

    float _gizmoZPosition;

    GameObject _navArrow;
    GameObject _navAreaBack;
    
    List<GameObject> _navButtons = new List<GameObject>();

    //============================================================
    //  public Area
    //============================================================
    public void Init(SlidingPanelMenu menu)
    {
        _associatedMenu = menu;

        //determine the area in which we are permitted to place buttons
        float arbitraryZDistance = 8.0f;

        Camera associatedCamera = CameraInstance_UI.Instance.GetCamera();
        // The band spans 30% to 70% of the viewport width and 1.5% to 11% of its height, at a
        // fixed distance of 8 units from the camera.
        Vector3 gizmoTopLeft = associatedCamera.ViewportToWorldPoint(new Vector3(0.3f, 0.110f, arbitraryZDistance));
        Vector3 gizmoBottomRight = associatedCamera.ViewportToWorldPoint(new Vector3(0.7f, 0.015f, arbitraryZDistance));

        _gizmoZPosition = gizmoTopLeft.z;

        _gizmoAreaWidth = gizmoBottomRight.x - gizmoTopLeft.x;
        _gizmoAreaHeight = gizmoTopLeft.y - gizmoBottomRight.y;

        _gizmoAreaCenter = (gizmoTopLeft + gizmoBottomRight) / 2.0f;

        _navAreaBack = st.Utils.Instantiate("Prefabs/ChapterSelect/NavButtonAreaPrefab");
        // The backing is shifted +0.1 in z and the arrow -0.1 in z, which separates both from the
        // plane the buttons sit on.
        _navAreaBack.transform.position = _gizmoAreaCenter + new Vector3(0.0f, 0.0f, 0.1f);
        _navAreaBack.transform.localScale = new Vector3(_gizmoAreaWidth, _gizmoAreaHeight, 1.0f);

        _navAreaBack.SendMessage("SetAssociatedCamera", CameraInstance_UI.Instance.GetCamera());

        // The arrow is 70% of the band height and sits a quarter of that height below the band's
        // centre.
        float width = 0.7f * _gizmoAreaHeight;
        _navArrow = st.Utils.Instantiate("Prefabs/ChapterSelect/NavButtonArrowPrefab");
        _navArrow.transform.position = _gizmoAreaCenter + new Vector3(0.0f, -0.25f * _gizmoAreaHeight, -0.1f);
        _navArrow.transform.localScale = new Vector3(width, width, width);

        //Add navArrow Behaviour
        SlidingNavArrow arrowComponent = _navArrow.AddComponent<SlidingNavArrow>();
        arrowComponent.Init(associatedCamera, _associatedMenu, _gizmoAreaCenter, _gizmoAreaWidth); 
    }

    public void AddNewButton()
    {
        GameObject newButton = st.Utils.Instantiate("Prefabs/ChapterSelect/NavButtonPrefab");

        TouchBasic touchable = newButton.GetComponent<TouchBasic>();
        touchable.SetAssociatedCamera(CameraInstance_UI.Instance.GetCamera());
        // The button passes itself to the delegate so that GoToItemCallback can look up its index.
        touchable.SetOnTouchBeganDelegate(this.GoToItemCallback, newButton);  //pass itself as a parameter when calling the delegate

        _navButtons.Add(newButton);

        // Every add lays out all the buttons again, so the spacing stays even.
        RepositionButtons();
    }

    public void GetTFromPosition(Vector3 position)
    {
    }

    public void SetOffsetT(float offsetT)
    {
        // With no buttons there are no bounds to map the value onto.
        if (_navButtons.Count <= 0)
        {
            return;
        }

        //find out some boundaries
        float leftmostWorldPos = _navButtons[0].transform.position.x;
        float rightmostWorldPos = _navButtons[_navButtons.Count - 1].transform.position.x;
        float distance = rightmostWorldPos - leftmostWorldPos;

        // A value of 0 puts the arrow on the first button and 1 on the last; with buttons 4 units
        // apart, -0.1 puts it 0.4 left of the first.
        float newXPos = leftmostWorldPos + distance * offsetT;

        Vector3 newArrowpos = _navArrow.transform.position;
        newArrowpos.x = newXPos;

        _navArrow.transform.position = newArrowpos;
    }

    //============================================================
    //  Private Area
    //============================================================
    private void RepositionButtons()
    {
        // Buttons span the band from edge to edge, so with 5 buttons the gap is a quarter of the
        // width; with one button the divisor is zero and only the unused position after the loop
        // is affected.
        float buttonSpace = _gizmoAreaWidth / ((float)(_navButtons.Count - 1));

        // The row starts at the band's left edge, a tenth of the band height above its centre.
        Vector3 buttonPosition = new Vector3(_gizmoAreaCenter.x - 0.5f * _gizmoAreaWidth, _gizmoAreaCenter.y + _gizmoAreaHeight * 0.1f, _gizmoZPosition);

        float scale = 0.65f * _gizmoAreaHeight;

        for (int i = 0; i < _navButtons.Count; ++i)
        {
            _navButtons[i].transform.position = buttonPosition;
            _navButtons[i].transform.localScale = new Vector3(scale, scale, scale);

            buttonPosition.x += buttonSpace;
        }
    }

    public void GoToItemCallback(GameObject go)
    {
        for (int i = 0; i < _navButtons.Count; ++i)
        {
            // Matches by reference against the stored buttons; an object that is not in the list
            // does nothing.
            if (_navButtons[i] == go)
            {
                AppController.Instance.TouchFeedback(true);
                _associatedMenu.GoToMenuItemIndex(i);
                break;
            }
        }
    }

    public void SetCurrentItem(int currentItem)
    {
        for (int i = 0; i < _navButtons.Count; ++i)
        {
            // Only the button at currentItem shows its highlighted child; an index out of range
            // leaves every button unhighlighted.
            if (i == currentItem)
            {
                _navButtons[i].GetComponent<Renderer>().enabled = false;
                _navButtons[i].transform.Find("Highlighted").GetComponent<Renderer>().enabled = true;
            }
            else
            {
                _navButtons[i].GetComponent<Renderer>().enabled = true;
                _navButtons[i].transform.Find("Highlighted").GetComponent<Renderer>().enabled = false;
            }
        }
    }
}
