/*
 * Holds the scene's purchase component, which is found lazily with FindObjectOfType and kept
 * across scene loads, together with a list of SKU names. Every store query and action method only
 * logs an error and returns a fixed default: false, null, 0 or nothing. Because IsInitialized
 * returns false, Update calls Init every frame. Init returns early while the device reports no
 * internet unless _forceInit is set; otherwise it logs and calls PopulateSKUList.
 */
using UnityEngine;
using System.Collections.Generic;



namespace mellaRa
{
    public class InAppPurchase : MonoBehaviour
    {
        /// <summary>
        /// When set in the inspector, Init runs even while Application.internetReachability reports
        /// no network.
        /// </summary>
        public bool				_forceInit = false;
        private List<SKU>		_SKUs = new List<SKU>();

        public delegate void	OnPurchaseCompleteDelegate( InAppPurchaseResult result );
        public delegate void	OnRestoreCompleteDelegate( bool result );

        private static InAppPurchase _instance = null;

        /// <summary>
        /// Searches the scene only while no instance is cached. If none is found it logs an error
        /// and returns null, and the next access searches again.
        /// </summary>
        public static InAppPurchase Instance
        {
            get 
            {
                if( _instance == null )
                {
					_instance = GameObject.FindObjectOfType( typeof( InAppPurchase ) ) as InAppPurchase;
                }
                if( _instance == null )
                {
                    Debug.LogError( "No InAppPurchase script exists!" );
                }
                return _instance; 
            }
        }

        /// <summary>
        /// Returns the list object itself, so changes a caller makes affect later lookups.
        /// </summary>
        public List<SKU> GetSKUs()
        {
            return _SKUs;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. The first match wins if names repeat, and a
        /// miss logs a message and returns null.
        /// </summary>
        public SKU GetSKUByName( string SKUName )
        {
            foreach( SKU sku in _SKUs )
            {
                if( SKUName == sku.name )
                {
                    return sku;
                }
            }
            Debug.Log( "No SKU with name ' " + SKUName + " ' " );
            return null;
        }

        /// <summary>
        /// DontDestroyOnLoad keeps this object, and so the cached Instance, alive across scene
        /// changes.
        /// </summary>
        void Start()
        {
            GameObject.DontDestroyOnLoad( gameObject );
        }

        void Update()
        {
            if( !IsInitialized() )
            {
                Init();
            }
        }

        private void Init()
        {
            if( Application.internetReachability == NetworkReachability.NotReachable &&
                !_forceInit )
            {
                return;
            }
            Debug.LogError( " InAppPurchaseImpl::Init() Not Implemented" );
            PopulateSKUList();
        }

        private void PopulateSKUList()
        {
            Debug.LogError( "InAppPurchaseImpl::PopulateSKUList() not implemented" );
        }

        public bool IsSupported()
        {
            Debug.LogError( " InAppPurchaseImpl::IsSupported() Not Implemented" );
            return false;
        }

        public bool IsEnabled()
        {
            Debug.LogError( " InAppPurchaseImpl::IsEnabled() Not Implemented" );
            return false;
        }

        public bool IsInitialized()
        {
            Debug.LogError( " InAppPurchaseImpl::IsInitialized() Not Implemented" );
            return false;
        }

        public  mellaRa.InAppPurchase.OnPurchaseCompleteDelegate CreatePurchaseCompleteDelegate()
        {
            Debug.LogError( " InAppPurchaseImpl::CreatePurchaseCompleteDelegate() Not Implemented" );
            return null;
        }

        public void PurchaseSKU( string skuName, OnPurchaseCompleteDelegate onPurchaseComplete )
        {
            Debug.LogError( " InAppPurchaseImpl::PurchaseSKU() Not Implemented" );
        }

        public string GetReceipt( string skuName )
        {
            Debug.LogError( " InAppPurchaseImpl::GetReciept() Not Implemented" );
            return null;
        }

        public void SERegisterPurchase( string skuName, string productID, bool restore )
        {
            Debug.LogError( " InAppPurchaseImpl::SERegisterPurchase() Not Implemented" );
        }

        public bool IsSKUOwned( string skuName )
        {
            Debug.LogError( " InAppPurchaseImpl::IsSKUOwned() Not Implemented" );
            return false;
        }

        public void RestorePurchases( OnRestoreCompleteDelegate onRestoreComplete )
        {
            Debug.LogError( " InAppPurchaseImpl::RestorePurchases() Not Implemented" );
        }

        public string GetLocalizedPriceForSKU( string skuName )
        {
            Debug.LogError( " InAppPurchaseImpl::GetLocalizedPriceForSKU() Not Implemented" );
            return null;
        }

        public float GetPriceInLocalCurrency( string skuName )
        {
            Debug.LogError( " InAppPurchaseImpl::GetPriceInLocalCurrency() Not Implemented" );
            return 0.0f;
        }

        public string GetLocalCurrencyCode( string skuName )
        {
            Debug.LogError( " InAppPurchaseImpl::GetLocalCurrencyCode() Not Implemented" );
            return null;
        }

        /// <summary>
        /// Name-only record, matched by name in GetSKUByName.
        /// </summary>
        public class SKU
        {
            public string name;
            public SKU( string skuName )
            {
                name = skuName;
            }
        }
    }
}
