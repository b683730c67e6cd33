/*
 * Connects the game's purchase interface to Unity IAP: Init reads the STExternalsConfig XML from
 * Resources, registers one non-consumable product built from its IAPDetails node and starts
 * UnityPurchasing, which later calls back OnInitialized or OnInitializeFailed. The store
 * controller and extension provider are static, so every instance shares them, and IsInitialized
 * turns true only after the OnInitialized callback. PurchaseSKU stores the caller's delegate and
 * raises a shared in-progress flag before InitiatePurchase; ProcessPurchase or OnPurchaseFailed
 * then reports the outcome, clears the delegate and lowers the flag. The price, currency, receipt
 * and ownership queries return empty or default values until initialization has finished.
 */
namespace Utopia
{
	using UnityEngine;
	using System.Xml.Linq;
	using System.Linq;
	using System;
	
	using UnityEngine.Purchasing;

	/// <summary>
	/// Unity IAP implementation of the In App Purchasing interface. Used to facilitate easier transition from one platform to another
	/// </summary>
	public class InAppPurchaseUnityIAP
					   :IInAppPurchase, IStoreListener
	{

		/// <summary>
		/// Set once UnityPurchasing.Initialize has been called and cleared by either initialization
		/// callback, so a second Init while waiting is ignored but a failed start can be retried.
		/// </summary>
		private static bool _initialisationKickedOff = false;
		/// <summary>
		/// Static, so at most one purchase runs across all instances; PurchaseSKU refuses new
		/// purchases while it is set, and the purchase callbacks clear it.
		/// </summary>
		private static bool _purchaseInProgress = false;
		/// <summary>
		/// Event name shared by the start, complete, cancelled, failed and restore analytics
		/// events, which differ by their Progress attribute.
		/// </summary>
		private static string _iapPurchaseEventName = "Utopia.IAP.Purchase";
        /// <summary>
        /// Per instance, unlike the in-progress flag: holds the caller's callback from PurchaseSKU
        /// until ProcessPurchase or OnPurchaseFailed invokes and clears it.
        /// </summary>
        private OnPurchaseCompleteDelegate _purchaseCompleteDelegate = null;
        /// <summary>
        /// Restore callback held until the Apple restore result arrives.
        /// </summary>
        private OnRestoreCompleteDelegate _onRestoreComplete = null;

        /// <summary>
        /// Both set only in OnInitialized; IsInitialized requires both to be non-null.
        /// </summary>
        private static IStoreController _storeController;
        private static IExtensionProvider _storeExtensionProvider;
		//standard onurchase delegate
		private static OnPurchaseCompleteDelegate _standardPurchaseCompleteDelegate;
		public InAppPurchaseUnityIAP()
		{

		}
		
		/// <summary>
		/// Init the In App Billing system
		/// </summary>
		public void Init(  )
		{
			//no need to init things a second time
			if( IsInitialized() || _initialisationKickedOff )
			{
				return;
			}
			
			// Built before the config is read, so when the config is missing nothing is
			// initialized and the kicked-off flag stays false, letting a later Init try again.
			var builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );
			
			// see if there are some config settings for the IAP
			XElement xDoc  = LoadXmlRoot( "STExternalsConfig" );
						
						
			if( xDoc == null )
			{
				UnityEngine.Debug.LogError("InAppPurchaseUnityIAP::Init failed to get build config");
				return ;
				
			}
			
			// Searched among all descendants of the root, not just direct children, so the node
			// may sit at any depth.
			XElement iapDetailsNode = GetFirstElementWithName(xDoc,"IAPDetails");
			
			
			if (iapDetailsNode != null ) {
				
				// Each attribute read here must exist: a missing one makes Attribute return null
				// and .Value throw a NullReferenceException before Initialize is reached.
				var skuID = iapDetailsNode.Attribute("SKUID").Value;
				
				
				
				
				var storeName = iapDetailsNode.Attribute("ActiveStoreName").Value;
				
				
				
				// Registers the product under the cross-store ID UnlockAllChaptes, mapping the
				// configured store-specific SKU to the configured store name; OnInitialized looks
				// up the price by that same ID.
				builder.AddProduct("UnlockAllChaptes", ProductType.NonConsumable, new IDs() {
        					{ skuID, storeName }
    			});
				
				// The public key is set only when the configured store name is exactly GooglePlay,
				// and only then is the third attribute required.
				if( storeName == "GooglePlay" )
				{
					var publicKey = iapDetailsNode.Attribute("GooglePlayPublicKey").Value;
					var google = builder.Configure<IGooglePlayConfiguration>();
        			google.SetPublicKey( publicKey );
				}
				
			} else {
				UnityEngine.Debug.LogError("InAppPurchaseUnityIAP::Init failed to get iap details from build config");
				return ;
			}
			
			// Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed,
			// so IsInitialized is still false when Init returns.
			UnityPurchasing.Initialize (this, builder);
			_initialisationKickedOff = true;
		}
		
