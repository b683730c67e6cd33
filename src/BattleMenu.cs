/*
 * Slides a pause panel in from the left edge of the UI camera's view and fades a full-screen
 * overlay behind it, freezing game time while the panel is shown. Tap scripts reach it through the
 * static Instance and call OnPauseTapped, OnReplayTapped or OnGoToMainMenuTapped. Each handler
 * ignores taps while the MoveMenu coroutine runs. Show and Hide set the target position and alpha
 * and then start MoveMenu, which eases the panel and the overlays over a fixed number of frames.
 * Start must run first, because it computes the show and hide positions that both moves use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleMenu : MonoBehaviour
{
	public GameObject		_pauseOverlay; // darkens screen
	public GameObject		_pauseOverlayBackground; // the "list" of buttons
	public GameObject		_pauseButton;
	public GameObject		_burgerButton;
    public GameObject		_mainMenuButton;
    public GameObject       _backButton;

	private static BattleMenu	_instance;
	private Vector3				_showPosition;
	private Vector3				_hidePosition;
	private bool				_isHiding;
	private bool				_isMoving;

	private Vector3				_overlayPosition;
	private Vector3				_overlayBackgroundPosition;
	private float				_overlayBackgroundAlphaMax = 0.5f;

	private float				_startOverlayAlpha;
	private float				_endOverlayAlpha;
	private Vector3				startPosition;
	private Vector3				endPosition;

	/// <summary>
	/// Finds the scene's BattleMenu on first use and caches it. If there is none, every call logs
	/// an error and returns null.
	/// </summary>
	public static BattleMenu	Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<BattleMenu>();
			if (_instance == null)
				Debug.LogError ("No BattleMenu Script in scene! tried to get an Instance of it");
			return _instance;
		}
	}

	// Use this for initialization
	void Start()
	{
		Camera	cam = CameraInstance_UI.Instance.GetCamera();
		Vector3	camPos = cam.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0.5f));

		float	xScale = transform.Find("Background").localScale.x;
		float	yScale = transform.Find("Background").localScale.y;
		// Puts the panel's centre half a background-width right of and half a height below the
		// viewport's top-left corner at depth 0.5, so a background-sized panel's top-left corner
		// meets that corner.
		_showPosition = camPos + new Vector3(0.5f * xScale, -0.5f * yScale, 0.0f);
		// The hidden position shifts left by 0.63 of the background width, which leaves 0.37 of a
		// background-sized panel on screen. For example, a width of 2 moves it 1.26 units.
		_hidePosition = _showPosition + new Vector3(-(0.63f * xScale), 0.0f, 0.0f);

		_overlayPosition = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 1.0f));
		// Moves the overlay 0.5 along -z from the viewport centre point at depth 1. The list
		// background is then placed 0.2 back along +z from it.
		_overlayPosition.z -= 0.5f;
		_pauseOverlay.transform.position = _overlayPosition;
		// Both overlays start inactive and fully transparent. MoveMenu reads the overlay's current
		// alpha as the starting point of each fade.
		_pauseOverlay.SetActive (false);
		st.Utils.SetAlpha(_pauseOverlay,0.0f, false);

		_overlayBackgroundPosition = _overlayPosition + new Vector3(0.0f, 0.0f, 0.2f);
		_pauseOverlayBackground.transform.position = _overlayBackgroundPosition;
		_pauseOverlayBackground.SetActive (false);
		st.Utils.SetAlpha(_pauseOverlayBackground,0.0f, false);

		transform.position = _hidePosition;
		_isHiding = true;
		_isMoving = false;

		_pauseButton.SetActive (false);
		_burgerButton.SetActive (true);

		// Arena battles show a back button in place of the main-menu button, and
		// OnGoToMainMenuTapped picks the matching exit.
		if (ArenaManager.Instance.IsArenaChallengeBattle () || ArenaManager.Instance.IsArenaTrainingBattle ())
        {
            _mainMenuButton.SetActive(false);
            _backButton.SetActive(true);
        }
        else
        {
            _mainMenuButton.SetActive(true);
            _backButton.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void OnGoToMainMenuTapped()
	{
		if (_isMoving)
			return;

		AppController.Instance.TouchFeedback (false);
		SfxManager.Instance.PlaySound ("Audio/BattleSfx_UI/select_menuButton", null, 1f);
		// Restores normal time because Show set timeScale to 0, and leaving from here skips Hide.
		Time.timeScale = 1f;

		if (ArenaManager.Instance.IsArenaChallengeBattle () || ArenaManager.Instance.IsArenaTrainingBattle ())
			ArenaManager.Instance.ExitArena ();
		else
			AppController.Instance.GoToMainMenu ();
	}

	public void OnReplayTapped()
	{
		if (_isMoving)
			return;

		AppController.Instance.TouchFeedback (false);
		SfxManager.Instance.PlaySound ("Audio/BattleSfx_UI/select_menuButton", null, 1f);
		Time.timeScale = 1f;

		if (ArenaManager.Instance.IsArenaChallengeBattle ())
			ArenaManager.Instance.RestartChallenge ();
		else if (ArenaManager.Instance.IsArenaTrainingBattle ())
			ArenaManager.Instance.RestartTraining ();
		else
			UnityEngine.SceneManagement.SceneManager.LoadScene (GameData.Instance._appDetails.chapters[GameData.Instance._currentChapter].scenes[GameData.Instance._currentScene].name);
	}

	public void OnPauseTapped()
	{
		if (_isMoving)
			return;

		AppController.Instance.TouchFeedback (false);
		SfxManager.Instance.PlaySound ("Audio/BattleSfx_UI/select_menuButton", null, 1f);
		TouchController.Instance.ForceEndAllTouches ();

		if (_isHiding)
			Show ();
		else
			Hide ();
		// The flag records the state just requested, so the next tap reverses it.
		_isHiding = (!_isHiding);
	}

	public void Show ()
	{
		_endOverlayAlpha = 1.0f;
		endPosition = _showPosition;
		// MoveMenu reads endPosition and _endOverlayAlpha on every frame, so they are set before
		// it starts.
		StopCoroutine(MoveMenu());
		StartCoroutine(MoveMenu());

		TouchController.Instance.SetTouchState (TouchController.TouchState.PAUSED);
		// With timeScale at 0, MoveMenu still advances, because it steps a fixed amount per frame
		// instead of using deltaTime.
		Time.timeScale = 0;

		// The overlays are switched on here so the fade-in can be seen. Hide leaves them on, and
		// MoveMenu turns them off once alpha reaches zero.
		_pauseOverlay.SetActive (true);
		_pauseOverlayBackground.SetActive (true);
		_pauseButton.SetActive (true);
		_burgerButton.SetActive (false);
	}

	public void Hide ()
	{
		_endOverlayAlpha = 0.0f;
		endPosition = _hidePosition;
		StopCoroutine(MoveMenu());
		StartCoroutine(MoveMenu());

		TouchController.Instance.SetTouchState (TouchController.TouchState.IN_GAME);
		Time.timeScale = 1;

		_pauseButton.SetActive (false);
		_burgerButton.SetActive (true);
	}

	IEnumerator MoveMenu ()
	{
		_isMoving = true;
		startPosition = transform.position;
		_startOverlayAlpha = st.Utils.GetAlpha(_pauseOverlay);

		float t = 0.0f;
		while (t < 1.0f)
		{
			// The fixed step of 0.064 per frame reaches 1 on the 16th frame: 15 × 0.064 = 0.96,
			// and the 16th step is clamped to 1.
			t += 0.064f;
			t = Mathf.Clamp(t, 0.0f, 1.0f);
			// Position eases with SmoothStep, while the alpha below follows the linear t.
			float smoothT = Mathf.SmoothStep(0f, 1f, t);
			transform.position = Vector3.Lerp(startPosition, endPosition, smoothT);
			// Keeps both overlays at their fixed positions while the panel moves.
			_pauseOverlay.transform.position = _overlayPosition;
			_pauseOverlayBackground.transform.position = _overlayBackgroundPosition;

			float alpha = Mathf.Lerp(_startOverlayAlpha, _endOverlayAlpha, t);
			st.Utils.SetAlpha (_pauseOverlay, alpha, false);
			// The background's alpha is half the overlay's, so an overlay alpha of 1.0 gives the
			// background 0.5.
			st.Utils.SetAlpha (_pauseOverlayBackground, alpha * _overlayBackgroundAlphaMax, false);

			yield return null;
		}

		transform.position = endPosition;
		_isMoving = false;

		// hide them manually, because alpha = 0 =/ hidden
		if (st.Utils.GetAlpha(_pauseOverlay) == 0.0f)
		{
			_pauseOverlay.SetActive (false);
			_pauseOverlayBackground.SetActive (false);
		}
	}
}
