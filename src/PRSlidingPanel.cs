/*
 * Shows one chapter in a sliding panel menu: a main image, three scene sub images with stars, and
 * lock, preview and upsell elements. The factory sets the lock and premium state, then calls
 * SetPanelData. That call looks up every child object and applies the data, so it must run before
 * any touch arrives. Touch handlers test colliders with rays from the UI camera and pick one
 * result by priority: a scene sub image, the main panel, or the preview button. Releasing a touch
 * either reports a chapter and scene through the current-panel callback or plays a voice line,
 * preview movie or upsell. Update places the panel and fades every touch glow.
 */
using UnityEngine;

using UnityEngine.Purchasing;

public class PRSlidingPanel : TouchBasic,ISlidingPanel
{
	/// <summary>
	/// Receives the chapter index and the scene to launch.
	/// </summary>
	public delegate void OnCurrentPanelTouched(int chapter, int scene);
	public delegate void OnNonCurrentPanelTouched(int menuIndex);

	OnCurrentPanelTouched _panelTouchedCallback_current = null;
	OnNonCurrentPanelTouched _panelTouchedCallback_nonCurrent = null;

	int _chapter;
	int _scene;
	/// <summary>
	/// Premium and lock state come from the factory, and ProcessPanelData reads IsLocked. So
	/// SetLocked or SetUnlocked must come before SetPanelData.
	/// </summary>
	bool _isPremium;
	string _premiumIAPName;
	bool _isLocked;

	// Data
	PRSlidingPanelData _panelData;

	// visual
	GameObject _mainPanel;
	GameObject _mainPanelTouchGlow;
	GameObject _title; 
	/// <summary>
	/// Both arrays hold MAX_SUB_IMAGES (3) entries. ProcessPanelData fills them from the children
	/// named SubImage1 to SubImage3.
	/// </summary>
	GameObject[] _subImages;
	GameObject[] _subImageTouchGlows;
	GameObject _subImageGlow;

	GameObject _chapterText;
	DynamicText _chapterTextScript;

	GameObject _previewButton;
	GameObject _previewButtonHighlighting;
	GameObject _lockImage;
	GameObject _lockOverlay;

	int _menuIndex;
	float _offset;
	float _width;
	float _initialPosition;
	bool _isCurrentItem;

	Color _color = Color.white;

	/// <summary>
	/// Default data and arrays are created here, so the fields hold objects before SetPanelData
	/// replaces the data.
	/// </summary>
	private PRSlidingPanel()
	{
		_panelData = new PRSlidingPanelData();
		_subImages = new GameObject[ PRSlidingPanelData.MAX_SUB_IMAGES ];
		_subImageTouchGlows = new GameObject[ PRSlidingPanelData.MAX_SUB_IMAGES ];
	}

	public void SetCurrentTouchCallback(OnCurrentPanelTouched panelTouchedCallback)
	{
		_panelTouchedCallback_current = panelTouchedCallback;
	}

	public void SetNonCurrentTouchCallback(OnNonCurrentPanelTouched panelTouchedCallback)
	{
		_panelTouchedCallback_nonCurrent = panelTouchedCallback;
	}

	public void SetCurrentItem(bool isCurrent)
	{
		_isCurrentItem = isCurrent;
	}

	public bool IsCurrentItem()
	{
		return _isCurrentItem;
	}
	#region ISlidingPanel implementation
	public Color GetColor()
	{
		return _color;
	}
	public void SetMenuIndex(int index)
	{
		_menuIndex = index;
	}

	public int GetMenuIndex()
	{
		return _menuIndex;
	}

	public void SetWidth(float width)
	{
		_width = width;
	}

	public float GetWidth ()
	{
		return _width;
	}

	public void SetInitialPosition(float position)
	{
		_initialPosition = position;
	}

	public float GetInitialPosition ()
	{
		return _initialPosition;
	}

	public void SetOffset (float offset)
	{
		_offset = offset;
	}

	public float GetOffset ()
	{
		return _offset;
	}

	public void SetScale (Vector3 scale)
	{
		this.gameObject.transform.localScale = scale;
	}

	public Vector3 GetScale()
	{
		return this.gameObject.transform.localScale;
	}

	public void SetLocked()
	{
		_isLocked = true;
	}