		/// <summary>
		/// Returns null, after logging, when no TextAsset exists at the Resources path; malformed
		/// XML makes XElement.Parse throw instead.
		/// </summary>
		private static XElement LoadXmlRoot( string path )
		{
			var file = Resources.Load<TextAsset>(path);
			
			if( file == null )
			{
				Debug.LogError( "InAppPurchaseUnityIAP::Init Failed to load XML file : " + path );
				
				return null;
			}
			
			return XElement.Parse( file.text );
		}

		private static XElement GetFirstElementWithName (XElement rootElement, string name)
		{
			
			// Compares LocalName, so a namespace on the element does not stop a match; the root
			// element itself is not among Descendants.
			var elementswithname = from x in rootElement.Descendants() where x.Name.LocalName == name select x;
			
			// A query expression never yields null, so only the count test decides; the first
			// match in document order is returned.
			if (elementswithname == null || elementswithname.Count() == 0) {
				return null;	
			} else {
				return elementswithname.First();
			}
			
		}
		
		/// <summary>
		/// Returns whether or not the platform supports IAP, eg. IAP might not work in editor
		/// </summary>
		public bool IsSupported(  )
		{
			// Unconditionally true; IsEnabled below does the same.
			return true;
		}
		
		/// <summary>
		/// Whether or not the platform has IAP enabled and bills ready to use
		/// </summary>
		public bool IsEnabled(  )
		{
			return true;
		}
		
		/// <summary>
		/// Whether or not the store controller and extensions have been initialized.
		/// </summary>
		public bool IsInitialized(  )
		{
			return _storeController != null && _storeExtensionProvider != null;
		}

		/// <summary>
		/// Returns a delegate that ignores its result, usable where a non-null callback is wanted.
		/// </summary>
		public OnPurchaseCompleteDelegate CreatePurchaseCompleteDelegate()
		{
			return delegate(InAppPurchaseResult result) {  };
		}
		
		/// <summary>
		/// Kicks off the purchase process with a SKU ID (as opposed to the Product ID which must be in the args)
		/// </summary>
		/// <param name="skuName">Unique name/ID for the SKU</param>
		/// <param name="onPurchaseComplete">Method to invoke when the purchase proccess is done</param>
		public void PurchaseSKU( string skuName, OnPurchaseCompleteDelegate onPurchaseComplete )
		{
			// Checks run in the order connectivity, initialization, busy; each failure calls the
			// callback with FAILED before returning, so callers must handle a callback that fires
			// before PurchaseSKU returns. The NoConnectionWarning object is created by name and
			// handed to TouchController.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				var item = st.Utils.Instantiate("NoConnectionWarning");
				TouchController.Instance.DisableAllTouchesWhileActive(item,false);
				
				Debug.Log( "InAppPurchaseUnityIAP - PurchaseSKU() - trying to make a purchase without internet access!");
				if( onPurchaseComplete != null )
				{
					onPurchaseComplete( InAppPurchaseResult.UT_IN_APP_PURCHASE_RESULT_FAILED );
				}
				
				return;
			}
			
			if( !IsInitialized() )
			{
				Debug.Log( "InAppPurchaseUnityIAP - PurchaseSKU() - not initialized or not biller ready" );
				
				if( onPurchaseComplete != null )
				{
					onPurchaseComplete( InAppPurchaseResult.UT_IN_APP_PURCHASE_RESULT_FAILED );
						
				}
				
				// Only the not-initialized case reports a failed start to PR_Localytics.
				PR_Localytics.Instance.PuchaseAttemptCouldNotStart();
				
				return;
			}
			
