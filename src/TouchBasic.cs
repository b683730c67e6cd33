/*
 * Base component for touchable objects. In Start it registers its game object with TouchController
 * along with the touch states in which it may react. The controller's hit and any touch messages
 * pass through ShouldIgnoreTouch, which filters on the disabled flag, the associated camera and
 * the locked finger. A began touch that hits the object locks its finger and, if claiming is on,
 * marks the shared TouchData as owned. Virtual hooks then split each phase into Hit, Any and Owned
 * variants for subclasses. TouchData carries one touch's values and TouchableGameObject pairs an
 * object with its valid states.
 */
using UnityEngine;
using System.Collections.Generic;


public class TouchBasic : STType
{
	/// <summary>
	/// Called with the package object after a hit began touch has been handled.
	/// </summary>
	public delegate void OnTouchedDelegate(GameObject gameObject);

	/// <summary>
	/// Read only once in Start, so changing this or the tutorial flags later does not change the
	/// registered states.
	/// </summary>
	public bool _activeWhenPaused = false;

	public bool _activeForTargetTutorial = false;
	public bool _activeForComboTutorial = false;

	/// <summary>
	/// Set through SetOnTouchBeganDelegate. It stays null until then, and no callback fires.
	/// </summary>
	protected OnTouchedDelegate _onTouchBeganDelegate = null;

	/// <summary>
	/// The object passed to the delegate. It defaults to this component's own game object.
	/// </summary>
	private GameObject _touchBeganDelegatePackage;

	/// <summary>
	/// Every message whose cameraCurrent differs from this field is ignored, so a component left
	/// without a camera only reacts to touches whose camera is also null.
	/// </summary>
	public Camera _associatedCamera;

	public const int INVALID_TOUCH = -1;
	/// <summary>
	/// The finger this component is locked to. While it is set, every other finger's messages are
	/// ignored.
	/// </summary>
	protected int _ownedFingerID = INVALID_TOUCH;

	protected bool _touchDisabled = false;

	/// <summary>
	/// When false, the finger is still locked but isOwned is not set, so other receivers can still
	/// claim the touch and the Owned hooks never fire.
	/// </summary>
	protected bool _claimTouchOwnership = true;

	//---------------------------------------------------------------------
	protected virtual void Start()
	{
		_ownedFingerID = INVALID_TOUCH;

		// IN_GAME is always valid; the flags below only add states.
		List<TouchController.TouchState> validTouchStates = new List<TouchController.TouchState>();
		validTouchStates.Add( TouchController.TouchState.IN_GAME );

		if (_activeWhenPaused == true)
		{
			validTouchStates.Add(TouchController.TouchState.PAUSED);
		}

		if(_activeForTargetTutorial == true)
		{
			validTouchStates.Add( TouchController.TouchState.TARGET_TUTORIAL );
		}

		if(_activeForComboTutorial == true)
		{
			validTouchStates.Add( TouchController.TouchState.COMBO_TUTORIAL );
		}

		// Registration happens once per Start, with the list built above.
		TouchController.Instance.AddTouchableGameObject(new TouchableGameObject(gameObject, validTouchStates));
	}

	//---------------------------------------------------------------------
	public bool IsBeingTouched()
	{
		// True from a hit began touch until that finger ends, or until ForceEndTouch, EnableTouch
		// or DisableTouch clears the lock.
		if(_ownedFingerID != INVALID_TOUCH)
		{
			return true;
		}

		return false;
	}

	//---------------------------------------------------------------------
	public void SetOnTouchBeganDelegate(OnTouchedDelegate touchBeganDelegate, GameObject package=null)
	{
		// A null package falls back to this component's own game object.
		if(package == null)
		{
			_touchBeganDelegatePackage = this.gameObject;
		}
		else
		{
			_touchBeganDelegatePackage = package;
		}

		_onTouchBeganDelegate = touchBeganDelegate;
	}

	//---------------------------------------------------------------------
	public void SetAssociatedCamera(Camera associatedCamera)
	{
		_associatedCamera = associatedCamera;
	}

