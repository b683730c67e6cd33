/*
 * Abstract base for touch buttons that size and place themselves as fractions of the UI camera's
 * view, swap between pressed and unpressed textures, and fade their material alpha. Start hides
 * the material and runs the subclass hooks VOnStart, VSetTextures and VSetPressetOffset. Unless
 * layout is manual, it then runs VSetZOffset and Layout, and finally it loads the texture names
 * the subclass set. Update runs the subclass hook, applies the pressed offset and advances
 * whichever fade FadeIn or FadeOut requested. Owned touch events from TouchBasic set the pressed
 * state and fire optional id-tagged callbacks for press, release and the end of each fade.
 */
using UnityEngine;

public abstract class ButtonBaseScript : TouchBasic
{
	#region structs
	
	public delegate void OnTrigger(int id);
	/// <summary>
	/// Pairs a callback with the id passed back to it. A default struct holds no callback, so
	/// IsValid stays false until a setter assigns one.
	/// </summary>
	private struct TriggerDelegate
	{
		public OnTrigger	callback;
		public int			id;
		
		public bool IsValid
		{
			get
			{
				return callback != null;
			}
		}
		
		public void Execute()
		{
			callback(id);
		}
	}

	public enum ALIGNMENT_X
	{
		JUSTIFY_LEFT,
		JUSTIFY_RIGHT,
		JUSTIFY_CENTER
	}
	
	public enum ALIGNMENT_Y
	{
		JUSTIFY_TOP,
		JUSTIFY_BOTTOM
	}
	
	public enum ButtonState
	{
		BUTTON_UNPRESSED = 0,
		BUTTON_PRESSED
	}
	
	#endregion
	#region members
	
	private TriggerDelegate						_buttonDownDelegate;
	private TriggerDelegate						_buttonUpDelegate;
	private TriggerDelegate						_fadedInDelegate;
	private TriggerDelegate						_fadedOutDelegate;
	
	/// <summary>
	/// Durations and delays are in seconds of scaled time (Time.deltaTime). A duration of zero or
	/// less jumps straight to the end alpha.
	/// </summary>
	public float								fadeInTime = 0.6f;
	public float								fadeOutTime = 0.2f;
	public float								fadeOutDelay;
	public float								fadeInDelay = 1.0f;
	
	/// <summary>
	/// Offsets, width and height are fractions of the view's width or height. For example, width
	/// 0.3 on a view 10 units wide gives a button 3 units wide.
	/// </summary>
	public ALIGNMENT_X							alignmentX = ALIGNMENT_X.JUSTIFY_CENTER;
	public float								xOffset = 0.1f;
	public ALIGNMENT_Y							alignmentY = ALIGNMENT_Y.JUSTIFY_BOTTOM;
	public float								yOffset = 0.05f;
	public float								width = 0.3f;
	public float								height = 0.15f;
	
	private Vector3								_topRight;
	private Vector3								_botLeft;
    private bool								_isActive = true;
	private bool								_fadeOut;
	private bool								_fadeIn;
	private float								_fadeT;
	/// <summary>
	/// _delayT is shared by both fades, and only FadeOut resets it to zero.
	/// </summary>
	private float								_delayT;
	
	private Texture2D							_pressed;
	private Texture2D							_unpressed;
	
	private ButtonState							_buttonState;
	/// <summary>
	/// When true, Start skips the camera lookup and Layout, and Update keeps the button at
	/// _startPosition, which SetNewBasePosition can change.
	/// </summary>
	private bool								_manualLayout;
	private Vector3								_startPosition;
	/// <summary>
	/// In the pressed state the button is drawn at _startPosition + _pressedOffset.
	/// </summary>
	protected Vector3							_pressedOffset;
	
	protected Camera							_camera;
	
	protected string							_pressedTexture;
	protected string							_unpressedTexture;
	
	protected float								_zOffset;
	
	#endregion
	#region properties
	
	public bool IsActive
	{
		get
		{
			return _isActive;
		}
		set
		{
			_isActive = value;
		}
	}
	
	public ButtonState CurrentButtonState
	{
		get
		{
			return _buttonState;
		}
	}
	
	protected bool ManualLayout
	{
		get
		{
			return _manualLayout;
		}
		set
		{
			_manualLayout = value;
		}
	}
	
	#endregion
	
	#region virtual methods
	
	protected virtual void VSetTextures ()
	{
	}
	