	public void SetUnlocked()
	{
		_isLocked = false;
	}

	public bool IsLocked()
	{
		return _isLocked;
	}

	public void SetPremium( string iapName )
	{
		_isPremium = true;
		_premiumIAPName = iapName;
	}

	public bool IsPremium()
	{
		return _isPremium;
	}

	public string GetPremiumIAPName()
	{
		return _premiumIAPName;
	}

	public void SetTouch (bool enabled)
	{
		if (enabled) {
			EnableTouch ();
		} else {
			DisableTouch ();
		}
	}

	public bool IsTouchEnabled()
	{
		return !_touchDisabled;
	}

	public void SetChapterScene(int chapter, int scene)
	{
		_chapter = chapter;
		_scene = scene;
	}

	public int GetChapter()
	{
		return _chapter;
	}

	public int GetScene()
	{
		return _scene;
	}

	public void SetPanelData(PRSlidingPanelData data)
	{
		// Replacing the data re-runs the whole visual setup at once, including the child lookups
		// the touch handlers rely on.
		_panelData = data;
		ProcessPanelData();
	}

	public void HideInactiveSubImages()
	{
	}
	#endregion

	private string GetMoviePath()
	{
		string path = "Movies/";
		// A previewMovieName of "abc" gives "Movies/abc.mp4".
		path += _panelData.previewMovieName;
		path += ".mp4";
		return path;
	}

	override protected void OnTouchBegan_Any(TouchData data)
	{
		HighlightBasedOnTouch( data );

		Ray ray = _associatedCamera.ScreenPointToRay( data.position );

		RaycastHit hit;
		// A hit on the main collider gives feedback whether or not this panel is current. Sub
		// images count only on the current panel, and only the active ones.
		bool mainTouch = _mainPanel.GetComponent<Collider>().Raycast( ray, out hit, 100f );
		if( mainTouch ) {
			AppController.Instance.TouchFeedback(true);
		}
		else {
			if( IsCurrentItem() ) {
				for( int i = 0; i < _subImages.Length; ++i ) {
					if( _panelData.SubImagesActive[i] && _subImages[i].GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
						AppController.Instance.TouchFeedback(true);
						break;
					}
				}
			}
		}
	}

	override protected void OnTouchMoved_Any(TouchData data)
	{
		HighlightBasedOnTouch( data );
	}

	override protected void OnTouchStationary_Any(TouchData data)
	{
		HighlightBasedOnTouch( data );
	}

	void HighlightBasedOnTouch( TouchData data )
	{
		// Only the current panel highlights. An unlocked panel tries the active sub images first,
		// then the main image, and lights only the first one hit. A locked panel, or an unlocked
		// one where nothing above was hit, goes on to the preview button check.
		if( data.isOwned==false) {
			Ray ray = _associatedCamera.ScreenPointToRay( data.position );
			RaycastHit hit;
			bool mainTouch = _mainPanel.GetComponent<Collider>().Raycast( ray, out hit, 100f );

			if( IsCurrentItem() ) {
				if( IsLocked() == false ) {
					for( int i = 0; i < _subImages.Length; ++i ) {
						if( _panelData.SubImagesActive[i] && _subImages[i].GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
							st.Utils.SetAlpha( _subImageTouchGlows[i], 1 );	
							return;
						}
					}

					if( mainTouch ) {
						st.Utils.SetAlpha( _mainPanelTouchGlow, 1 );
						return;
					}
				}

				// The preview button can light only on an IAP-locked panel. Otherwise the main
				// glow lights.
				if( _panelData.isIAPLocked && _previewButton.GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
					st.Utils.SetAlpha( _previewButtonHighlighting, 1 );	
				}
				else if( mainTouch ) {
					st.Utils.SetAlpha( _mainPanelTouchGlow, 1 );
				}
			}
		}
	}
		