	//---------------------------------------------------------------------
	public virtual void ReceivedHitTouchBeganMessage(TouchData data)
	{
		if ( ShouldIgnoreTouch( data ) )
		{
			return;
		}

		// The Hit hook runs before the ownership check, so it fires even when another receiver has
		// already claimed this touch.
		OnTouchBegan_Hit( data );

		// check hit but someone else already owned it.
		if( data.isOwned )
		{
			return;
		}

		// The finger is locked here in both modes, so other fingers are ignored from now on even
		// without a claim.
		_ownedFingerID = data.fingerId;

		if( _claimTouchOwnership )
		{
			// now claim it.
			data.isOwned = true;

			OnTouchBegan_Owned( data );
		}
		else
		{
			OnTouchBegan_Unowned(data);
		}

		// The delegate runs after the Owned or Unowned hook, once per accepted began touch.
		if (_onTouchBeganDelegate != null)
		{
			_onTouchBeganDelegate(_touchBeganDelegatePackage);
		}
	}

	//---------------------------------------------------------------------
	public virtual void ReceivedHitTouchMovedMessage(TouchData data)
	{
		if( ShouldIgnoreTouch( data ) )
		{
			return;
		}

		// Moved, stationary and ended hits are only filtered, not ownership checked, so Hit hooks
		// fire for any finger that passes ShouldIgnoreTouch.
		OnTouchMoved_Hit( data );
	}

	//---------------------------------------------------------------------
	public virtual void ReceivedHitTouchStationaryMessage(TouchData data)
	{
		if ( ShouldIgnoreTouch( data ) )
		{
			return;
		}

		OnTouchStationary_Hit( data );
	}

	//---------------------------------------------------------------------
	public virtual void ReceivedHitTouchEndedMessage(TouchData data)
	{
		if( ShouldIgnoreTouch( data ) )
		{
			return;
		}

		OnTouchEnded_Hit( data );
	}

	//---------------------------------------------------------------------
	public virtual void ReceivedAnyTouchBeganMessage(TouchData data)
	{
		if( ShouldIgnoreTouch( data ) )
		{
			return;
		}

		OnTouchBegan_Any( data );
	}

	//---------------------------------------------------------------------
	public virtual void ReceivedAnyTouchMovedMessage(TouchData data)
	{
		if( ShouldIgnoreTouch( data ) )
		{
			return;
		}

		// Any hooks run for every touch that passes the filter; only the Owned hook below needs
		// ownership.
		OnTouchMoved_Any( data );

		// only relay if we 'own' it
		if( OwnsTouch( data ) == false )
		{
			return;
		}

		OnTouchMoved_Owned( data );
	}

	//---------------------------------------------------------------------
	public virtual void ReceivedAnyTouchStationaryMessage(TouchData data)
	{
		if( ShouldIgnoreTouch( data ) )
		{
			return;
		}

		OnTouchStationary_Any( data );

		// only relay if we 'own' it
		if( OwnsTouch( data ) == false )
		{
			return;
		}

		OnTouchStationary_Owned( data );
	}

	//---------------------------------------------------------------------
	public virtual void ReceivedAnyTouchEndedMessage(TouchData data)
	{
		if( ShouldIgnoreTouch( data ) )
		{
			return;
		}

		OnTouchEnded_Any( data );

		// only relay if we 'own' it
		if( OwnsTouch( data ) == false )
		{
			// The lock is released when the tracked finger ends without being owned, as with
			// claiming off or a touch claimed elsewhere, so the next finger can be taken.
			if( _ownedFingerID == data.fingerId )
			{
				_ownedFingerID = INVALID_TOUCH;
			}
			return;
		}

		// The lock is cleared before the hook, so IsBeingTouched already returns false inside
		// OnTouchEnded_Owned.
		_ownedFingerID = INVALID_TOUCH;

		OnTouchEnded_Owned( data );
	}