	protected virtual void VSetPressetOffset ()
	{
	}
	
	protected virtual void VSetZOffset ()
	{
	}
	
	protected virtual bool VOnStart ()
	{
		return true;
	}
	
	protected virtual void VOnUpdate ()
	{
	}

	protected virtual void VOnTouchBegan (TouchData data)
	{
	}

	protected virtual void VOnTouchMoved (TouchData data)
	{
	}

	protected virtual void VOnTouchEnded (TouchData data)
	{
	}

	protected virtual void VOnFadedOut ()
	{
	}

	protected virtual void VOnFadedIn ()
	{
	}
	
	#endregion
	#region public methods
	
	public void SetButtonDownCallback (int id, OnTrigger callback)
	{
		_buttonDownDelegate.callback = callback;
		_buttonDownDelegate.id = id;
	}
	
	public void SetButtonUpCallback (int id, OnTrigger callback)
	{
		_buttonUpDelegate.callback = callback;
		_buttonUpDelegate.id = id;
	}
	
	public void SetOnFadedOutCallback (int id, OnTrigger callback)
	{
		_fadedOutDelegate.callback = callback;
		_fadedOutDelegate.id = id;
	}
	
	public void SetOnFadedInCallback (int id, OnTrigger callback)
	{
		_fadedInDelegate.callback = callback;
		_fadedInDelegate.id = id;
	}
	
	public void SetNewBasePosition (Vector3 newPosition)
	{
		_startPosition = newPosition;
	}
	
	#endregion
	#region execute methods
	
	// helper
	protected void SetTexture (Texture2D tex)
	{
		gameObject.GetComponent<Renderer>().material.mainTexture = tex;
	}
	
