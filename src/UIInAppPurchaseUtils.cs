/*
 * A lazily created singleton that connects the UI to the in-app purchase factory. Purchase and
 * restore first check reachability and the IAP preference; if either fails they show a message box
 * and stop. Otherwise a spinner module stays up until the factory's completion callback removes it
 * and shows a localized result box. Dismissing a success box removes all UI modules and returns to
 * the main menu, reopening the arena menu if a training or challenge module was open.
 */
using UnityEngine;
using st;
using Utopia;

public class UIInAppPurchaseUtils
{
	/// <summary>
	/// These fields hold string IDs that are passed to CreateMessageBox, not display text.
	/// </summary>
	string _iapFailedMessage = "U_STR_PURCHASE_FAILED";
	string _iapRestoredMessage = "U_STR_PURCHASES_RESTORED";
	string _iapPurchasedMessage = "U_STR_IAP_PURCHASED";
	string _noInternetMessage = "U_STR_NO_INTERNET_CONNECTION";
	string _iapsNotEnabledMessage = "U_STR_IAP_DISABLED_SETTINGS_MESSAGE";
	string _nothingToRestore = "U_STR_PURCHASES_NOTHING_TO_RESTORE";

	static UIInAppPurchaseUtils _instance;
	GameObject _iapNetworkSpinner;

	static public UIInAppPurchaseUtils Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new UIInAppPurchaseUtils();
			}
			return _instance;
		}
	}

	public bool HasPurchasedSKU(string iapSKU)
	{
        return InAppPurchaseFactory.Instance.IsSKUOwned(iapSKU);
    }
	
	public string GetLocalizedPriceForSKU(string iapSKU)
	{
        return InAppPurchaseFactory.Instance.GetLocalizedPriceForSKU(iapSKU);
	}
	
	public bool IsIAPSystemInitialised()
	{
        return InAppPurchaseFactory.Instance.IsInitialized();
	}
	
	public void RestorePurchases()
	{
        if ( !NetorkAvailable() )
        {
            return;
        }

        if (!IAPsEnabled())
        {
            return;
        }

        SpawnNetworkSpinner ();

        Debug.Log ("UIInAppPurchaseUtils:: RestorePurchases() called");
        // The result arrives later through OnRestorePurchaseComplete, which also removes the
        // spinner.
        InAppPurchaseFactory.Instance.RestorePurchases(OnRestorePurchaseComplete);
	}

    private void OnRestorePurchaseComplete(bool result)
    {
        RemoveNetworkSpinner ();

        if (result)
        {
            // Only this one SKU decides the message, so a successful restore without it shows the
            // nothing-to-restore box.
            if ( HasPurchasedSKU("UnlockAllChaptes") )
            {
                Debug.Log("UIInAppPurchaseUtils:: Restore Purchase Complete");
                UIManager.Instance.CreateMessageBox(_iapRestoredMessage, OnPurchaseSuccessMessageDismissed);
            }
            else
            {
                Debug.Log("UIInAppPurchaseUtils:: Nothing to Restore");
                UIManager.Instance.CreateMessageBox(_nothingToRestore, OnPurchaseSuccessMessageDismissed);
            }
        }
        else
        {
            Debug.Log("UIInAppPurchaseUtils:: Restore Purchase Failed");
            // The failure box also uses the success handler, so dismissing it returns to the main
            // menu as well.
            UIManager.Instance.CreateMessageBox(_iapFailedMessage, OnPurchaseSuccessMessageDismissed);
        }
    }

	public void PurchaseIAP(string iapSKU)
	{
        if ( !NetorkAvailable() )
        {
            return;
        }

        if (!IAPsEnabled())
        {
            return;
        }

        SpawnNetworkSpinner();

        Debug.Log("UIInAppPurchaseUtils:: Purchase IAP called on SKU: " + iapSKU);
        InAppPurchaseFactory.Instance.PurchaseSKU(iapSKU, OnPurchaseComplete);
	}

    private void OnPurchaseComplete(InAppPurchaseResult result)
    {
        RemoveNetworkSpinner ();

        // Already owned counts as success; the failure box below has no exit delegate, so the
        // current screen stays.
        if (result == InAppPurchaseResult.UT_IN_APP_PURCHASE_RESULT_ALREADY_OWNED ||
            result == InAppPurchaseResult.UT_IN_APP_PURCHASE_RESULT_SUCCEEDED)
        {
            Debug.Log("UIInAppPurchaseUtils:: Purchase Succeeded");
            UIManager.Instance.CreateMessageBox(_iapPurchasedMessage, OnPurchaseSuccessMessageDismissed);
        }
        else
        {
            Debug.Log("UIInAppPurchaseUtils:: Purchase Failed");
            UIManager.Instance.CreateMessageBox(_iapFailedMessage);
        }
    }

    private void OnPurchaseSuccessMessageDismissed()
    {
        bool wasInArenaMenu = false;

        // This has to be read before RemoveAllModules; a module matches if its object name
        // contains the given text.
        if (UIManager.Instance.HasModule("amTrainingMode") || UIManager.Instance.HasModule("ChallengeMode"))
        {
            Debug.Log("OnPurchaseSuccessMessageDismissed() wasInArenaMenu = true");
            wasInArenaMenu = true;
        }

        UIManager.Instance.RemoveAllModules();

        if ( wasInArenaMenu == true)
        {
            AppController.Instance.GoToMainMenuAndLaunchArenaMenu("none");
        }
        else
        {
            AppController.Instance.GoToMainMenu();
        }
    }

    private bool NetorkAvailable()
    {
        // Shows the no-internet box as a side effect of returning false.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.CreateMessageBox(_noInternetMessage);
            return false;
        }
        
        return true;
    }

    private bool IAPsEnabled()
    {
        if (st.PrivetecPrefs.IsEnabled(st.PrefTypes.ST_IAPS_STATUS, st.PrefSettings.ENABLED))
        {
            return true;
        }
        
        UIManager.Instance.CreateMessageBox(_iapsNotEnabledMessage);
        return false;
    }

    private void SpawnNetworkSpinner()
    {
        _iapNetworkSpinner = UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/NetworkConnectionSpinner");
    }

    private void RemoveNetworkSpinner()
    {
        if ( _iapNetworkSpinner == null )
        {
            return;
        }

        // ExitPanel takes the spinner out of the manager's list and destroys it.
        UIModule network_module = _iapNetworkSpinner.GetComponent<UIModule>();
        network_module.ExitPanel();
    }
}
