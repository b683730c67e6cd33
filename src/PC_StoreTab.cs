/*
 * The store tab hides the restore button and labels the unlock-all purchase button according to
 * the purchase system's state. The label falls into one of three cases. A plain buy prompt appears
 * when the device is offline, the system is not initialised, or there is no price. A disabled
 * purchased label appears when the product is already owned. Otherwise the buy-for prompt is
 * followed by the localised price.
 */
using UnityEngine;
using UnityEngine.UI;

public class PC_StoreTab : MonoBehaviour {

	private const string _buyNowID = "U_STR_IAP_BUY_NOW";
	private const string _buyForID = "U_STR_IAP_BUY_FOR";
	private const string _contentPurchasedID = "U_STR_IAP_CONTENT_PURCHASED";

	bool verboseOutput = false;

	void Start()
	{

		// StorePanel, PurchaseButton and its Text child are found by name, so renaming them breaks
		// Start.
		Transform _storePanel = transform.Find( "StorePanel" ).transform;
		Button _purchaseButton = _storePanel.transform.Find( "PurchaseButton" ).GetComponent( typeof(Button) ) as Button;
		// GameObject.Find searches the whole scene for an active object with this name, not only
		// this tab's children.
		GameObject _restoreButton = GameObject.Find( "RestoreButton" );

		_restoreButton.SetActive(false);

		SetBuyButtonText( _purchaseButton, "UnlockAllChaptes" );
	}

	void SetBuyButtonText( Button button, string SKUName )
	{
		Text buttonText = button.transform.Find( "Text" ).GetComponent( typeof(Text) ) as Text;

		// This is checked first, so an offline or uninitialised store is never asked about
		// ownership or price.
		if( Application.internetReachability == NetworkReachability.NotReachable || !UIInAppPurchaseUtils.Instance.IsIAPSystemInitialised() )
		{
			buttonText.text = Strings.Instance.GetString( _buyNowID );
		} else if( UIInAppPurchaseUtils.Instance.HasPurchasedSKU( SKUName ) )
		{
			button.interactable = false;
			buttonText.text = Strings.Instance.GetString( _contentPurchasedID );
		} else
		{

			string localPrice = UIInAppPurchaseUtils.Instance.GetLocalizedPriceForSKU( SKUName );

			if( localPrice.Length == 0 )
			{
				buttonText.text = Strings.Instance.GetString( _buyNowID );
			} else
			{
				// The price is appended straight after the buy-for string, with nothing added
				// between them.
				buttonText.text = Strings.Instance.GetString( _buyForID ) + localPrice;
			}
		}
	}

	public void OnRestorePurchasesPressed()
	{
		if( verboseOutput ) { Debug.Log ("OnRestorePurchasesPressed");}
		UIInAppPurchaseUtils.Instance.RestorePurchases();

	}

	public void OnPurchasePressed() {
		if( verboseOutput ) { Debug.Log ("OnPurchasePressed");}

		UIInAppPurchaseUtils.Instance.PurchaseIAP( "UnlockAllChaptes" );
		
	}
}
