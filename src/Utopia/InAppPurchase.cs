using UnityEngine;
using Utopia;

namespace Utopia
{
    /// <summary>
    /// Values 0 to 3 follow the same order as mellaRa.InAppPurchaseResult, so converting by number
    /// keeps the same outcome.
    /// </summary>
    public enum InAppPurchaseResult
    {
        UT_IN_APP_PURCHASE_RESULT_FAILED = 0,
        UT_IN_APP_PURCHASE_RESULT_SUCCEEDED,
        UT_IN_APP_PURCHASE_RESULT_CANCELLED,
        UT_IN_APP_PURCHASE_RESULT_ALREADY_OWNED
    }

    /// <summary>
    /// A purchase ends in one of four outcomes. ALREADY_OWNED is distinct from SUCCEEDED, so a
    /// caller checking only SUCCEEDED treats an owned SKU as not bought.
    /// </summary>
    public delegate void OnPurchaseCompleteDelegate(InAppPurchaseResult result);
    /// <summary>
    /// Restore reports a single bool with no per-SKU detail; ownership of each SKU is read through
    /// IsSKUOwned.
    /// </summary>
    public delegate void OnRestoreCompleteDelegate(bool result);

    public interface IInAppPurchase
    {

        // must be called before any other methods are queried.
        void Init();

        // returns true  if this system is supports in app purchases, returns false otherwise.
        bool IsSupported();

        // returns true if the IAP system is enabled.  returns false otherwise.
        bool IsEnabled();

        // returns true if the IAP system has been initialised ok, returns false otherwise
        bool IsInitialized();

        // purchase a SKU
        OnPurchaseCompleteDelegate CreatePurchaseCompleteDelegate();
        /// <summary>
        /// skuName is the same key used by IsSKUOwned, GetReciept and the price queries. The
        /// delegate can come from CreatePurchaseCompleteDelegate or be supplied directly.
        /// </summary>
        void PurchaseSKU(string skuName, OnPurchaseCompleteDelegate onPurchaseComplete);

        // returns a base 64 encoded string, which is the cryptographically signed receipt that validates the 
        // basic details about this purchase, such as the product purchased, the price paid and the transaction ID. 
        // NB a jailbroken device might be able to sign their own receipts, and thus faking a valid purchase of any product. 
        string GetReciept(string skuName);

        // informs the service that we have registered a purchase, so that the service can start to manage the purchase state
        // skuName  = the name of the sku we purchased
        // productId = the productId which we used to purchase the item
        // restore  = generally this is false, but will be true when this was a restored purchase
        void SERegisterPurchase(string skuName, string productID, bool restore);

        // returns true if the user owns the sku
        bool IsSKUOwned(string skuName);

        // call this if the user asks to restore purchases.
        void RestorePurchases(OnRestoreCompleteDelegate onRestoreComplete);

        // return the localused price of the sku as a string, denominated in the user's local currency
        string GetLocalizedPriceForSKU(string skuName);

        // gets the price of a SKU
        float GetPriceInLocalCurrency(string skuName);

        // get the currency code of a SKU
        string GetLocalCurrencyCode(string skuName);

    }

}
