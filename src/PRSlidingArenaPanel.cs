/*
 * Runs the arena entry in a sliding panel menu. The ISlidingPanel methods mostly store and return
 * the layout values the menu sets, and the lock and premium members are fixed no-ops. Touches are
 * tested with a ray against the "MainTexture" child's collider only. A touch on the current panel
 * lights the glow, which Update fades out, and releasing it opens the arena. Releasing on another
 * panel reports this panel's menu index through the callback, so the owner can scroll to it.
 */
using UnityEngine;

using UnityEngine.Purchasing;

public class PRSlidingArenaPanel : TouchBasic,ISlidingPanel
{
	/// <summary>
	/// The callback receives this panel's menu index.
	/// </summary>
	public delegate void OnNonCurrentPanelTouched(int menuIndex);

	OnNonCurrentPanelTouched _panelTouchedCallback_nonCurrent = null;

	GameObject _mainPanel;
	GameObject _mainPanelTouchGlow;

	int _menuIndex;
	/// <summary>
	/// Added along x to _initialPosition every Update to place the panel.
	/// </summary>
	float _offset;
	float _width;
	float _initialPosition;
	bool _isCurrentItem;

	private PRSlidingArenaPanel()
	{
	}

	/// <summary>
	/// Runs only when a touch is released on the main collider while this is the current panel.
	/// </summary>
	void LaunchArena()
	{
		VOManager.Instance.PlayVO( "Audio/Arena/PR_VO_arena_enter" );
		PR_Analytics.Instance.NavigationEvent( "ArenaMenu" );
		ArenaManager.Instance.LaunchMenu( "none" );
	}

	//--- BEGIN ISPANELFACTORY ---//
	public void SetNonCurrentTouchCallback(OnNonCurrentPanelTouched panelTouchedCallback)
	{
		_panelTouchedCallback_nonCurrent = panelTouchedCallback;
	}

	public Color GetColor()
	{
		return Color.white;
	}

	public void SetCurrentItem(bool isCurrent)
	{
		_isCurrentItem = isCurrent;
	}

	public bool IsCurrentItem()
	{
		return _isCurrentItem;
	}

	public void SetMenuIndex(int index)
	{
		_menuIndex = index;
	}

	public int GetMenuIndex()
	{
		return _menuIndex;
	}

	public void SetWidth(float width)
	{
		_width = width;
	}

	public float GetWidth ()
	{
		return _width;
	}

	public void SetInitialPosition(float position)
	{
		_initialPosition = position;
	}

	public float GetInitialPosition ()
	{
		return _initialPosition;
	}

	public void SetOffset (float offset)
	{
		_offset = offset;
	}

	public float GetOffset ()
	{
		return _offset;
	}

	public void SetScale (Vector3 scale)
	{
		this.gameObject.transform.localScale = scale;
	}

	public Vector3 GetScale()
	{
		return this.gameObject.transform.localScale;
	}

	/// <summary>
	/// The arena panel never locks. SetLocked, SetUnlocked and SetPremium ignore their input, and
	/// the getters below return false or an empty name.
	/// </summary>
	public void SetLocked()
	{
	}

	public void SetUnlocked()
	{
	}

	public bool IsLocked()
	{
		return false;
	}

	public void SetPremium( string iapName )
	{
	}

	public bool IsPremium()
	{
		return false;
	}

	public string GetPremiumIAPName()
	{
		return string.Empty;
	}

	public void SetTouch (bool enabled)
	{
		if (enabled) {
			EnableTouch ();
		} else {
			DisableTouch ();
		}
	}

	public bool IsTouchEnabled()
	{
		// _touchDisabled comes from the TouchBasic base and is switched by EnableTouch and
		// DisableTouch through SetTouch.
		return !_touchDisabled;
	}
	//--- END ISPANELFACTORY ---//