	override protected void OnTouchEnded_Any(TouchData data)
	{
		if( data.isOwned==false) {
			Ray ray = _associatedCamera.ScreenPointToRay( data.position );
			RaycastHit hit;
			bool mainTouch = _mainPanel.GetComponent<Collider>().Raycast( ray, out hit, 100f );
			if( IsCurrentItem() ) {
				if( IsLocked() == false ) {
					// Sub image i asks for scene i*2; for example, sub image 2 asks for scene 4.
					for( int i = 0; i < _subImages.Length; ++i ) {
						if( _panelData.SubImagesActive[i] && _subImages[i].GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
							if(_panelTouchedCallback_current!=null) {
								_panelTouchedCallback_current( _panelData.ChapterIndex, i*2 );
							}

							return;
						}
					}
					
					if( mainTouch ) {
						if(_panelTouchedCallback_current!=null) {
							// A touch on the main image launches the scene GameData gives as the
							// next one for this chapter.
							_panelTouchedCallback_current( _panelData.ChapterIndex, GameData.Instance.GetNextSceneForChapter(_panelData.ChapterIndex) );
						}
						return;
					}
				} else if(_panelData.isIAPLocked == false && mainTouch )
				{
					VOManager.Instance.PlayChapterLockedVO();
				}

				// Only an IAP-locked panel responds to the preview button. Its full-screen movie
				// returns before the ownership check.
				if( _panelData.isIAPLocked && _previewButton.GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
					// hit the preview button!
					string moviePath = GetMoviePath();
					Debug.Log( "Loading preview movie : " + moviePath );
					st.Utils.PlayMovie( moviePath, Color.black, FullScreenMovieControlMode.Full );
					return;
				}
				else if( IsLocked() == true && IsPremium() == true && AppController.Instance.HasPurchasedIAP( GetPremiumIAPName() ) == false && mainTouch ) {
					AppController.Instance.LaunchIapUpsellWindow( GetPremiumIAPName(), "MainMenu" );
				}
			}
			else {
				// On a non-current panel only the main image counts, and it reports the menu index
				// so the menu can scroll here.
				if( mainTouch == true ) {
					if(_panelTouchedCallback_nonCurrent!=null) {
						_panelTouchedCallback_nonCurrent( GetMenuIndex() );
					}
					return;
				}
			}

			// Touches that land on nothing only clear the finger id, and only if this panel owns
			// it.
			if( OwnsTouch( data ) == false ) {
				return; // not touched? Its possible another panel was touched, so not an error condition.
			}
				
			_ownedFingerID = -1;
		}
	}

