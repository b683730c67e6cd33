/*
 * Closes a message box on a tap or Escape, calling an optional exit delegate before destroying the
 * parent object.
 */
using UnityEngine;

public class MessageBoxControl : MonoBehaviour {
	private bool _verboseOutput = false;
	
	/// <summary>
	/// This starting value matches no real fingerId until a Began touch records one.
	/// </summary>
	private int _fingerID = 100000;
	private OnExitDelegate _onExitDelegate;
	public delegate void OnExitDelegate();

	private bool touchAlreadyEnded = false;
	
	public RectTransform _touchOutsideWindow;
	public Camera _cam;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Assigning a window switches the box to close on a tap that starts outside that window;
		// without one it uses the plain tap counting.
		if (_touchOutsideWindow != null) {
			ProcessTouchOutsideWindow();
		} else {
			ProcessTouch();
		}
	}

	private void Exit() {
		if (_verboseOutput) Debug.Log("Exiting MessageBox");
		if (_onExitDelegate != null) _onExitDelegate();
		Destroy(transform.parent.gameObject);
	}
	
	private void ProcessTouchOutsideWindow() {
		if (_touchOutsideWindow == null) {
			Debug.LogError("Tried to Process touch outisde of window with no window. Using regular touch process code");
			ProcessTouch();
			return;
		}

		if (_cam == null) {
			Debug.LogError("Tried to Process touch outisde of window with no camera. Using regular touch process code");
			ProcessTouch();
			return;
		}
		
		if (Input.touchCount == 1) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				// Only touches that begin outside the window are recorded, so a tap inside cannot
				// close the box.
				if (!RectTransformUtility.RectangleContainsScreenPoint(_touchOutsideWindow, Input.GetTouch(0).position, _cam)) {
					_fingerID = Input.GetTouch(0).fingerId;
				}
			}
			
			if (Input.GetTouch(0).phase == TouchPhase.Ended) {
				if (_fingerID == Input.GetTouch(0).fingerId) {
					_fingerID = Input.GetTouch(0).fingerId;
					Exit();
				}
			}
		}
		
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Exit();
		}
	}
	
	private void ProcessTouch() {
		if (Input.touchCount == 1) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				_fingerID = Input.GetTouch(0).fingerId;
			}
			
			if (Input.GetTouch(0).phase == TouchPhase.Ended) {
				if (_fingerID == Input.GetTouch(0).fingerId) {
					_fingerID = Input.GetTouch(0).fingerId;
					// The first matching tap only arms the flag; the second closes the box.
					if(touchAlreadyEnded) {
						Exit();
					} else {
						touchAlreadyEnded = true;
					}
				}
			}
		}
		
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Exit();
		}
	}
	
	public void SetOnExitDelegate(OnExitDelegate onExitDelegate) {
		_onExitDelegate = onExitDelegate;
	}
}