	//---------------------------------------------------------------------
	public virtual void RecievedAndroidBackMessage()
	{
		// Back presses bypass ShouldIgnoreTouch, so a disabled component or one tied to another
		// camera still receives them.
		OnAndroidBackEvent();
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchBegan_Hit( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchBegan_Owned( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchBegan_Unowned( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchBegan_Any( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchMoved_Hit( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchMoved_Owned( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchMoved_Any( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchStationary_Hit( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchStationary_Owned( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchStationary_Any( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchEnded_Hit( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchEnded_Owned( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnTouchEnded_Any( TouchData data )
	{
	}

	//---------------------------------------------------------------------
	protected virtual void OnAndroidBackEvent()
	{
	}

	//---------------------------------------------------------------------
	protected bool ShouldIgnoreTouch( TouchData data )
	{
		// A disabled component ignores everything, whatever the camera or finger.
		if( _touchDisabled == true )
		{
			return true;
		}

		// ensure this event is for the relevant camera
		if(data.cameraCurrent != _associatedCamera )
		{
			return true;
		}

		// if we have a locked fingerID and this isnt the specified finger, ignore it
		if(_ownedFingerID != INVALID_TOUCH && _ownedFingerID != data.fingerId )
		{
			return true;
		}

		return false;
	}
	
	//---------------------------------------------------------------------
	protected bool OwnsTouch( TouchData data )
	{
		// Without a claim isOwned is never set here, so this stays false even for the tracked
		// finger.
		return data.isOwned && _ownedFingerID == data.fingerId && _associatedCamera == data.cameraCurrent;
	}

	//---------------------------------------------------------------------
	public virtual void ForceEndTouch()
	{
		// Only the lock is cleared. No Ended hook runs, and a later end of that finger is treated
		// as unowned.
		_ownedFingerID = INVALID_TOUCH;
	}

	//---------------------------------------------------------------------
	public virtual void EnableTouch()
	{
		// Clearing the lock when enabling or disabling keeps a finger from staying locked across
		// the switch.
		_touchDisabled = false;
		_ownedFingerID = INVALID_TOUCH;
	}

	//---------------------------------------------------------------------
	public virtual void DisableTouch()
	{
		_touchDisabled = true;
		_ownedFingerID = INVALID_TOUCH;
	}
}


//-------------------------------------------------------------------------
public class TouchData
{
	public Vector2 position;
	public Vector2 deltaPosition;
	public float deltaTime;

	public int fingerId;

	public TouchPhase phase;

	/// <summary>
	/// Set by the first claiming receiver in ReceivedHitTouchBeganMessage. Any later receiver given
	/// the same object sees it and skips claiming.
	/// </summary>
	public bool isOwned;

	/// <summary>
	/// Neither constructor sets this or ray, so whoever builds the TouchData must fill them in.
	/// </summary>
	public Camera cameraCurrent;

	public Ray ray;

	//---------------------------------------------------------------------
	public TouchData()
	{
		isOwned = false;
	}

	//---------------------------------------------------------------------
	public TouchData(Touch newTouch)
	{
		position = newTouch.position;
		deltaPosition = newTouch.deltaPosition;
		deltaTime = newTouch.deltaTime;
		fingerId = newTouch.fingerId;

		phase = newTouch.phase;

		isOwned = false;
	}

	//---------------------------------------------------------------------
	public void SetTouch(TouchData newTouch)
	{
		// Copies only the motion, finger and phase fields. isOwned, cameraCurrent and ray keep
		// their current values.
		position = newTouch.position;
		deltaPosition = newTouch.deltaPosition;
		deltaTime = newTouch.deltaTime;
		fingerId = newTouch.fingerId;

		phase = newTouch.phase;
	}

	//---------------------------------------------------------------------
	public void SetTouch(Touch newTouch)
	{
		position = newTouch.position;
		deltaPosition = newTouch.deltaPosition;
		deltaTime = newTouch.deltaTime;
		fingerId = newTouch.fingerId;

		phase = newTouch.phase;
	}
}


//-------------------------------------------------------------------------
public class TouchableGameObject
{
	/// <summary>
	/// Built in TouchBasic.Start and handed to TouchController with the states in which the object
	/// may be touched.
	/// </summary>
	public GameObject gameObject;

	public List<TouchController.TouchState> validTouchStates;

	public TouchableGameObject(GameObject _gameObject, List<TouchController.TouchState> _validTouchStates)
	{
		gameObject = _gameObject;
		validTouchStates = _validTouchStates;
	}
}