			if( _purchaseInProgress )
			{
				
				Debug.Log( "InAppPurchaseUnityIAP - PurchaseSKU() - purchase already in progress" );
				
				if( onPurchaseComplete != null )
				{
					onPurchaseComplete( InAppPurchaseResult.UT_IN_APP_PURCHASE_RESULT_FAILED );	
				}
				
				return;
			}

			// Otherwise ...

			Product product = _storeController.products.WithID(skuName);

			// An unknown ID or a product the store marks unavailable fails at once with FAILED and
			// leaves the in-progress flag untouched.
			if( product != null && product.availableToPurchase)
			{
				if( onPurchaseComplete != null )
				{
					// A null callback leaves any stored delegate unchanged.
					_purchaseCompleteDelegate = onPurchaseComplete;
				}

				// Raised before the purchase is started, so any further PurchaseSKU call is
				// rejected until ProcessPurchase or OnPurchaseFailed lowers it.
				_purchaseInProgress = true;
				
				var initEvent = new STAnalyticsEvent( _iapPurchaseEventName );
				initEvent.Add("Progress", "Start" );
				initEvent.Send();

				PR_Localytics.Instance.PuchaseAttemptStarted(skuName);
				
				
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				_storeController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log( "InAppPurchaseUnityIAP::BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				if( onPurchaseComplete != null )
				{
					onPurchaseComplete( InAppPurchaseResult.UT_IN_APP_PURCHASE_RESULT_FAILED );	
				}
			}

		}
		
		/// <summary>
		/// Returns the platform receipt for a specific product based on it's SKUName
		/// </summary>
		public string GetReciept( string skuName )
		{
			// Returns an empty string both when not initialized and when the product is unknown or
			// has no receipt, so an empty result does not tell these apart.
			if( !IsInitialized() )
			{
				Debug.Log( "InAppPurchaseUnityIAP - GetReciept() - not initialized" );
				return string.Empty;
			}

			Product product = _storeController.products.WithID(skuName); 

			if( product != null && product.receipt != null )
			{	
				return product.receipt;
			}
			
			Debug.Log( "InAppPurchaseUnityIAP - GetReciept() - Couldn't find product for sku: " + skuName );

			return string.Empty;
		}

       public void SERegisterPurchase(string skuName, string productID, bool restore)
		{
			return;
		}
		
		
		
		/// <summary>
		/// Whether or not the product has been purcahse (receipt returned from platform IAP)
		/// </summary>
		/// <param name="skuName">Unique ident for the product</param>
		public bool IsSKUOwned( string skuName )
		{
			if( !IsInitialized() )
			{
				return false;
			}
			
			Product product = _storeController.products.WithID(skuName);
			
			if( product != null )
			{
				// Ownership means the product carries a receipt from the store; an unknown SKU
				// counts as not owned.
				return product.hasReceipt;	
			}
			
			Debug.Log( "InAppPurchaseUnityIAP - IsSKUOwned() - Couldn't find product for sku: " + skuName );
			
			return false;
		}
		
		public string GetLocalizedPriceForSKU (string skuName)
		{
			if (!IsInitialized ()) {
				return string.Empty;
			}
		
			Product product = _storeController.products.WithID(skuName);
			
			if( product != null )
			{
				// The store's preformatted price text; empty until initialized or for an unknown
				// SKU.
				return product.metadata.localizedPriceString;	
			}
			
			Debug.Log( "InAppPurchaseUnityIAP - GetLocalizedPriceForSKU() - Couldn't find product for sku: " + skuName );
			return string.Empty;
			
		}

		/// <summary>
		/// Failures differ by value: 0 when not initialized, -1 for an unknown SKU; the store's
		/// decimal price is narrowed to float.
		/// </summary>
		public float GetPriceInLocalCurrency(string skuName )
		{
			if (!IsInitialized ()) {
				return 0.0f;
			}
			
			Product product = _storeController.products.WithID(skuName);
			
			if( product != null )
			{
				return (float)product.metadata.localizedPrice;	
			}
			
			Debug.Log( "InAppPurchaseUnityIAP - GetLocalizedPriceForSKU() - Couldn't find product for sku: " + skuName );
			return -1.0f;
		}
		
