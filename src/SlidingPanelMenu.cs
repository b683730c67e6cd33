/*
 * Runs a horizontal carousel of panels. AddPanel lays panels side by side and passes each position
 * to the SlidingPanelMotionControl on this object, which owns the scroll offset, dragging and
 * snapping. Each Update sends that offset to every panel, scales panels by distance from the
 * current offset and marks the current one. It also updates the navigation gizmo and sends
 * MainMenuParticles a blended colour and the scroll movement. EnableTouch and DisableTouch reach
 * the panels, the MenuButtons object created in Start and the motion control. Update and the touch
 * methods use _panels, which is created by the first AddPanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlidingPanelMenu : MonoBehaviour
{
    //========================================================================================
    //	INTERNAL
    //========================================================================================
    private List<ISlidingPanel> _panels;
    private SlidingPanelMotionControl _motionControl;
    /// <summary>
    /// Looks up the component on first use and caches it.
    /// </summary>
    private SlidingPanelMotionControl MC
    {
        get
        {
            if (_motionControl == null)
            {
                _motionControl = gameObject.GetComponent<SlidingPanelMotionControl>();
            }
            return _motionControl;
        }
    }

    private GameObject _buttonGroup;
    private SlidingPanelGizmo _navigationGizmo = new SlidingPanelGizmo();

    private float _minScale = 0.95f;
    private float _maxScale = 1.43f;

    private float _panelAspectRatio = 1.2f;

    //========================================================================================
    //	PUBLIC INTERFACE
    //========================================================================================
    public void AddPanel(ISlidingPanel panel)
    {
        if (_panels == null)
        {
            _panels = new List<ISlidingPanel>();
        }
        
        // set panel initial position
        float positionX = _panels.Count * panel.GetWidth();
        panel.SetInitialPosition(positionX);

        // assign index
        panel.SetMenuIndex(_panels.Count);
        
        _panels.Add(panel);

        // store item position
        MC.AddItemPosition(positionX);

        _navigationGizmo.AddNewButton();

        // Runs on every add, so the clamp range always comes from the last panel added.
        MC.SetClampPositions(positionX);
    }

    public void SetOffsetFromT(float t)
    {
        // Maps t from 0 to 1 onto an offset from 0 to minus the last panel's position. With the
        // last panel at 4, t = 0.5 gives -2.
        float offset = -t * _panels[_panels.Count-1].GetInitialPosition();
        SetOffset(offset);
    }

    public float GetOffset()
    {
        return MC.GetOffset();
    }

    public void SetOffset(float offset)
    {
        MC.SetOffset(offset);
    }

    public float GetTouchPlaneZ()
    {
        return 0;
    }

    public void GoToClosestItem()
    {
        _motionControl.GoToClosestItem();
    }

    public void SetTouchPlaneZ(float touchPlaneZ)
    {
    }

    public float GetPanelPadding()
    {
        return 0f;
    }

    public void SetPanelPadding(float panelPadding)
    {
    }

	public void EnableTouch()
	{
		foreach( ISlidingPanel panel in _panels )
		{
			panel.SetTouch(true);
		}
        
        if(_buttonGroup != null)
        {
            _buttonGroup.GetComponent<MenuButtons>().EnableTouch();
        }

        MC.SetTouch(true);
	}

	public void DisableTouch()
	{
		foreach( ISlidingPanel panel in _panels )
		{
			panel.SetTouch(false);
		}
        
        if(_buttonGroup != null)
        {
            _buttonGroup.GetComponent<MenuButtons>().DisableTouch();
        }

        MC.SetTouch(false);
	}


    //========================================================================================
    //	MONOBEHAVIOUR
    //========================================================================================
    private void Start()
    {
        _buttonGroup = st.Utils.Instantiate("Prefabs/ChapterSelect/MenuButtons");
        _buttonGroup.transform.position = new Vector3( 0f, 0, -1f);

        _navigationGizmo.Init(this);
        Time.timeScale = 1f;

        AppController.Instance.LaunchAnyPendingDisplays();
    }
    
    private void Update()
    {
        // A blocking view skips the whole update, including the _lastOffset refresh, so the first
        // frame after it counts the full offset change as one delta.
        if( UIManager.Instance.IsBlockingView() ) { return; }

        UpdateOffsets();
        UpdateScales();

        // MC.Update is what refreshes this index, so the value read here may come from that
        // script's last Update.
        int currentIndex = MC.GetCurrentItemIndex();
        _navigationGizmo.SetCurrentItem(currentIndex);

        // set panel active state
        for (int i = 0; i < _panels.Count; i++)
        {
            _panels[i].SetCurrentItem(i == currentIndex);
        }

        // get 2 nearest panel colours for background transition
        int secondaryIndex = MC.GetSecondaryItem();
        float secondaryT = MC.getCurrentSecondaryDiffT();
        Color a = _panels[currentIndex].GetColor();
        Color b = _panels[secondaryIndex].GetColor();
        Color colorChange = Color.Lerp(a, b, secondaryT);

        MainMenuParticles.Instance.SetColor(colorChange);

        // move the particle speed dependent on the menu speed
        float delta = _lastOffset - MC.GetOffset();
        MainMenuParticles.Instance.SetMovementDelta(-delta);
        _lastOffset = MC.GetOffset();
    }

    private void UpdateOffsets()
    {
        // set panel offsets
        foreach (ISlidingPanel panel in _panels)
        {
            panel.SetOffset(MC.GetOffset());
        }

        // update gizmo offset
        if (_panels.Count > 0)
        {
            float gizmoOffset = 0f;

            // Skipped when the last panel is at 0, which is the case with one panel. Otherwise the
            // gizmo gets 0 to 1 as the offset goes from 0 to minus the last position.
            if(_panels[_panels.Count-1].GetInitialPosition() != 0)
            {
                gizmoOffset = -MC.GetOffset() / _panels[_panels.Count-1].GetInitialPosition();	
            }

            _navigationGizmo.SetOffsetT( gizmoOffset);
        }
    }

    private void UpdateScales()
    {
        // Panels are largest where the absolute offset matches their position. At offset -2: the
        // panel at 2 gets 1.43, and the panel at 4 gets 1.43 - 0.66 = 0.77, clamped to 0.95. Width
        // is the height times 1.2.
        float offset = Mathf.Abs(MC.GetOffset());

        foreach (ISlidingPanel panel in _panels)
        {
            float panelOffset = panel.GetInitialPosition();
            float len = Mathf.Abs(offset - panelOffset);
            len *= 0.33f;

            len = _maxScale - len;
            len = Mathf.Clamp(len, _minScale, _maxScale);

            panel.SetScale( new Vector3(len * _panelAspectRatio, len, 1));
        }
    }

    float _lastOffset = 0;

    /// <summary>
    /// Goes to item at index given. Index begins at 0.
    /// </summary>
    public void GoToMenuItemIndex(int index)
    {
        // Only the upper bound is checked here. Negative indexes are rejected by
        // SlidingPanelMotionControl.SetTargetItem.
        if (index >= _panels.Count)
        {
            Debug.LogError("Invalid index passed to SlidingPanelMenu::GoToMenuItemIndex -> " + index);
            return;
        }

        MC.SetTargetItem(index);
    }

    public void SetStartingMenuItem(int index)
    {
        if (index >= _panels.Count)
        {
            Debug.LogError("Invalid index passed to SlidingPanelMenu::GoToMenuItemIndex -> " + index);
            return;
        }

        // Jumps straight to the item's offset with no animation.
        MC.SetStartingOffset(index);
    }
}
