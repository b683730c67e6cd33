/*
 * Runs a parental gate: it shows a random direction and passes only when a two-finger swipe moves
 * both fingers that way. Start picks the first instruction, and Update polls touches every frame.
 * A failed swipe, or a tap that starts and ends inside the window, shakes the window and then
 * picks a new direction. A tap that starts and ends outside the window, or Escape, leaves through
 * Exit. Subclasses supply the on-screen text through SetInstruction and add what follows a pass by
 * overriding GatePassed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public abstract class GateControlBase : MonoBehaviour {
	public Text _textScript;

	/// <summary>
	/// Order matters: Random.Range(0,4) on ints yields 0..3, so only Up through Right become
	/// instructions, while None is returned by EvaluateGesture when no clear direction was swiped.
	/// </summary>
	protected enum GateInstructionType {
		Up,
		Down,
		Left,
		Right,
		None
	}
	protected bool _verboseOutput = true;
	/// <summary>
	/// Starts at the enum default Up, so the first ChangeInstruction re-rolls away from Up and the
	/// first instruction is always Down, Left or Right.
	/// </summary>
	private GateInstructionType _currentInstruction;	
	protected bool _isForIAP = false;
	private Camera _cam;
	private RectTransform _window;
	/// <summary>
	/// Already 1 after Start, since the first instruction counts; it goes to analytics on both exit
	/// and pass.
	/// </summary>
	protected int _instructionChangesCount = 0;
	
	/// <summary>
	/// Bumped by each tracking coroutine; a single touch keeps a copy at Began, so a two-finger
	/// gesture started meanwhile cancels that touch's tap handling.
	/// </summary>
	private int trackingSwipeGestureID = -100000;
	private int touchID;
	private bool fingerStartedOverPanel;
	
	protected virtual void GatePassed() {
		if (_verboseOutput) Debug.Log("Passed Parent Gate");
		// Assumes the parent has a child named EventSystem; the base pass removes only that
		// object, and subclasses destroy the rest.
		Destroy(transform.parent.FindChild("EventSystem").gameObject);
	}

	protected virtual void Start() {
		PR_Analytics.Instance.NavigationEvent("ParentsSwipeGate");
		
		// The camera sits on the parent and is used for every screen-point test against _window.
		_cam = transform.parent.GetComponent<Camera>();
		_window = (RectTransform)transform.FindChild("Window");
		
		ChangeInstruction();
	}
	
	// Update is called once per frame
	void Update() {
		ProcessTouch();
	}

	private void ChangeInstruction() {
		_instructionChangesCount++;
		GateInstructionType newInstruction = _currentInstruction;
		
		// Re-rolls until the value differs from the previous one, e.g. after Left only Up, Down or
		// Right can follow.
		while (_currentInstruction == newInstruction) {
			_currentInstruction = (GateInstructionType)Random.Range(0,4);
		}
		
		SetInstruction(_currentInstruction);
	}
	
	abstract protected void SetInstruction(GateInstructionType instruction);
	
	protected void SetText(string stringID) {
		// Without an assigned Text the instruction is only logged as an error and the label keeps
		// its old text.
		if (_textScript == null) {
			Debug.LogError("No Message Script set in GateControl scripts editor inspector");
			return;
		}
		
		_textScript.text = Strings.Instance.GetString(stringID);
	}
	
	private void Exit() {
		// Reports a failed gate (false) and then destroys the whole parent hierarchy.
		PR_Analytics.Instance.ParenGateEvent(false,_instructionChangesCount,_isForIAP);
		
		if (_verboseOutput) Debug.Log("Exiting ParentGateControl");
		Destroy(transform.parent.gameObject);
	}

	/* If difference in direction of gesture is a factor 3 less than on corresponding
	 * axis for the delta vector, we are "close enough" to count it as an incorrect gesture
	 */
	private const float screenHForUserGesture = 0.2f;

	/// <summary>
	/// The dominant axis must exceed three times the other, and that distance must reach 20% of the
	/// screen height even for horizontal swipes. With height 1000: (250,50) gives Right; (150,10)
	/// gives None because 150 &lt; 200; (200,100) gives None because neither axis dominates.
	/// </summary>
	private GateInstructionType EvaluateGesture(Vector2 delta) {
		if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y) * 3) {
			if (Mathf.Abs(delta.x) < Screen.height * screenHForUserGesture) {
				return GateInstructionType.None;
			}
			return (delta.x<0)? GateInstructionType.Left : GateInstructionType.Right;
		} else if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x) * 3) {
			if (Mathf.Abs(delta.y) < Screen.height * screenHForUserGesture) {
				return GateInstructionType.None;
			}
			return (delta.y<0)? GateInstructionType.Down : GateInstructionType.Up;
		}

		return GateInstructionType.None;
	}
	
	private void ProcessTouch() {
		if (Input.touchCount == 1) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				touchID = trackingSwipeGestureID;
			
				// Where the finger lands decides the outcome at release: in-to-in wobbles,
				// out-to-out exits, and mixed does nothing.
				if (RectTransformUtility.RectangleContainsScreenPoint(_window, Input.GetTouch(0).position, _cam)) {
					fingerStartedOverPanel = true;
				} else {
					fingerStartedOverPanel = false;
				}
				
			}
			
			if (Input.GetTouch(0).phase == TouchPhase.Ended) {
				if (touchID == trackingSwipeGestureID) {
					if (RectTransformUtility.RectangleContainsScreenPoint(_window, Input.GetTouch(0).position, _cam)) {
						if (fingerStartedOverPanel) {
							StartCoroutine(WobbleCoroutine());
						}
					} else {
						if (!fingerStartedOverPanel) {
							Exit();
						}
					}
				}
			}
		}
		
		if (Input.touchCount == 2) {
			// Tracking starts again whenever either finger of a two-finger touch begins.
			if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began) {
				StopCoroutine(TrackSwipeGesture());
				StartCoroutine(TrackSwipeGesture());
			}
		}

		if (Input.GetKeyUp(KeyCode.Escape)) {
			Exit();
		}
	}

	private IEnumerator TrackSwipeGesture() {
		// This increment invalidates any single-touch tap that began earlier.
		trackingSwipeGestureID++;
		Vector2 delta1 = Vector2.zero;
		Vector2 delta2 = Vector2.zero;
		Vector2 touch1InitPosition = Input.GetTouch(0).position;
		Vector2 touch2InitPosition = Input.GetTouch(1).position;
		
		// The deltas keep their last values from the frame before the finger count changed, so
		// lifting one finger ends the measurement.
		while (Input.touchCount == 2) {
			delta1 = Input.GetTouch(0).position - touch1InitPosition;
			delta2 = Input.GetTouch(1).position - touch2InitPosition;
			yield return null;
		}
		// Evaluate if we have succeded at the gesture till this point
		GateInstructionType performedSwipeGesture1 = EvaluateGesture(delta1);
		GateInstructionType performedSwipeGesture2 = EvaluateGesture(delta2);
		
		// The result is applied only after every finger has lifted.
		while (Input.touchCount > 0) {
			yield return null;
		}
		
		// Both fingers must give the same direction and it must match the instruction; two None
		// results fail because None is never an instruction.
		if (performedSwipeGesture1 == performedSwipeGesture2 && performedSwipeGesture1 == _currentInstruction) {
			GatePassed();
		} else {
			StartCoroutine(WobbleCoroutine());
		}
	}

	/// <summary>
	/// The mouse version requires both buttons held and judges the single cursor delta the same
	/// way.
	/// </summary>
	private IEnumerator TrackMouseGesture() {
		trackingSwipeGestureID++;
		Vector2 delta = Vector2.zero;
		Vector2 mouseInitPosition = Input.mousePosition;
		
		while (Input.GetMouseButton(0) && Input.GetMouseButton(1)) {
			delta = (Vector2)Input.mousePosition - mouseInitPosition;
			yield return null;
		}
		// Evaluate if we have succeded at the gesture till this point
		GateInstructionType performedMouseGesture = EvaluateGesture(delta);
		
		while (Input.GetMouseButton(0) || Input.GetMouseButton(1)) {
			yield return null;
		}
		
		if (_verboseOutput) print("PG - Required: " + _currentInstruction + ", Performed: " + performedMouseGesture + " (delta: " + delta + ")");
		
		if (performedMouseGesture == _currentInstruction) {
			GatePassed();
		} else {
			StartCoroutine(WobbleCoroutine());
		}
	}
	
	private IEnumerator WobbleCoroutine() {
		float time = 0;
		float magnitude = 6;
		float totalTime = 0.6f; //s
		
		while (time < totalTime) {
			time += Time.deltaTime;
			float t = Mathf.Clamp(time / totalTime, 0, 1);
			Vector2 anchor = _window.anchoredPosition;
			// t runs 0 to 1 over 0.6 s, so sin(t·8π) makes four full swings of ±6 units on x.
			anchor.x = Mathf.Sin(t * Mathf.PI * 8) * magnitude;
			_window.anchoredPosition = anchor;
			
			yield return null;
		}
		
		// The window is put back at anchored (0,0) and the gate moves on to a new direction, so
		// every failure also changes the instruction.
		_window.anchoredPosition = Vector2.zero;

		ChangeInstruction();
	}
}