	// Use this for initialization
	protected override void Start ()
	{
        base.Start ();
		
		// hide button by default
		gameObject.GetComponent<Renderer>().material.color = Color.clear;
		_buttonState = ButtonState.BUTTON_UNPRESSED;
		
		// A subclass that returns false skips all texture and layout setup, so _pressed and
		// _unpressed stay unset.
		if (!VOnStart ())
			return;
		
		VSetTextures ();
		VSetPressetOffset ();
		
		if (_unpressedTexture == null)
			Debug.Log("Unpressed Texture not set!");
		
		if (!_manualLayout)
		{
			VSetZOffset ();
			
			// calculate position
			_camera = CameraInstance_UI.Instance.GetCamera ();
            SetAssociatedCamera(_camera);
			// The view's corners at depth 2 give the world-space extents that Layout divides up.
			_botLeft = _camera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 2.0f));
			_topRight = _camera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 2.0f));
			Layout();
		}
		
		_startPosition = gameObject.transform.position;
		
		// Without a pressed texture name, the unpressed texture is loaded for both states.
		_pressed = st.Utils.LoadTexture ((_pressedTexture == null) ? _unpressedTexture : _pressedTexture);
		_unpressed = st.Utils.LoadTexture (_unpressedTexture);
		SetTexture (_unpressed);
	}
	
	// layouting
	void Layout ()
	{
		// complete height & width
		float pWidth = _topRight.x - _botLeft.x;
		float pheight = _topRight.y - _botLeft.y;
		
		// width & height
		float widthLocal = pWidth * width;
		float halfWidth = widthLocal * 0.5f;
		float heightLocal = pheight * height;
		float halfHeight = heightLocal * 0.5f;
		
		// determine position
		Vector3 newPos = new Vector3(0.0f, 0.0f, _zOffset);
		// Example: a view 10 wide starting at x = -5, width 0.3 and xOffset 0.1, right-aligned,
		// gives 5 - 1 - 1.5 = 2.5, so the right edge sits 1 unit in from the view edge. Centre
		// alignment ignores xOffset.
		if (alignmentX == ALIGNMENT_X.JUSTIFY_RIGHT)
			newPos.x = _topRight.x - pWidth*xOffset - halfWidth;
		else if (alignmentX == ALIGNMENT_X.JUSTIFY_LEFT)
			newPos.x = _botLeft.x + pWidth*xOffset + halfWidth;
		else if (alignmentX == ALIGNMENT_X.JUSTIFY_CENTER)
			newPos.x = _botLeft.x + pWidth*0.5f;
		
		// vertical positioning
		if (alignmentY == ALIGNMENT_Y.JUSTIFY_TOP)
			newPos.y = _topRight.y - pheight*yOffset - halfHeight;
		else
			newPos.y = _botLeft.y + pheight*yOffset + halfHeight;
		
		// apply position and scale
		gameObject.transform.position = newPos;
		// Scale equals the world size, so a unit-sized mesh fills the computed rectangle exactly.
		// A z scale of 0 flattens it.
		gameObject.transform.localScale = new Vector3(widthLocal, heightLocal, 0.0f);
	}
	
	void UpdatePosition ()
	{
		_startPosition = gameObject.transform.position;
	}
	
	void Update ()
	{
		VOnUpdate ();
		
		if (!_manualLayout)
			Layout ();
		
		// position update
		if (CurrentButtonState == ButtonState.BUTTON_PRESSED)
		{
			gameObject.transform.position = _startPosition + _pressedOffset;
		}
		else
		{
			gameObject.transform.position = _startPosition;
			UpdatePosition ();
		}
		
		// button is deactivated
		if (!_isActive)
			return;
		
		// fade ?
		if (!_fadeOut && _fadeIn)
		{	
			// delay
			if (_delayT < fadeInDelay)
			{
				_delayT += Time.deltaTime;
			}
			else if (_fadeT < 1.0f)
			{
				if (fadeInTime <= 0.0f)
				{
					_fadeT = 1.0f;
					_fadeIn = false;
				}
				else
				{
					// Example: fadeInTime 0.6 at 60 fps adds about 0.028 per frame and reaches 1
					// in about 36 frames.
					_fadeT = Mathf.Min(1.0f, _fadeT + Time.deltaTime/fadeInTime);
				}
				
				Color col = Color.white;;
				col.a = _fadeT;
				
				gameObject.GetComponent<Renderer>().material.color = col;
				
				if (_fadeT >= 1.0f)
				{
					_fadeIn = false;
					
					// optional callback
					VOnFadedIn ();
					
					if (_fadedInDelegate.IsValid)
						_fadedInDelegate.Execute ();
				}
			}
		}
		else if (_fadeOut && !_fadeIn)
		{
			// delay
			if (_delayT < fadeOutDelay)
			{
				_delayT += Time.deltaTime;
			}
			else
			{
				if (fadeOutTime <= 0.0f)
				{
					_fadeT = 0.0f;
				}
				else
				{
					_fadeT = Mathf.Max(0.0f, _fadeT - Time.deltaTime/fadeOutTime);
				}
				
				Color col = Color.white;;
				col.a = _fadeT;
				
				gameObject.GetComponent<Renderer>().material.color = col;
				
				if (_fadeT <= 0.0f)
				{
					_fadeOut = false;
					
					// optional callback
					VOnFadedOut ();
					
					if (_fadedOutDelegate.IsValid)
						_fadedOutDelegate.Execute ();
				}
			}
		}
	}
	
	public void FadeOut ()
	{
		_fadeOut = true;
		_fadeIn = false;
		_delayT = 0.0f;
	}
	
	public void FadeIn ()
	{
		_fadeIn = true;
		_fadeOut = false;
	}
	
	#endregion
	#region touch events
	
	protected override void OnTouchBegan_Owned(TouchData data)
	{
		if (!_isActive)
			return;
		
		// Only the finger that TouchBasic reports as owning this button can press it.
		if (data.isOwned && _ownedFingerID != data.fingerId)
			return;
		
		if (data.isOwned && _ownedFingerID == data.fingerId)
		{
			SetTexture (_pressed);
			_buttonState = ButtonState.BUTTON_PRESSED;
			
			VOnTouchBegan (data);
			
			if (_buttonDownDelegate.IsValid)
				_buttonDownDelegate.Execute ();
		}
	}

	protected override void OnTouchMoved_Owned(TouchData data)
	{
		if (!_isActive)
			return;
		
		VOnTouchMoved (data);
	}

	protected override void OnTouchEnded_Owned(TouchData data)
	{
		if (!_isActive)
			return;
		
		// Every owned touch end while the button is active resets the texture and state and fires
		// the up callback.
		SetTexture (_unpressed);
		_buttonState = ButtonState.BUTTON_UNPRESSED;
		
		VOnTouchEnded (data);
		
		if (_buttonUpDelegate.IsValid)
			_buttonUpDelegate.Execute ();
	}
	
	#endregion
}
