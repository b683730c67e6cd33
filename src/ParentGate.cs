/*
 * The gate picks a required direction, shows its instruction text and checks touches every frame
 * through ProcessTouches. When two fingers go down, a coroutine records how far each finger has
 * moved. After all fingers lift, it classifies each movement as a direction. The gate passes only
 * if both fingers match the requirement; any other result wobbles the window, and the wobble ends
 * by picking a new direction. A single tap that starts and ends inside the window also wobbles it.
 * A tap entirely outside the window can dismiss the gate. Subclasses override GatePassed to change
 * what a pass does.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Gate that asks for a two-finger swipe in a random direction. Success opens the parents' area,
/// or hands the pass to whoever opened the gate.
/// Failure wobbles the window and picks a new direction.
/// </summary>
public class ParentGate : UIModule
{
	public Text _instructionText;
	public string _leftSwipeInstructions;
	public string _rightSwipeInstructions;
	public string _upSwipeInstructions;
	public string _downSwipeInstructions;
	/// <summary>
	/// When set, this callback handles a pass instead of opening the parent centre prefab.
	/// </summary>
	public System.Action _onGatePassed;
	
	protected enum GateInstructionType 
	{
		Up,
		Down,
		Left,
		Right,
		None,
	}

	GateInstructionType _currentInstruction;

	protected bool _verboseOutput = false;
	/// <summary>
	/// This counts every instruction shown, including the first, and the total is sent to analytics
	/// on a pass.
	/// </summary>
	protected int _instructionChangesCount;

	private int touchID;
	/// <summary>
	/// It starts far from touchID's default of 0, so an Ended touch arriving before any Began has
	/// been seen is ignored.
	/// </summary>
	private int trackingSwipeGestureID = -100000;

	private bool fingerStartedOverPanel = false;
	private float touchStartTime = -1000.0f;
	/// <summary>
	/// This holds the running tracker so that a new two-finger start can stop it before starting a
	/// fresh one.
	/// </summary>
	private IEnumerator _trackSwipeCoroutine = null;


	// Use this for initialization
	protected virtual void Start ()
	{
		ChangeInstruction();	
	}

	protected virtual void GatePassed()
	{
		AppController.Instance.TouchFeedback( true );
		if( _verboseOutput ) { Debug.Log ("Passed Parent Gate"); }

		PR_Analytics.Instance.ParenGateEvent( true, _instructionChangesCount, false );

		// The callback or the parent centre is triggered before ExitPanel closes this gate.
		if( _onGatePassed != null ) { _onGatePassed(); }
		else { UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/ParentCenter/ParentCenter"); }
		ExitPanel();
	}

	void ChangeInstruction()
	{
		_instructionChangesCount++;

		GateInstructionType previousInstruction = _currentInstruction;

		while( _currentInstruction == previousInstruction )
		{
			// Random.Range with integers excludes the upper bound, so it yields Up, Down, Left or
			// Right and never None. The loop redraws until the result differs from the previous
			// one. On the first call the field still holds its default, Up, so the first
			// instruction is never Up.
			_currentInstruction = (GateInstructionType)Random.Range(0, 4);
		}

		SetInstruction( _currentInstruction );
	}

	void SetInstruction(GateInstructionType instruction)
	{
		switch( instruction )
		{
			case GateInstructionType.Up :
			{
				SetText( _upSwipeInstructions );
				break;
			}

			case GateInstructionType.Down :
			{
				SetText( _downSwipeInstructions );
				break;
			}

			case GateInstructionType.Left :
			{
				SetText( _leftSwipeInstructions );
				break;
			}

			case GateInstructionType.Right :
			{
				SetText( _rightSwipeInstructions );
				break;
			}
		}
	}

	void SetText( string stringID )
	{

		if( _instructionText == null )
		{
			Debug.LogError( "No Message Script set in GateControl scripts editor inspector" );
			return;
		}

		// The instruction fields hold string IDs that are looked up in Strings, not literal text.
		_instructionText.text = Strings.Instance.GetString( stringID );
	}

	public override void ProcessTouches()
	{
		if( Input.touchCount == 1 )
		{
			if( Input.GetTouch(0).phase == TouchPhase.Began )
			{
				// This stamps the touch with the current swipe ID. If a two-finger swipe starts
				// before the touch ends, the ID moves on and the end is ignored.
				touchID = trackingSwipeGestureID;

				fingerStartedOverPanel = IsPointInsideWindow( Input.GetTouch(0).position );
			}
			else if( Input.GetTouch(0).phase == TouchPhase.Ended && touchID == trackingSwipeGestureID )
			{
				// A tap that starts and ends inside the window counts as a failed attempt and
				// wobbles it.
				if( fingerStartedOverPanel )
				{
					if( IsPointInsideWindow( Input.GetTouch( 0 ).position ) )
					{
						StartCoroutine( WobbleCoroutine() );
					}
				}

				// The flag is set further down in this method, after this check. A touch that ends
				// in the same frame as the first ended touch therefore cannot dismiss the gate.
				if( _atLeastOneTouchEndedEventRecieved )
				{
					if( !IsPointInsideWindow( Input.GetTouch( 0 ).position ) && !fingerStartedOverPanel )
					{
						DismissedByUser();
						return;
					}
				}
			}
		}
		else if( Input.touchCount == 2 )
		{
			// When either finger goes down, tracking restarts from the new starting positions.
			if( Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began )
			{
				if( _trackSwipeCoroutine != null )
				{
					StopCoroutine( _trackSwipeCoroutine );
				}

				_trackSwipeCoroutine = TrackSwipeGesture();
				StartCoroutine( _trackSwipeCoroutine );
			}
		}

		for( int i = 0; i < Input.touchCount; i++ )
		{
			// One ended touch in this frame is enough to set the flag.
			if( Input.GetTouch(i).phase == TouchPhase.Ended )
			{
				_atLeastOneTouchEndedEventRecieved = true;
				break;
			}
		}

		// The Escape key, which is also the Android back button, closes the gate without passing
		// it.
		if( Input.GetKeyUp(KeyCode.Escape))
		{
			ExitPanel();
			return;
		}
	}
	
	IEnumerator TrackSwipeGesture()
	{
		// The increment invalidates any single-finger tap that is still being tracked.
		trackingSwipeGestureID++;

		Vector2 delta1 = Vector2.zero;
		Vector2 delta2 = Vector2.zero;

		Vector2 touch1InitPosition = Input.GetTouch(0).position;
		Vector2 touch2InitPosition = Input.GetTouch(1).position;

		// The deltas keep their values from the last frame in which both fingers were down.
		while( Input.touchCount == 2 )
		{
			delta1 = Input.GetTouch(0).position - touch1InitPosition;
			delta2 = Input.GetTouch(1).position - touch2InitPosition;
			yield return null;
		}

		// Both movements are classified as soon as the second finger lifts.
		GateInstructionType performedSwipeGesture1 = EvaluateGesture( delta1 );
		GateInstructionType performedSwipeGesture2 = EvaluateGesture( delta2 );

		// The result is held back until every finger is off the screen.
		while( Input.touchCount > 0 )
		{
			yield return null;
		}

		// Both fingers must agree with each other and with the current instruction; a None result
		// never matches.
		if( performedSwipeGesture1 == performedSwipeGesture2 &&
			performedSwipeGesture1 == _currentInstruction )
		{
			this.GatePassed();
		}
		else
		{
			StartCoroutine( WobbleCoroutine () );
		}

	}

	IEnumerator TrackMouseGesture()
	{
		trackingSwipeGestureID++;

		Vector2 delta = Vector2.zero;

		Vector2 mouseInitPosition = (Vector2)Input.mousePosition;

		while( Input.GetMouseButton( 0 ) && Input.GetMouseButton( 1 ) )
		{
			delta = (Vector2)Input.mousePosition - mouseInitPosition;
			yield return null;
		}

		GateInstructionType performedMouseGesture = EvaluateGesture( delta );

		while( Input.GetMouseButton( 0 ) || Input.GetMouseButton( 1 ) )
		{
			yield return null;
		}

		if( _verboseOutput ) { print ("PG - Required: " + _currentInstruction + ", Performed: " + performedMouseGesture + " (delta: " + delta + ")"); }

		if( performedMouseGesture == _currentInstruction)
		{
			GatePassed();
		}
		else
		{
			StartCoroutine( WobbleCoroutine () );
		}
	}

	GateInstructionType EvaluateGesture( Vector2 delta )
	{
		// For example, on a screen 1000 pixels high a swipe must travel 200 pixels.
		float distMin = Screen.height * 0.2f;

		float absX = Mathf.Abs(delta.x);
		float absY = Mathf.Abs(delta.y);

		// One axis must exceed three times the other. For example, (-300, 50) is a Left swipe,
		// while (100, 100) returns None.
		bool xGestureDetected = absX > ( absY * 3.0f );
		bool yGestureDetected = absY > ( absX * 3.0f );

		if( xGestureDetected )
		{
			if( absX < distMin )
			{
				return GateInstructionType.None;
			}
			
			if( delta.x < 0 )
			{
				return GateInstructionType.Left;
			}
			
			return GateInstructionType.Right;
		}

		if( yGestureDetected )
		{
			if( absY < distMin )
			{
				return GateInstructionType.None;
			}
			
			if( delta.y < 0 )
			{
				return GateInstructionType.Down;
			}
			
			return GateInstructionType.Up;
		}
	
	return GateInstructionType.None;
	}

	IEnumerator WobbleCoroutine()
	{
		float time = 0.0f;
		float magnitude = 6.0f;
		float totalTime = 0.6f;

		while( time < totalTime )
		{
			time += Time.deltaTime;

			float t = Mathf.Clamp( time / totalTime, 0.0f, 1.0f );
			Vector2 anchor = touchOutsideToDismissWindow.anchoredPosition;
			// The window swings 6 units to each side, making four full sine cycles over 0.6
			// seconds.
			anchor.x = Mathf.Sin( t * Mathf.PI * 8f ) * magnitude;
			touchOutsideToDismissWindow.anchoredPosition = anchor;

			yield return null;
		}

		// The position resets to (0,0), so the window's resting anchored position must be the
		// origin.
		touchOutsideToDismissWindow.anchoredPosition = Vector2.zero;
		
		// Every wobble, from a failed swipe or an inside tap, ends with a new instruction.
		ChangeInstruction();
	}

}
