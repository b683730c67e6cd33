/*
 * Drives the parents center screen. Start looks up the child panels by name and sets the store
 * purchase button's label from network, billing and purchase state; the tab and button handlers
 * then reorder panels, open web pages, toggle settings or reset game data. Panels are shown by
 * moving them to the end of their sibling order and hidden by moving them to the front, so
 * whichever was moved last draws on top. The credits window and message dialog each set a flag
 * that makes Update poll touches to dismiss them. NetworkAvailable shows a warning and starts a
 * coroutine that blocks UI input until the warning is gone.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ParentCenterScript : MonoBehaviour
{
	// String dictionary
	private const string _buyNowID = "U_STR_IAP_BUY_NOW";
	private const string _buyForID = "U_STR_IAP_BUY_FOR";
	private const string _contentPurchasedID = "U_STR_IAP_CONTENT_PURCHASED";

	/// <summary>
	/// Camera on the parent object, used to test touch positions against the credits window.
	/// </summary>
	Camera _cam;
	RectTransform _homePanel;
	RectTransform _settingsPanel;
	RectTransform _storePanel;
	RectTransform _copyrightPanel;
	RectTransform _header;
	RectTransform _credits;
	RectTransform _messageDialog;
	/// <summary>
	/// True while credits are on top; Update then checks each frame for a touch outside the credits
	/// window.
	/// </summary>
	bool _isOnCredits;
	/// <summary>
	/// True while the message dialog is shown; Update then dismisses it on the next new touch.
	/// </summary>
	bool _messageDialogDisplayed;

	/// <summary>
	/// Gates the Debug.Log trace in each button handler.
	/// </summary>
	bool verboseOutput = true;

	void Start()
	{
		// Each panel is found by its exact child name; a missing child leaves its field null.
		_cam = transform.parent.GetComponent<Camera>();
		_homePanel = (RectTransform)transform.FindChild("Home");
		_settingsPanel = (RectTransform)transform.FindChild("Settings");
		_storePanel = (RectTransform)transform.FindChild("Store");
		_copyrightPanel = (RectTransform)transform.FindChild("Copyright");
		_header = (RectTransform)transform.FindChild("Header");
		_credits = (RectTransform)transform.FindChild("Credits");
		_messageDialog = (RectTransform) transform.FindChild("MessageDialog");
		
		// The purchase button and its label sit under Store/StorePanel; the branches below choose
		// the label text.
		Transform storePanel = _storePanel.transform.FindChild ("StorePanel").transform;
		Button purchaseButton = storePanel.transform.FindChild ("PurchaseButton").GetComponent<Button>();
		Text purchaseText = purchaseButton.transform.FindChild ("Text").GetComponent<Text>();

		// This is checked first, so while offline or before billing is initialised the purchase
		// state is never consulted and the button stays interactable.
		if ( Application.internetReachability == NetworkReachability.NotReachable || !Unibiller.Initialised )
		{
			// If we don't have internet access, or can't connect to Unibiller (aka, we're offline)
			// just display a buy now message
			purchaseText.text = Strings.Instance.GetString(_buyNowID);
		}
		else if ( AppController.Instance.HasPurchasedIAP("UnlockAllChaptes") )
		{
			// If we've already purchased all chapters, remove the upsell, disable the purchase button, and display content purchased
			storePanel.transform.FindChild("UpsellImage").GetComponent<Button>().interactable = false;
			purchaseButton.interactable = false;
			purchaseText.text = Strings.Instance.GetString(_contentPurchasedID);
		}
		else
		{
			// Otherwise, pull the price from Unibiller and update the store panel
			string fullPrice = Utopia.InAppPurchaseFactory.Instance.GetLocalizedPriceForSKU("UnlockAllChaptes");
			// An empty price string falls back to the plain buy-now label; otherwise the label is
			// the buy-for text followed by the price.
			if (fullPrice.Length == 0)
			{
				// no price string so we'll revert back to the defaul buy now string
				purchaseText.text = Strings.Instance.GetString(_buyNowID);
			}
			else
			{
				// otherwise append the price to the "Buy for" string.                                                                                                                                                                                 
			    purchaseText.text = Strings.Instance.GetString(_buyForID) + Utopia.InAppPurchaseFactory.Instance.GetLocalizedPriceForSKU("UnlockAllChaptes");
			}
		}

		// Logs that the parents center was opened; SetActivePanel logs each tab change separately.
		PR_Analytics.Instance.NavigationEvent ("ParentsCenter");
	
	}

	void Update()
	{
		if (_isOnCredits) CreditsUpdate();		

		if (_messageDialogDisplayed) MessageDialogUpdate();

	}

	void CreditsUpdate()
	{
		// Only touches outside this inner window close the credits; taps inside it are ignored.
		var window = (RectTransform)_credits.FindChild("Window");
		// Exactly one touch is required, and only in the frame it begins, so multi-touch gestures
		// and held fingers never close the credits.
		if (Input.touchCount == 1)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				if (!RectTransformUtility.RectangleContainsScreenPoint(window, Input.GetTouch(0).position, _cam))
				{
					OnCreditsExit();
				}
			}
		}
		
	}

	void MessageDialogUpdate()
	{
		// Any single new touch closes the dialog, wherever it lands, including on the dialog
		// itself.
		if (Input.touchCount == 1)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				OnDialogExit();
			}
		}
		
	}
	
	void SetActivePanel(RectTransform panel)
	{
		// The panel's name is appended, so the settings tab logs ParentsCenter_sub.Settings.
		PR_Analytics.Instance.NavigationEvent ("ParentsCenter_sub." + panel.name);
		
		// Moving the panel last draws it above its siblings; the header is moved after it so it
		// stays on top of every panel.
		panel.SetAsLastSibling();
		_header.SetAsLastSibling();
	}

	public void OnHomeTabPressed()
	{
		if(verboseOutput) Debug.Log("OnHomeTabPressed");
	    SetActivePanel(_homePanel);
	}
	
	public void OnSettingsTabPressed()
	{
		if(verboseOutput) Debug.Log("OnSettingsTabPressed");
	    SetActivePanel(_settingsPanel);
	}

	public void OnStoreTabPressed()
	{
		if(verboseOutput) Debug.Log("OnStoreTabPressed");
	    SetActivePanel(_storePanel);
	}
	
	public void OnCopyrightTabPressed()
	{
		if(verboseOutput) Debug.Log("OnCopyrightTabPressed");
	    SetActivePanel(_copyrightPanel);
	}

	public void OnExitAllPressed()
	{
		// Destroys the parent object, which holds the camera and this whole screen, closing the
		// parents center.
		Destroy(transform.parent.gameObject);
	}

	public void OnMailPressed()
	{
		if(verboseOutput) Debug.Log("OnMailPressed");
		Application.OpenURL("http://newsletter.example/signup");
	}

	public void OnFacebookPressed()
	{
		if(verboseOutput) Debug.Log("OnFacebookPressed");
		Application.OpenURL("http://facebook.com/ExampleStudio");
	}

	public void OnTwitterPressed()
	{
		if(verboseOutput) Debug.Log("OnTwitterPressed");
		Application.OpenURL("http://twitter.com/ExampleStudio");
	}

	public void OnGooglePlusPressed()
	{
		if(verboseOutput) Debug.Log("OnGooglePlusPressed");
		Application.OpenURL("http://plus.google.com/000000000000000000000");
	}

	public void OnPrivacyPolicyPressed()
	{
		if(verboseOutput) Debug.Log("OnPrivacyPolicyPressed");
		Application.OpenURL("http://studio.example/privacy");
	}

	public void OnCreditsPressed()
	{
		_isOnCredits = true;
		if(verboseOutput) Debug.Log("OnCreditsPressed");
		// Brought to the top of the sibling order; OnCreditsExit hides it again by sending it to
		// the back.
		_credits.SetAsLastSibling();
	}

	public void OnCreditsExit()
	{
		_isOnCredits = false;
		// Sending it first places it behind the other panels rather than deactivating it.
		_credits.SetAsFirstSibling();
	}

	public void DisplayDialog()
	{
		_messageDialogDisplayed = true;
		if(verboseOutput) Debug.Log("MessageDialogDisplayed");
		// Shown the same way as credits; OnDialogExit hides it by moving it back to the front of
		// the order.
		_messageDialog.SetAsLastSibling();
	}

	public void OnDialogExit()
	{
		_messageDialogDisplayed = false;
		_messageDialog.SetAsFirstSibling();
	}

	public void OnMoreAppsPressed()
	{
		if(verboseOutput) Debug.Log("OnMoreAppsPressed");
		
		// BroadcastMessage calls this method on every component in the settings panel hierarchy,
		// which reaches the toggle script that flips and stores the more-apps setting.
		_settingsPanel.BroadcastMessage("ChangeMoreAppsEnabledStatus");
	}

	public void OnIAPsEnabledPressed()
	{
		if(verboseOutput) Debug.Log("OnIAPsEnabledPressed");

		// Reaches the IAP toggle script under the settings panel the same way, flipping the stored
		// IAP status and its button visuals.
		_settingsPanel.BroadcastMessage("ChangeIAPEnabledStatus");

		Debug.Log ("TODO - OnIAPsEnabledPressed functionality");
	}

	public void OnRestorePurchasesPressed()
	{
		if(verboseOutput) Debug.Log("OnRestorePurchasesPressed");
	
		Debug.LogError ("Purchases not implemented anymore in old parents center!");
	}

	public void OnPurchasePressed()
	{
		if(verboseOutput) Debug.Log("OnPurchasePressed");

		Debug.LogError ("Purchases not implemented anymore in old parents center!");
	}

	/// <summary>
	/// Returns false and spawns the no-connection warning when the device reports no reachability,
	/// so a false result means the warning is already showing.
	/// </summary>
	bool NetworkAvailable()
	{		
		if ( Application.internetReachability == NetworkReachability.NotReachable )
		{
			
			// instantiate a "no network warning prefab" which handles its own input. This
			// will get destroyed when the user presses the "Ok" button
			GameObject networkWarning = st.Utils.Instantiate("NoConnectionWarning");
			
			// Start a coroutine that disables all input while the networkWarning is visible
			// needed because we don't want the user to touch stuff on the e.g. ParentCenter panel
			StartCoroutine( DisableCanvasTouchWhileActive(networkWarning) );
			
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Turns off the EventSystem under the parent so no UI element receives input, then resumes
	/// once per frame until the blocking object is destroyed, which Unity reports as null, and
	/// turns it back on.
	/// </summary>
	IEnumerator DisableCanvasTouchWhileActive(GameObject blockingGameObject)
	{
		Debug.Log ("---Entered ParentCenter: DisableCanvasTouchWhileActive ");

		GameObject eventSystem = transform.parent.FindChild("EventSystem").gameObject;
		
		if (eventSystem == null)
		{
			Debug.LogError ("invalid EventSystem found in DisableCanvasTouchWhileActive");
		    yield break;
		}
		
		eventSystem.SetActive(false);

		while (blockingGameObject != null)
		{
			yield return null;
		}

		Debug.Log ("---Leaving ParentCenter: DisableCanvasTouchWhileActive ");

		eventSystem.SetActive(true);
	}

	public void OnResetTutorialsPressed()
	{
		if(verboseOutput)
		{
			Debug.Log("OnResetTutorialsPressed");
		}
		
		// Acts directly on the shared GameData; nothing here asks for confirmation or saves it.
		GameData.Instance.data.tutorials.ResetAllTutorials(true);
	}

	public void OnResetDifficultyPressed()
	{
		if(verboseOutput) Debug.Log("OnResetDifficultyPressed");

		// Like the tutorial reset, difficulty is reset at once with no confirmation step.
		GameData.Instance.data.difficulty.ResetDifficulty();
	}
}