	private void ProcessPanelData()
	{
		_color = _panelData.color;
		// The children are found by name, so the prefab must contain each of these names. Every
		// glow is reset to alpha 0.
		_mainPanel = this.transform.Find("MainTexture").gameObject;
		_mainPanelTouchGlow = this.transform.Find("Border").Find("TouchGlow").gameObject;
		st.Utils.SetAlpha( _mainPanelTouchGlow, 0 );
		_subImages[0] = this.transform.Find("SubImage1").gameObject;
		_subImages[1] = this.transform.Find("SubImage2").gameObject;
		_subImages[2] = this.transform.Find("SubImage3").gameObject;
		_subImageTouchGlows[0] = _subImages[0].transform.Find( "TouchGlow" ).gameObject;
		_subImageTouchGlows[1] = _subImages[1].transform.Find( "TouchGlow" ).gameObject;
		_subImageTouchGlows[2] = _subImages[2].transform.Find( "TouchGlow" ).gameObject;
		st.Utils.SetAlpha( _subImageTouchGlows[0], 0 );
		st.Utils.SetAlpha( _subImageTouchGlows[1], 0 );
		st.Utils.SetAlpha( _subImageTouchGlows[2], 0 );

		_subImageGlow = this.transform.Find("SubImageGlow").gameObject;

		_chapterText = this.transform.Find("ChapterText").gameObject;
		_chapterTextScript = _chapterText.GetComponent<DynamicText>();

		_previewButton = transform.Find( "previewVideoButton" ).gameObject;
		_previewButtonHighlighting = _previewButton.transform.Find( "TouchGlow" ).gameObject;
		st.Utils.SetAlpha( _previewButtonHighlighting, 0 );
		_lockImage = transform.Find( "lockImage" ).gameObject;
		_lockOverlay = transform.Find( "lockOverlay" ).gameObject;

		// When the panel is not IAP-locked, the lock image, preview button, its first child and
		// its highlight are hidden. The overlay then shows only for a progress lock. An IAP-locked
		// panel hides the overlay and leaves the lock image and preview as the prefab has them.
		if( !_panelData.isIAPLocked ) {
			_lockImage.GetComponent<Renderer>().enabled = false;
			_previewButton.GetComponent<Renderer>().enabled = false;
			_previewButton.GetComponent<Renderer>().material.mainTexture = st.Utils.LoadLocalisedTexture( "Textures/NewUI/MainMenu/PanelAssets/previewButton" );
			_previewButton.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
			_previewButtonHighlighting.GetComponent<Renderer>().enabled = false;

			if( IsLocked() ) {
				_lockOverlay.GetComponent<Renderer>().enabled = true;
			} else {
				_lockOverlay.GetComponent<Renderer>().enabled = false;
			}
		} else {
			_lockOverlay.GetComponent<Renderer>().enabled = false;
		}

		_mainPanel.GetComponent<Renderer>().material.mainTexture = st.Utils.LoadTexture( _panelData.MainImage );


		_subImages[0].GetComponent<Renderer>().material.mainTexture = st.Utils.LoadTexture( _panelData.SubImages[0] );			
		_subImages[1].GetComponent<Renderer>().material.mainTexture = st.Utils.LoadTexture( _panelData.SubImages[1] );			
		_subImages[2].GetComponent<Renderer>().material.mainTexture = st.Utils.LoadTexture( _panelData.SubImages[2] );			


		_chapterTextScript.SetText( Strings.Instance.GetString(_panelData.TitleText) );

		// set stars
		for( int i = 0; i < _panelData.SubImagesActive.Length; ++i ) {
			
			// Stars are silver unless the scene earned 3 or more. With NumStars 2, Star1 and Star2
			// are silver and Star3 is hidden. With 3, all three are gold.
			string matPath = "Materials/NewUI/MainMenu/PanelAssets/starSilver";
			if( _panelData.NumStars[i] >= 3 ) {
				matPath = "Materials/NewUI/MainMenu/PanelAssets/starGold";
			}
						
			// set the stars
			for( int star = 0; star < 3; ++star ) {
				string starName = "Star" + (star+1);
				GameObject starObj = _subImages[i].transform.Find( starName ).gameObject;
				if( _panelData.NumStars[i] <= star ) { // hide unearned stars
					starObj.SetActive(false);
				} else {
					starObj.GetComponent<Renderer>().material = st.Utils.LoadMaterial( matPath );
				}

			}
		}

		// disable images if not active
		for( int i = 0; i < _panelData.SubImagesActive.Length; ++i ) {
		
			if( !_panelData.SubImagesActive[i] ) {
				// Inactive scenes are faded to alpha 0, not deactivated, so their colliders
				// remain. The touch handlers skip them by checking SubImagesActive.
				st.Utils.SetAlpha( _subImages[i], 0, true );
			}
		}

		// set the subimage glow if we're on the first subimage only.
		bool firstSceneIsActive = _panelData.SubImagesActive[0];
		// A chapter counts as disabled when it is sold as an IAP that has not been purchased.
		bool chapterIsDisabled = (GameData.Instance._appDetails.chapters[_panelData.ChapterIndex].isIAP && !AppController.Instance.HasPurchasedIAP(GameData.Instance._appDetails.chapters[_panelData.ChapterIndex].iapName));

		// The glow marks the last launched battle scene, but only on the most recently launched
		// chapter. That chapter must not be disabled, and its first sub image must be active.
		if( firstSceneIsActive && !chapterIsDisabled && GameData.Instance.data.progress.GetMostRecentChapterLaunched() == _panelData.ChapterIndex ) {
			// The most recent battle scene must lie between 0 and 5 to index the table. Scene 3
			// maps to sub image 1. Scene 2 maps to -1, which hides the glow.
			int subImageIndex = _battleSceneToSubImageIndex[ GameData.Instance.data.progress.GetMostRecentBattleSceneLaunched() ];

			// first scene is active and it is the most recently launched chapter
			if( subImageIndex >= 0 ) {
				_subImageGlow.SetActive(true);
				_subImageGlow.transform.position = _subImages[subImageIndex].transform.position;
			} else {
				_subImageGlow.SetActive(false);
			}
		} else {
			_subImageGlow.SetActive(false);
		}
	}

	/// <summary>
	/// Odd scenes 1, 3 and 5 map to sub images 0, 1 and 2. Even scenes map to -1, meaning they have
	/// no sub image.
	/// </summary>
	private static int[] _battleSceneToSubImageIndex = new []{ -1, 0, -1, 1, -1, 2 };