	override protected void OnTouchBegan_Any(TouchData data)
	{
		// The highlight is applied first. Haptic feedback follows only when this panel is current
		// and the ray hits the main collider.
		HighlightBasedOnTouch( data );

		Ray ray = _associatedCamera.ScreenPointToRay( data.position );

		RaycastHit hit;
		// Collider.Raycast tests only this collider and ignores any other geometry in the way, up
		// to 100 units from the camera.
		bool mainTouch = _mainPanel.GetComponent<Collider>().Raycast( ray, out hit, 100f );
	
		if( IsCurrentItem() && mainTouch ) {
			AppController.Instance.TouchFeedback(true);
		}
	}

	override protected void OnTouchMoved_Any(TouchData data)
	{
		HighlightBasedOnTouch( data );
	}

	override protected void OnTouchStationary_Any(TouchData data)
	{
		HighlightBasedOnTouch( data );
	}

	void HighlightBasedOnTouch( TouchData data )
	{
		// Only touches that no panel owns can light the glow. Setting alpha to 1 starts a fade
		// that Update runs down.
		if( data.isOwned==false) {
			Ray ray = _associatedCamera.ScreenPointToRay( data.position );
			RaycastHit hit;
			bool mainTouch = _mainPanel.GetComponent<Collider>().Raycast( ray, out hit, 100f );

			if( IsCurrentItem() && mainTouch ) {
				st.Utils.SetAlpha( _mainPanelTouchGlow, 1 );	
	 		}
		}
	}
		
	override protected void OnTouchEnded_Any(TouchData data)
	{
		// Order matters here. A hit on the main collider launches the arena or reports the index
		// and returns before the ownership check. Any other release only clears the finger id, and
		// only if this panel owns the touch.
		if( data.isOwned==false) {
			Ray ray = _associatedCamera.ScreenPointToRay( data.position );
			RaycastHit hit;
			bool mainTouch = _mainPanel.GetComponent<Collider>().Raycast( ray, out hit, 100f );
			if( IsCurrentItem() ) {
				if( mainTouch ) {
					LaunchArena();
					return;
				}
			}
			else {
				if( mainTouch ) {
					if(_panelTouchedCallback_nonCurrent!=null) {
						_panelTouchedCallback_nonCurrent( GetMenuIndex() );
					}
					return;
				}
			}

			if( OwnsTouch( data ) == false ) {
				return; // not touched? Its possible another panel was touched, so not an error condition.
			}
				
			_ownedFingerID = -1;
		}
	}

	// Use this for initialization
	override protected void Start ()
	{
		// base.Start runs first, and the UI camera must be set before any touch handler builds a
		// ray from it. The children are looked up by the names "MainTexture" and "TouchGlow".
		base.Start ();

		SetAssociatedCamera( CameraInstance_UI.Instance.GetComponent<Camera>() );

		_mainPanel = this.transform.Find("MainTexture").gameObject;
		_mainPanelTouchGlow = this.transform.Find("TouchGlow").gameObject;

		// The glow starts hidden, so Update has nothing to fade until a touch lights it.
		st.Utils.SetAlpha( _mainPanelTouchGlow, 0 );
	}

	// Update is called once per frame
	void Update ()
	{
		// y and z are fixed. With _initialPosition 2 and _offset -0.5 the panel sits at x 1.5.
		Vector3 pos = new Vector3( _initialPosition, 0.09f, 0.0f ) + new Vector3( 1, 0, 0 ) * _offset;
		this.gameObject.transform.position = pos;

		// highlight effect:
		{
			float highlighting = st.Utils.GetAlpha(_mainPanelTouchGlow);
			if (highlighting > 0) {
				// The glow fades at 2 per second, so a full glow is gone in half a second.
				highlighting -= (Time.deltaTime * 2);
				highlighting = Mathf.Clamp (highlighting, 0.0f, 1.0f);
				st.Utils.SetAlpha (_mainPanelTouchGlow, highlighting);
			}
		}
	}

	/// <summary>
	/// The panel shows no localised text, so there is nothing to refresh.
	/// </summary>
	public override void OnLanguageChanged()
	{
	}
}
