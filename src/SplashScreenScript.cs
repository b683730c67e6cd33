/*
 * Runs a splash sequence as a chain of coroutines: the black OnGUI overlay fades out, the screen
 * holds, the overlay fades back to black, then the next logo and background materials are loaded
 * from the lists and the chain repeats. The first cycle shows whatever materials the renderers
 * already have. The fade-out after the last listed pair loads the MainMenu scene. A tap skips the
 * current fade-in and hold, and an analytics navigation event is sent after every fade-out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SplashScreenScript : TouchBasic
{
	float _fadeInTime = 1f;
	float _displayTime = 3f;
	float _fadeOutTime = 0.75f;
	bool _tapSkip = false;
	List<string> _logoTextures = new List<string>();
	List<string> _backgroundTextures = new List<string>();
	GUIStyle _backgroundStyle = new GUIStyle();
	Texture2D _fadeTexture;
	Color _overlayColor = new Color(0f, 0f, 0f, 0f);
	int _numSplashScreens;
	int _activeSplashScreen;
	int _fadeGUIDepth = -1000;

	void Awake ()
	{
		_logoTextures.Add ("Materials/SplashScreens/SyrivikSplash");
		_backgroundTextures.Add ("Materials/SplashScreens/SyrivikSplashBackground");

		// With one entry per list there are two display cycles before the menu: the existing
		// materials, then the listed pair.
		_numSplashScreens = _logoTextures.Count;
		_fadeTexture = new Texture2D (1, 1);
		_backgroundStyle.normal.background = _fadeTexture;
		SetScreenOverlayAlpha (1f);
		StartCoroutine (FadeInCoroutine ());
	}

	protected override void OnTouchBegan_Any (TouchData data)
	{
		base.OnTouchBegan_Any (data);
		_tapSkip = true;
	}

	IEnumerator FadeInCoroutine () {
		float time = 0f;
		while (time < _fadeInTime && !_tapSkip) {
			time += Time.deltaTime;
			float t = Mathf.Clamp (1f - time / _fadeInTime, 0f, 1f);
			SetScreenOverlayAlpha (t);		
			yield return null;
		}
		// One extra frame passes between each state and the next.
		yield return null;
		StartCoroutine (DisplayCoroutine ());
	}

	IEnumerator DisplayCoroutine () {
		float time = 0f;
		while (time < _displayTime && !_tapSkip) {		
			time += Time.deltaTime;		
			yield return null;
		}	
		yield return null;
		StartCoroutine (FadeOutCoroutine ());			
	}

	IEnumerator FadeOutCoroutine () {
		float time = 0f;
		float startingT = _overlayColor.a;
		while (time < _fadeOutTime) {
			time += Time.deltaTime;
			float t = startingT + Mathf.Clamp ((1f - startingT) * (time / _fadeOutTime), 0f, 1f);
			SetScreenOverlayAlpha (t);		
			yield return null;
		}	
		PR_Analytics.Instance.NavigationEvent ("SplashScreen");
		// The index counts listed pairs already loaded and is checked before loading, so the menu
		// loads on the fade-out after the last pair was shown.
		if (_activeSplashScreen == _numSplashScreens) {
			UnityEngine.SceneManagement.SceneManager.LoadScene ("MainMenu");
		} else {
			GetComponent<Renderer> ().material = st.Utils.LoadMaterial (_logoTextures [_activeSplashScreen]);	
			transform.Find ("background").GetComponent<Renderer> ().material = st.Utils.LoadMaterial (_backgroundTextures [_activeSplashScreen]);		
			_activeSplashScreen++;
			_tapSkip = false;
			StartCoroutine (FadeInCoroutine ());
		}	
	}

	void OnGUI() {
		if (_overlayColor.a > 0f) {
			GUI.depth = _fadeGUIDepth;
			GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), _fadeTexture, _backgroundStyle);
		}
	}

	/// <summary>
	/// Writes black at the given alpha into the 1x1 texture that OnGUI draws full screen.
	/// </summary>
	public void SetScreenOverlayAlpha(float alpha)
	{
		Color targetColor = Color.black;
		targetColor.a = alpha;
		_overlayColor = targetColor;
		_fadeTexture.SetPixel(0, 0, _overlayColor);
		_fadeTexture.Apply();
	}
}
