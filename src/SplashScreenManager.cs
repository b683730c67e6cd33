/*
 * Shows a list of splash screens, each a logo and background texture pair set on child renderers,
 * while a black OnGUI overlay fades over them. Awake starts the localised asset bundle load and a
 * chain of coroutines, each starting the next: next splash, fade in, display, fade out, then back
 * to next splash. After the last splash's display it runs the expansion file step. Once every
 * splash has been shown, it waits until the asset bundle handler stops loading from cache and then
 * goes to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SplashScreenTextures
{
	public Texture SplashLogo;
	public Texture SplashBackground;
}

public class SplashScreenManager : TouchBasic
{
	/// <summary>
	/// Entries are shown in list order; an empty list logs an error and goes straight to the wait
	/// and the main menu.
	/// </summary>
	public List<SplashScreenTextures> _splashScreens;
	public string _sceneToLoadAfterSplash = "MainMenu";
	public float _splashFadeInTime = 1f;
	public float _splashFadeOutTime = 0.75f;
	public float _splashDisplayTime = 3f;
	private GUIStyle _backgroundStyle = new GUIStyle();
	private int _currentSplashScreen;
	private Color _overlayColor = new Color(0f, 0f, 0f, 0f);
	private Material _splashLogoRender;
	private Material _splashBackgroundRenderer;
	private bool _userTappedToSkip;
	private Texture2D _overlayTexture;
	private int _overlayGUIDepth = -1000;


	void Awake()
	{
		if (_splashScreens.Count == 0)
			Debug.LogError ("No Splash screen textures added to splash screen manager!");

		_splashLogoRender = transform.Find ("SplashLogo").GetComponent<Renderer> ().material;
		_splashBackgroundRenderer = transform.Find ("SplashBackground").GetComponent<Renderer> ().material;
		_overlayTexture = new Texture2D(1, 1);
		_backgroundStyle.normal.background = _overlayTexture;
		// Starts fully black so the first splash fades in from black.
		SetScreenOverlayAlpha(1f);
		// The saved language's bundle loads while the splashes show; the last one waits for it.
		AssetBundleHandler.Instance.StartCoroutine(AssetBundleHandler.Instance.LoadInitialLocalisedAssetBundleCoroutine());
		StartCoroutine(StartNextSplashScreenState());
		// This preference flag is set on every launch.
		PlayerPrefs.SetInt ("HasHadChapter2Unlocked", 1);
	}

	/// <summary>
	/// A tap sets the skip flag, which is reset when the next splash starts, so it skips only the
	/// current fade-in and display and never the fade-out.
	/// </summary>
	protected override void OnTouchBegan_Any (TouchData data)
	{
		base.OnTouchBegan_Any (data);
		_userTappedToSkip = true;
	}

	/// <summary>
	/// Acts only on Android with external storage. If the main expansion file is absent it requests
	/// it, then polls every 0.25 s until a path appears, and finally loads the file URI through the
	/// cache, logging any error.
	/// </summary>
	IEnumerator LoadObbFile() {
		if (!GooglePlayDownloader.RunningOnAndroid())
		{
			Debug.LogError("Use GooglePlayDownloader only on Android device!");
			yield break;
		}

		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		if (expPath == null)
		{
			Debug.LogError("External storage is not available!");
			yield break;
		}
		else
		{
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (mainPath == null)
			{
				GooglePlayDownloader.FetchOBB();
			}

			Debug.Log("expPath = " + expPath);

			string newMainPath;
			// There is no limit on this loop; it ends only when a path is returned.
			do
			{
				newMainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				Debug.Log("waiting mainPath " + (newMainPath == null ? "null" : newMainPath));
				yield return new WaitForSeconds(0.25f);
			}
			while (newMainPath == null);


			string uri = "file://" + newMainPath;
			Debug.Log("downloading " + uri);
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			yield return www;
			if (www.error != null)
			{
				Debug.LogError("wwww error " + www.error);
			}
		}
		yield return null;
	}


	private IEnumerator StartNextSplashScreenState()
	{
		AndroidPermissionGranter.GrantPermission(AndroidPermissionGranter.AndroidPermission.WRITE_EXTERNAL_STORAGE);
		// The counter holds how many splashes have started, so it equals the count once the last
		// one has been shown.
		if (_currentSplashScreen >= _splashScreens.Count)
		{
			while (PauseBeforeLoadingFirstScene())
			{
				yield return null;
			}
			AppController.Instance.GoToMainMenu();
		}
		else
		{
			_splashLogoRender.mainTexture = _splashScreens [_currentSplashScreen].SplashLogo;
			_splashBackgroundRenderer.mainTexture = _splashScreens [_currentSplashScreen].SplashBackground;

			_currentSplashScreen++;
			_userTappedToSkip = false;
			StartCoroutine(FadeInState());
		}

	}

	private IEnumerator FadeInState()
	{
		float time = 0f;
		float fadeTime = _splashFadeInTime;
		while (time < fadeTime && !_userTappedToSkip)
		{
			time += Time.deltaTime;
			// Alpha falls from 1 to 0; for example, with a 1 s fade, 0.25 s in gives 0.75. A tap
			// leaves the overlay wherever it is.
			float t = Mathf.Clamp(1f - time / fadeTime, 0f, 1f);
			SetScreenOverlayAlpha(t);
			yield return null;
		}
		StartCoroutine(DisplayState());
	}

	private IEnumerator DisplayState()
	{
		float time = 0f;
		float displayTime = _splashDisplayTime;
		while (time < displayTime && !_userTappedToSkip)
		{
			time += Time.deltaTime;
			yield return null;
		}
		// True only during the last splash, because the counter advanced when that splash started;
		// with two splashes it is 2 during the second.
		if (_currentSplashScreen == _splashScreens.Count) {
			yield return StartCoroutine (LoadObbFile ());
		}
		StartCoroutine(FadeOutState());
	}

	private IEnumerator FadeOutState()
	{
		float time = 0f;
		float fadeTime = _splashFadeOutTime;
		// Starts from the current alpha, which is above 0 if the fade-in was skipped, and rises to
		// 1. For example, from 0.4 over 0.75 s, halfway gives 0.4 + 0.6 * 0.5 = 0.7.
		float startingT = _overlayColor.a;
		while (time < fadeTime)
		{
			time += Time.deltaTime;
			float t = startingT + Mathf.Clamp((1f - startingT) * (time / fadeTime), 0f, 1f);
			SetScreenOverlayAlpha(t);
			yield return null;
		}
		StartCoroutine(StartNextSplashScreenState());
	}

	private void OnGUI()
	{
		if (_overlayColor.a > 0f)
		{
			GUI.depth = _overlayGUIDepth;
			GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), _overlayTexture, _backgroundStyle);
		}
	}

	private void SetScreenOverlayAlpha(float alpha)
	{
		Color targetColor = Color.black;
		targetColor.a = alpha;

		_overlayColor = targetColor;
		_overlayTexture.SetPixel(0, 0, _overlayColor);
		_overlayTexture.Apply();
	}

	/// <summary>
	/// Returns true while the handler reports loading from cache, which keeps the screen black
	/// after the last fade-out.
	/// </summary>
	bool PauseBeforeLoadingFirstScene()
	{
		return AssetBundleHandler.Instance.IsLoadingAssetsFromCache ();
	}
}
