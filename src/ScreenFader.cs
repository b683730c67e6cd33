/*
 * Draws a full-screen colour overlay through OnGUI and moves it toward a target colour over a
 * given duration, then calls an optional callback. Awake starts the overlay black, disables
 * touches and fades to clear over fadeUpTime. Each OnGUI call steps the colour by a per-second
 * delta and snaps to the target once the alpha gap is under one step. Touches are re-enabled
 * either when the fade timer passes 90% of fadeUpTime or when the fade finishes.
 */
using UnityEngine;

public class ScreenFader : MonoBehaviour
{
	#region Variables
	protected OnFadeCompleteDelegate _onFadeComplete;

	private GUIStyle _backgroundStyle = new GUIStyle();
	private Texture2D _fadeTexture;

	private Color _currentScreenOverlayColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	private Color _targetScreenOverlayColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	private Color _deltaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	private int _fadeGUIDepth = -1000;
	private float _fadeTimer = 0f;
	public float fadeUpTime = 1f;
	#endregion

	private static ScreenFader _instance = null;

	public static ScreenFader Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<ScreenFader>();
			}
			if (_instance == null)
			{
				Debug.Log("No ScreenFader Script in scene! tried to get an Instance of it");
			}
			return _instance;
		}
	}

	private void Awake()
	{
		AppController appController = AppController.Instance;
		_fadeTexture = new Texture2D(1, 1);
		_backgroundStyle.normal.background = _fadeTexture;
		SetScreenOverlayColor(Color.black);
		TouchController.Instance.DisableAllTouches ();
		StartFade(Color.clear, fadeUpTime);
	}

	public void StartFade(Color newScreenOverlayColor, float fadeDuration, OnFadeCompleteDelegate onFadeComplete = null)
	{
		_onFadeComplete = onFadeComplete;
		_targetScreenOverlayColor = newScreenOverlayColor;
		if (fadeDuration <= 0f)
		{
			FinishFade();
		}
		else
		{
			// The delta is per second. For example, black to clear over 1 s gives alpha -1 per
			// second, so a 0.02 s frame lowers alpha by 0.02.
			_deltaColor = (_targetScreenOverlayColor - _currentScreenOverlayColor) / fadeDuration;
		}
	}

	private void OnGUI()
	{
		// Compared exactly, so a fade that lands within rounding of its target still finishes.
		if (!_currentScreenOverlayColor.Equals(_targetScreenOverlayColor))
		{
			// Only alpha decides when to snap; FinishFade then sets every channel to the target.
			if (Mathf.Abs(_currentScreenOverlayColor.a - _targetScreenOverlayColor.a) < Mathf.Abs(_deltaColor.a) * Time.deltaTime)
			{
				FinishFade();
			}
			else
			{
				SetScreenOverlayColor(_currentScreenOverlayColor + _deltaColor * Time.deltaTime);
				// Touches return before the fade ends: with fadeUpTime 1, that is after about 0.9
				// s of accumulated frames.
				if (_fadeTimer >= 0.9f * fadeUpTime)
					TouchController.Instance.EnableAllTouches ();
				else {
					_fadeTimer += Time.deltaTime;
				}
			}
		}

		// Nothing is drawn at zero alpha. The label starts 10 pixels above and left of the screen
		// and uses a low GUI depth, which draws it over other GUI.
		if (_currentScreenOverlayColor.a > 0f)
		{
			GUI.depth = _fadeGUIDepth;
			GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), _fadeTexture, _backgroundStyle);
		}
	}

	/// <summary>
	/// Clears the delta so OnGUI stops stepping, and runs the callback before touches are
	/// re-enabled.
	/// </summary>
	private void FinishFade()
	{
		_currentScreenOverlayColor = _targetScreenOverlayColor;
		SetScreenOverlayColor(_currentScreenOverlayColor);
		_deltaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		if (_onFadeComplete != null)
		{
			_onFadeComplete();
		}
		TouchController.Instance.EnableAllTouches ();
	}

	public void SetScreenOverlayColor(Color newScreenOverlayColor)
	{
		_currentScreenOverlayColor = newScreenOverlayColor;
		// The 1x1 texture is the style's background, so recolouring its one pixel recolours the
		// whole overlay; Apply uploads the change.
		_fadeTexture.SetPixel(0, 0, _currentScreenOverlayColor);
		_fadeTexture.Apply();
	}

	public delegate void OnFadeCompleteDelegate();
}
