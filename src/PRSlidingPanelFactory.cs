/*
 * Builds the chapter select menu on start. It sizes panels from the UI camera, adds the arena
 * panel first, then adds one chapter panel per chapter. Each chapter panel's data comes from the
 * app details, the saved scores and the progress data. Touching a current chapter panel stores the
 * target, disables menu touch and fades to black. When the fade completes, OnFadedOut loads the
 * stored chapter and scene.
 */
using UnityEngine;

public class PRSlidingPanelFactory : MonoBehaviour {

	int _targetChapter;
	int _targetScene;

	Camera _camera;
	float _panelHeight;
	float _panelWidth;
	SlidingPanelMenu _menu;

	GameObject _overlay;

	// Use this for initialization
	void Start () {
		_menu = gameObject.GetComponent<SlidingPanelMenu>();	

		_camera = CameraInstance_UI.Instance.GetComponent<Camera>();
		// Viewport corners at depth 2 give the visible world height at that depth. Panels are
		// square at 85% of it, so a height of 4 gives 3.4.
		Vector3 min = _camera.ViewportToWorldPoint( new Vector3(0,0,2) );
		Vector3 max = _camera.ViewportToWorldPoint( new Vector3( 1,1,2 ) );
		float width = max.y - min.y;
		_panelHeight = width * 0.85f;
		_panelWidth = _panelHeight;

		LaunchWithRealData();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void LaunchWithRealData()
	{
		// The arena panel goes in first, which puts chapter i at menu index i+1.
		GameObject go = st.Utils.Instantiate("Prefabs/ChapterSelect/PRSlidingArenaModePanelPrefab");
		PRSlidingArenaPanel arenaPanel = go.GetComponent<PRSlidingArenaPanel>();
		arenaPanel.SetNonCurrentTouchCallback( _menu.GoToMenuItemIndex );
		arenaPanel.SetWidth( _panelWidth );
		_menu.AddPanel( arenaPanel );
	
		AppDetails appDetails = GameData.Instance._appDetails;
		for( int i = 0; i < appDetails.chapters.Count; ++i ) {
			AppChapter appChapter = appDetails.chapters[i];

			PRSlidingPanelData data = new PRSlidingPanelData();
			data.color = appChapter.color;
			data.TitleText = appChapter.title;
			data.SceneTarget = appChapter.scenes[0].name;
			data.MainImage = "Textures/NewUI/MainMenu/PanelAssets/" + appChapter.assetFolderName + "/background";
			data.ChapterIndex = i;

			ChapterStars chapterStars = GameData.Instance.data.scores.chapters[i];
			int totalStars = 0;
			// The total adds the stars from every scene in the chapter, not only the three shown.
			for( int n = 0; n < chapterStars.stars.Length; ++n ) {
				totalStars += chapterStars.stars[n];
			}

			data.TotalNumStars = totalStars;

			for( int s = 0; s < 3; ++s ) {
				// Sub image s shows battle scene 1+2s, that is scenes 1, 3 and 5.
				int battleScene = 1 + (2 * s);

				data.NumStars[s] = chapterStars.stars[ battleScene ];
				data.SubImages[s] = "Textures/NewUI/MainMenu/PanelAssets/" + appChapter.assetFolderName + "/subImage" + (s+1);
			}

			GameObject panelObj = st.Utils.Instantiate("Prefabs/ChapterSelect/PRSlidingPanelPrefab");

			PRSlidingPanel panel = panelObj.GetComponent<PRSlidingPanel>();

			if( appChapter.isIAP ) {
				panel.SetPremium( appChapter.iapName );
			}

			bool lockedIAP = appChapter.isIAP && !AppController.Instance.HasPurchasedIAP(appChapter.iapName);

			ChapterProgress progress = GameData.Instance.data.progress.chapters[i];
			// A chapter is locked if it is an unpurchased IAP, or if it is not chapter 0 and its
			// first scene has not been reached. Chapter 0 is therefore locked only by purchase.
			bool locked = lockedIAP || ((i != 0) && progress.hasBeenReached[0] == false);

			if( locked ) {
				panel.SetLocked();
				for( int n = 0; n < PRSlidingPanelData.MAX_SUB_IMAGES; ++n ) {
					data.SubImagesActive[n] = false;
				}

				// Only a purchase lock sets the preview movie, because the panel offers its
				// preview button only then.
				if( lockedIAP ) {
					data.isIAPLocked = true;
					data.previewMovieName = appChapter.previewMovieName;
				}
			} else {
				panel.SetUnlocked();
				for( int n = 0; n < PRSlidingPanelData.MAX_SUB_IMAGES; ++n ) {
					// Sub image n is active once battle scene 1+2n has been reached.
					int imageIndex = 1 + (2 * n);
					data.SubImagesActive[n] = progress.hasBeenReached[imageIndex];
				}
			}

			// The lock and premium state is set above, before this call, because ProcessPanelData
			// reads IsLocked.
			panel.SetPanelData( data );
			panel.SetCurrentTouchCallback( PanelTouchedCallback );
			panel.SetNonCurrentTouchCallback( _menu.GoToMenuItemIndex );
			panel.SetWidth( _panelWidth );
			_menu.AddPanel( panel );
		}


		// Retun to our last played Scene
		if (GameData.Instance.data.progress.HasFinishedLastChapterOfApp()) {
			_menu.SetStartingMenuItem (0); // The Arena is always the first panel.
		}
		else
		{
			int mostRecentChapter = GameData.Instance.data.progress.GetMostRecentChapterStoppedOn();
			// For example, chapter 2 maps to menu item 3 because the arena panel takes item 0.
			_menu.SetStartingMenuItem (mostRecentChapter + 1); // Chapter panels are 1 based from the point of view of the SlidingPanelMenu
		}
	}

	void OnFadedOut()
	{
		Debug.Log(string.Format("Going to Chapter: [{0}]  Scene: [{1}]", _targetChapter, _targetScene));
		AppController.Instance.GoToScene(_targetChapter, _targetScene);
	}

	void PanelTouchedCallback(int chapter, int scene)
	{
		_targetChapter = chapter;
		_targetScene = scene;

		// Touch is disabled during the half-second fade so no other panel can be picked.
		// OnFadedOut then uses the stored target.
		_menu.DisableTouch();

		ScreenFader sf = CameraInstance_UI.Instance.gameObject.GetComponent<ScreenFader>();
		sf.StartFade(Color.black, 0.5f, new ScreenFader.OnFadeCompleteDelegate(OnFadedOut));
	}
}