		public string GetLocalCurrencyCode(string skuName)
		{
			if (!IsInitialized ()) {
				return string.Empty;
			}
			
			Product product = _storeController.products.WithID(skuName);
			
 			if( product != null )
			{
				// ISO currency code from the store metadata, or an empty string on either failure.
				return product.metadata.isoCurrencyCode;
			}
			
			Debug.Log( "InAppPurchaseUnityIAP - GetLocalizedPriceForSKU() - Couldn't find product for sku: " + skuName );
			return string.Empty;
		}
        public void RestorePurchases(OnRestoreCompleteDelegate onRestoreComplete)
        {
            // Returns without calling the callback when not initialized, so a caller waiting on it
            // gets no answer.
            if (!IsInitialized())
            {
                return;
            }
            // A null argument keeps whichever callback was stored before.
            if (onRestoreComplete != null) _onRestoreComplete = onRestoreComplete;
            // One analytics event object is created here and captured by the restore lambda, which
            // adds its Progress value once the result is known.
            var initEvent = new STAnalyticsEvent( _iapPurchaseEventName );

            if(!IsInitialized())
            {
                Debug.Log("InAppPurchaseUnityIAP::RestorePurchases FAIL. Not initialized.");
                PR_Localytics.Instance.PuchaseAttemptRestore("Failed");
                initEvent.Add("Progress", "Failed");
                initEvent.Send();
                _onRestoreComplete(false);
                _onRestoreComplete = null;
            }

            else if( Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
			{
                // Restoring runs only on iPhone and macOS players, through the Apple store
                // extension; on other platforms the branch below only logs and the stored callback
                // is never invoked.
                Debug.Log("InAppPurchaseUnityIAP::RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases.
                apple.RestoreTransactions((result) => {
                    Debug.Log("InAppPurchaseUnityIAP::RestorePurchases: result type: " + result.GetType());
                    Debug.Log("InAppPurchaseUnityIAP::RestorePurchases: result: " + result);
                    // The callback is invoked before the analytics are sent and then cleared, so
                    // each stored callback runs at most once.
                    if (_onRestoreComplete != null) _onRestoreComplete(result);
                    _onRestoreComplete = null;

                    if (result)
                    {
                        PR_Localytics.Instance.PuchaseAttemptRestore("Succeeded");
                        initEvent.Add("Progress", "Restored");
                        initEvent.Send();
                    }
                    else
                    {
                        PR_Localytics.Instance.PuchaseAttemptRestore("Failed");
                        initEvent.Add("Progress", "Failed");
                        initEvent.Send();
                    }

                    Debug.Log("RestorePurchases Complete");
                });

            }
            else
			{
                Debug.Log("InAppPurchaseUnityIAP::RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);

			}
        }

        /// <summary>
        /// Called by Unity IAP once the store is ready; the two assignments make IsInitialized
        /// true.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _storeExtensionProvider = extensions;
            // Cleared so later Init calls return early through IsInitialized rather than the
            // kicked-off flag.
            _initialisationKickedOff = false;

            // Must follow the assignments above, because GetLocalizedPriceForSKU returns an empty
            // string until IsInitialized is true.
            PR_Localytics.Instance.SetPricingPayloadDimension(GetLocalizedPriceForSKU("UnlockAllChaptes"));
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
            // Clearing the flag lets a later Init call start initialization again.
            _initialisationKickedOff = false;
        }

        /// <summary>
        /// Reports success to any delegate stored by PurchaseSKU; the delegate is null when no
        /// PurchaseSKU call stored one, and the in-progress flag is lowered either way.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("Purhcase of item: " + args.purchasedProduct.definition.id +
                        " was completed");

			if (_purchaseCompleteDelegate != null) 
			{
				_purchaseCompleteDelegate( InAppPurchaseResult.UT_IN_APP_PURCHASE_RESULT_SUCCEEDED );
				_purchaseCompleteDelegate = null;
			}
			
			_purchaseInProgress = false;
			
			var initEvent = new STAnalyticsEvent( _iapPurchaseEventName );
			initEvent.Add("Progress", "Complete" );
			initEvent.Send();

            PR_Localytics.Instance.PuchaseAttemptSucceeded(args.purchasedProduct.definition.id);
            
            // Time to purchase is measured from the DateInitialized preference; when it is absent
            // an error event is sent instead. The stored string must parse as a date, or
            // Convert.ToDateTime throws a FormatException.
            if (PlayerPrefs.HasKey("DateInitialized"))
            {
                var initTime = System.Convert.ToDateTime(PlayerPrefs.GetString("DateInitialized"));
                
                // Both values span the same interval in different units: for a value stored 2 days
                // 3 hours ago, days is about 2.125 and minutes about 3060, measured in local time
                // through DateTime.Now.
                float days = GetDaysSince(initTime);
                float minutes = GetMinutesSince(initTime);
                
				var ev = new STAnalyticsEvent("timeuntilpurchase");
				ev.Add("minutesBefore", minutes );
				ev.Add("daysBefore", days );
				ev.Send();
            }
			else
			{
				var evError = new STAnalyticsEvent("error.no_install_time_set_before_purchase_succeed");
				evError.Send();
			}
            
            // Quantity is fixed at 1 and the decimal store price is narrowed to float; Send
            // forwards it to the targets chosen in the PurchaseEvent constructor.
            PurchaseEvent purchaseEvent = new PurchaseEvent(1, (float)args.purchasedProduct.metadata.localizedPrice, 
				args.purchasedProduct.definition.id,
                args.purchasedProduct.metadata.isoCurrencyCode);
            purchaseEvent.Send();
            
            // Complete tells Unity IAP the purchase is finished, so it is not delivered again as
            // pending.
            return PurchaseProcessingResult.Complete;
		}
		