	// Use this for initialization
	override protected void Start ()
	{
		base.Start ();

		// The UI camera must be set before any touch handler builds a ray from it.
		SetAssociatedCamera( CameraInstance_UI.Instance.GetComponent<Camera>() );
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While the UI blocks the view, the panel is neither moved nor faded, so any glows hold
		// their alpha until the block ends.
		if( UIManager.Instance.IsBlockingView() ) {
			return;
		}

		// With _initialPosition 2 and _offset -0.5 the panel sits at x 1.5. y and z are fixed.
		Vector3 pos = new Vector3( _initialPosition, 0.09f, 0.0f ) + new Vector3( 1, 0, 0 ) * _offset;
		this.gameObject.transform.position = pos;
			
		// highlight sub images:
		for( int i = 0; i <_subImages.Length; ++i ) {
			float highlighting = st.Utils.GetAlpha( _subImageTouchGlows[i] );
			if( highlighting > 0 ) {
				// Each glow loses 2 alpha per second, so a full glow is gone in half a second.
				highlighting -= ( Time.deltaTime * 2 );
				highlighting = Mathf.Clamp( highlighting, 0.0f, 1.0f );
				st.Utils.SetAlpha( _subImageTouchGlows[i], highlighting );
			}
		}

		// highlight main panel:
		{
			float highlighting = st.Utils.GetAlpha(_mainPanelTouchGlow);
			if (highlighting > 0) {
				highlighting -= (Time.deltaTime * 2);
				highlighting = Mathf.Clamp (highlighting, 0.0f, 1.0f);
				st.Utils.SetAlpha (_mainPanelTouchGlow, highlighting);
			}
		}

		// Highlight if we touch the iap preview button!
		if( _panelData.isIAPLocked ) {
			float highlighting = st.Utils.GetAlpha(_previewButtonHighlighting);
			if (highlighting > 0) {
				highlighting -= (Time.deltaTime * 2);
				highlighting = Mathf.Clamp (highlighting, 0.0f, 1.0f);
				st.Utils.SetAlpha (_previewButtonHighlighting, highlighting);
			}
		}
	}

	public override void OnLanguageChanged()
	{
		// The title is looked up again under the new language from the same key.
		_chapterTextScript.SetText( Strings.Instance.GetString(_panelData.TitleText) );
	}

	public override void OnLocaliasedAssetsUpdated()
	{
		// The localised preview button texture is loaded again.
		_previewButton.GetComponent<Renderer>().material.mainTexture = st.Utils.LoadLocalisedTexture( "Textures/NewUI/MainMenu/PanelAssets/previewButton" );
	}
}

/// <summary>
/// Holds the per-chapter values the factory fills in and ProcessPanelData applies. Defaults are
/// placeholder strings, zero stars, all sub images active and ChapterIndex -1.
/// </summary>
public class PRSlidingPanelData
{
	public const int MAX_SUB_IMAGES = 3;

	public int ChapterIndex;
	public Color color;
	public bool HasBeenReached;
		public string TitleText;
	public string SceneTarget;
	public bool[] SubImagesActive = new bool[MAX_SUB_IMAGES];
	public int[] NumStars;
	public int   TotalNumStars;
	public string MainImage;
	public string[] SubImages;
	public bool isIAPLocked;
	public string previewMovieName;

	public PRSlidingPanelData()
	{
		color = Color.white;
		HasBeenReached = true;
		SubImagesActive = new bool[MAX_SUB_IMAGES];
		TitleText = "Title Not Set";
		SceneTarget = "Scene Target Not Set";
		MainImage = "Main Image Not Set";
		// -1 marks an index that has not been set. ProcessPanelData uses ChapterIndex to index the
		// chapter list, so the factory must set it first.
		ChapterIndex = -1;
		SubImages = new string[MAX_SUB_IMAGES];
		NumStars = new int[MAX_SUB_IMAGES];
		TotalNumStars = 0;

		for( int i = 0; i < MAX_SUB_IMAGES; ++i ) {
			SubImages[i] = "Sub Image [" + i + "] not set";
			NumStars[i] = 0;
			SubImagesActive[i] = true;
		}

		isIAPLocked = false;
		previewMovieName = "Movie Name not set";
	}
}
