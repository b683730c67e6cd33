/*
 * An upsell module that labels its buy button from the store state and plays upsell voice-over. It
 * logs analytics for button presses and for dismissal, then hands off to the purchase flows.
 */
using UnityEngine;
using st;
using UnityEngine.UI;

public class UpsellWindow: UIModule
{
	public Button _buyButton;
	
	private const string _buyNowID = "U_STR_IAP_BUY_NOW";
	private const string _buyForID = "U_STR_IAP_BUY_FOR";
	private const string _contentPurchasedID = "U_STR_IAP_CONTENT_PURCHASED";
	private bool verboseOutput = false;

	void Start ()
	{
		SetBuyButtonText(_buyButton, "UnlockAllChaptes");

		// GameObject.Find returns only active objects, so an active RestorePurchasesButton must
		// exist or SetActive throws.
		GameObject button = GameObject.Find("RestorePurchasesButton");
		button.SetActive(false);

		VOManager.Instance.PlayUpsellVO();
	}

	void SetBuyButtonText(Button button, string SKUName)
	{
		if (_buyButton == null)
		{
			Debug.LogError("No buy button set in UpsellWindow");
			return;
		}

		Text buttonText = button.transform.Find("Text").GetComponent<Text>();

		// When offline or when the store is not initialised, the label falls back to plain
		// buy-now, as it also does for an empty price below.
		if (Application.internetReachability == NetworkReachability.NotReachable || !UIInAppPurchaseUtils.Instance.IsIAPSystemInitialised())
		{
			buttonText.text = Strings.Instance.GetString(_buyNowID);
			return;
		}
		
		if (UIInAppPurchaseUtils.Instance.HasPurchasedSKU(SKUName) == true)
		{
			button.interactable = false;
			buttonText.text = Strings.Instance.GetString(_contentPurchasedID);
			return;
		}

		// Get the localized price from the store
		string localizedPrice = UIInAppPurchaseUtils.Instance.GetLocalizedPriceForSKU(SKUName);
		if ( localizedPrice.Length == 0 )
		{
			buttonText.text = Strings.Instance.GetString(_buyNowID);
			return;
		}

		// The price is appended directly after the localized prefix string.
		buttonText.text = Strings.Instance.GetString(_buyForID) + localizedPrice;
	}
	
	//=================================================================================================
	// Button Delegates
    public void OnRestorePurchasesPressed()
    {
		if ( verboseOutput)
		{
			Debug.Log("OnRestorePurchasesPressed");
		}
		
		PR_Analytics.Instance.UpsellShownEvent("RestorePurchases");

        UIInAppPurchaseUtils.Instance.RestorePurchases();
    }

    public void OnPurchasePressed()
    {
		if ( verboseOutput)
		{
			Debug.Log("OnPurchasePressed");
		}
		
		PR_Analytics.Instance.UpsellShownEvent("BuyButtonPressed");

		// Buying opens a separate gate module instead of starting the purchase directly.
		UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/IAPGate");
    }
    
    public override void DismissedByUser()
    {
        PR_Analytics.Instance.UpsellShownEvent("Dismissed");
        PR_Analytics.Instance.NavigationEvent(PR_Analytics.Instance.GetLastNavLocation());
        // The analytics events are logged before the base call destroys this window.
        base.DismissedByUser();
    }
}