		/// <summary>
		/// Both branches invoke and clear the stored delegate and lower the in-progress flag; they
		/// differ in the result passed, CANCELLED only for UserCancelled and FAILED for every other
		/// reason, and in the analytics sent.
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
			
			if( failureReason == PurchaseFailureReason.UserCancelled )
			{
				
				Debug.Log("InAppPurchaseUnityIAP::Purchase of item: " + product.definition.id +
							" was cancelled");
				
				if( _purchaseCompleteDelegate != null )
				{
					_purchaseCompleteDelegate( InAppPurchaseResult.UT_IN_APP_PURCHASE_RESULT_CANCELLED );	
					
				}
				
				_purchaseCompleteDelegate = null;
				_purchaseInProgress = false;
				
				var initEvent = new STAnalyticsEvent( _iapPurchaseEventName );
				initEvent.Add("Progress", "Cancelled" );
				initEvent.Send();

                PR_Localytics.Instance.PuchaseAttemptCancelled(product.definition.id);

			}
			else
			{
				Debug.Log("InAppPurchaseUnityIAP::Purchase of item: " + product.definition.id +
							" failed!");
				
				if( _purchaseCompleteDelegate != null )
				{
					_purchaseCompleteDelegate(  InAppPurchaseResult.UT_IN_APP_PURCHASE_RESULT_FAILED );	
				}
				
				_purchaseCompleteDelegate = null;
				
				_purchaseInProgress = false;
				
				var initEvent = new STAnalyticsEvent( _iapPurchaseEventName );
				initEvent.Add("Progress", "Failed" );
				// Only the failure event carries the SKU and the reason string.
				initEvent.Add("SKUID", product.definition.id);
				initEvent.Add("reason", failureReason.ToString() );
				initEvent.Send();
				
				PR_Localytics.Instance.PuchaseAttemptFailed(product.definition.id,failureReason.ToString());
			}
			
			_purchaseInProgress = false;

            Debug.Log(string.Format("InAppPurchaseUnityIAP::OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
		}		
		
		/// <summary>
		/// Fractional days or minutes from a past local time to now; negative if the time lies in
		/// the future.
		/// </summary>
		private float GetDaysSince(DateTime previousTime)
		{
			return (float)(System.DateTime.Now - previousTime).TotalDays;
		}
		
		private float GetMinutesSince(DateTime previousTime)
		{
			return (float)(System.DateTime.Now - previousTime).TotalMinutes;	
		}	
	}
}// namespace
