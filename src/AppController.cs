/*
 * Lazily created singleton that drives scene changes. GoToMainMenu and GoToScene save progress and
 * log navigation before loading, and most loads pass through the LoadingScreen scene with the real
 * target kept in sceneToLoad. Requests to show the upsell or arena menu after returning to the
 * main menu are stored as flags, which LaunchAnyPendingDisplays consumes once. It also plays touch
 * feedback, checks purchases, and chooses between an inbox campaign popover and the built-in
 * upsell window.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using st;

public class AppController
{
	public GameObject _spinner;

	#region Singleton
	// **************************************************
	private static AppController _instance;
	public static AppController Instance
	{
		get
		{
			// Built on first access, and every later call returns that same object.
			if (_instance == null) _instance = new AppController();
			return _instance;
		}
	}
	// **************************************************
	#endregion


	private bool _isWaitingToShowUpsell;
	private bool _isWaitingToShowArenaMenu;
	/// <summary>
	/// Names the final scene while LoadingScreen is shown; GoToMainMenu, LoadScene and some
	/// GoToScene calls set it just before loading.
	/// </summary>
	public string sceneToLoad = "NoSceneSetToLoad";

	/// <summary>
	/// Names the purchase that the pending or current upsell window is for.
	/// </summary>
	private string _iapForUpsellWindow = string.Empty;
	private string _arenaSubType = "none";

	/// <summary>
	/// Records where the current upsell was opened from; LaunchIapUpsellWindow overwrites it unless
	/// purchases are disabled.
	/// </summary>
	public string UpsellPathForAnalytics = "MainMenu";

	// Use this for initialization
	public void StartApp()
	{
		// Starting the app
		Application.targetFrameRate = 60;
		Shader.EnableKeyword ("ST_SIMPLER_ANDROID_SHADER");
	}

	public void TouchFeedback(bool withSound = false)
	{
		SfxManager.Instance.PlaySound( "Audio/BattleSfx_UI/select_menuButton");
		// The select sound plays on every call, but the haptic pulse only plays when the haptic
		// preference reads as enabled.
		bool isHapticFeedbackEnabled = st.PrivetecPrefs.IsEnabled (st.PrefTypes.ST_ANDROID_HAPTIC_FEEDBACK_STATUS,PrefSettings.ENABLED);
		if(isHapticFeedbackEnabled)
		{
			AndroidHapticController.Instance.VirtualKey ();
		}
	}

	public void GoToMainMenu()
	{
		// Time scale is global and survives scene loads, so a paused or slowed game would
		// otherwise carry that speed into the menu.
		Time.timeScale = 1;

		// Arena modes are stopped before saving and leaving, so the save is taken after they have
		// shut down.
		ArenaManager.Instance.StopAnyActiveArenaModes();

		PR_Analytics.Instance.NavigationEvent("MainMenu");

		// Save Game if necessary
		SaveLoad.Save();

		this.sceneToLoad = "MainMenu";
		// Goes through the loading screen rather than loading the menu directly; sceneToLoad names
		// the destination.
		SceneManager.LoadScene("LoadingScreen");
	}

	public void LoadScene(string sceneName)
	{
		this.sceneToLoad = sceneName;
		SceneManager.LoadScene ("LoadingScreen");
	}

	// This loads the game scene for the given chapter and scene
	public void GoToScene(int chapter, int scene)
	{
		// Out-of-range indexes are logged and nothing is saved or loaded; for example, chapter 2
		// with two chapters fails because only indexes 0 and 1 are valid.
		if(chapter < 0 || chapter >= GameData.Instance._appDetails.chapters.Count ||
			scene < 0 || scene >= GameData.Instance._appDetails.chapters[chapter].scenes.Count)
		{
			Debug.LogError(
				string.Format ("GameData.GoToScene - Invalid Parameters chapter: {0}  scene: {1}",chapter,scene)
			);
			return;
		}
		// The chosen chapter and scene are recorded and marked as most recently launched before
		// the save, so the save includes them.
		GameData.Instance._currentChapter = chapter;
		GameData.Instance._currentScene = scene;

		GameData.Instance.data.progress.SetMostRecentChapterAndSceneLaunched(chapter, scene);

		// Save Game if necessary
		SaveLoad.Save();

		PR_Analytics.Instance.NavigationEvent(GameData.Instance._appDetails.chapters[chapter].scenes[scene].name);

		// HACK!  We need to merge all these arena ranger prefabs together
		// but until then, we need to do a scene load through the loading screen
		// forever and ever.
		if (scene == 1 || scene == 3 || scene == 5)
		{
			// Only scene indexes 1, 3 and 5 route through the loading screen; for example, scene 3
			// stores its name in sceneToLoad, while scene 2 loads directly.
			this.sceneToLoad = GameData.Instance._appDetails.chapters[chapter].scenes[scene].name;
			SceneManager.LoadScene ("LoadingScreen");			
		}

		else
		{
			SceneManager.LoadScene (GameData.Instance._appDetails.chapters[chapter].scenes[scene].name);
		}
	}

	public void GoToMainMenuAndLaunchUpsell(string iapName)
	{
		// The name and flag wait for LaunchAnyPendingDisplays, which shows this upsell once the
		// menu path calls it.
		_iapForUpsellWindow = iapName;
		_isWaitingToShowUpsell = true;
		GoToMainMenu();
	}
	
	
	public void GoToMainMenuAndLaunchArenaMenu(string subType="none")
	{
		_isWaitingToShowArenaMenu = true;
		_arenaSubType = subType;
		GoToMainMenu();
	}
	/// <summary>
	/// Each flag is cleared before its display launches, so repeat calls do nothing until a new
	/// request sets the flag again; the upsell is tagged with the EndOfChapter2 path.
	/// </summary>
	public void LaunchAnyPendingDisplays()
	{
		if(_isWaitingToShowUpsell)
		{
			_isWaitingToShowUpsell = false;
			LaunchIapUpsellWindow(_iapForUpsellWindow, "EndOfChapter2");
		}

		if(_isWaitingToShowArenaMenu)
		{
			_isWaitingToShowArenaMenu = false;
			ArenaManager.Instance.LaunchMenu(_arenaSubType);
		}
	}
	public bool HasPurchasedIAP(string iapName)
	{
		// Ownership comes from the purchase factory, looked up by SKU name.
		return Utopia.InAppPurchaseFactory.Instance.IsSKUOwned(iapName);
	}
	
	public void LaunchIapUpsellWindow(string iapName, string upsellPath = "MainMenu")
	{
		// The purchases setting of the parents' centre; a missing value reads as enabled.
		if(!st.PrivetecPrefs.IsEnabled(st.PrefTypes.ST_IAPS_STATUS, PrefSettings.ENABLED))
		{
			// Only a message is shown here, and the upsell path, pending purchase name and
			// navigation log are left untouched.
			UIManager.Instance.CreateMessageBox("U_STR_IAP_DISABLED_SETTINGS_MESSAGE");
			return;
		}

		// For Analytic Tracking
		UpsellPathForAnalytics = upsellPath;

		_iapForUpsellWindow = iapName;

		// Check to see if we should try to use the localytics popup.
		bool canDisplayLocalyticsCampaign = false;
		string version = SystemInfo.operatingSystem;
		// Any OS description containing " 4." disables the campaign route, so those devices get
		// the built-in window.
		canDisplayLocalyticsCampaign = !version.Contains(" 4.");

		LocalyticsUnity.InboxCampaign useCampaign = null;
		// Takes the first non-null popover-type campaign; if there is none, useCampaign stays null
		// and the built-in window is used.
		foreach( LocalyticsUnity.InboxCampaign campaign in LocalyticsUnity.InboxCampaign.InboxCampaigns )
		{
			if( campaign != null && campaign.CampaignType == LocalyticsUnity.InboxCampaign.InboxCampaignType.ADV_APP_POPOVER )
			{
				useCampaign = campaign;
				break;
			}

		}

		if(canDisplayLocalyticsCampaign && useCampaign != null)
		{
			// A spinner is shown while the campaign opens, and it is kept in _spinner under a
			// fixed object name.
			_spinner = UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/NetworkConnectionSpinner");
			_spinner.name = "NetworkConnectionSpinner";
			LocalyticsUnity.Localytics.ShowInboxCampaign(useCampaign.CampaignID);
		}
		// Otherwise just show the UpsellWindow
		else
		{
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/UpsellWindow");
		}

		// Navigation is logged for either window, but not when purchases are disabled.
		PR_Analytics.Instance.NavigationEvent ("UpsellWindow");
	}

}
