/*
 * Carries one purchase record and forwards it once, through Send or, failing that, the finalizer,
 * to the analytics targets chosen at construction; only the Swrve target is ever set here.
 */
using UnityEngine;
using System;

namespace Utopia
{
	public class PurchaseEvent
	{
		/// <summary>
		/// Each target is a single high bit, so targets combine with |; the all value is both bits
		/// together.
		/// </summary>
		[Flags]
		public enum PurchaseEventTarget
		{
		    UT_PURCHASE_EVENT_SENDTO_SWRVE				= (unchecked((int)0x80000000)),
			UT_PURCHASE_EVENT_SENDTO_FACEBOOK			= 0x40000000,
			UT_ANALYTICS_SENDTO_ALL						= unchecked((int)0xC0000000)
		}

		private bool _hasBeenSent = false;
		private PurchaseEventTarget _target;
		private int _numPurchased;
		private float _price;
		private string _productID;
		private string _currencyCode;

	    public PurchaseEvent(int numPurchased, float price, string productID, string currencyCode )
		{
			_numPurchased = numPurchased;
			_price = price;
			_productID = productID;
			_currencyCode = currencyCode;

			_target = 0;

			if( SwrveInterface.IsActive() )
			{
				_target |= PurchaseEventTarget.UT_PURCHASE_EVENT_SENDTO_SWRVE;
			}
		}

		/// <summary>
		/// Sends an unsent event when the object is garbage collected.
		/// </summary>
		~PurchaseEvent()
		{
			if( _hasBeenSent == false )
			{
				Send();	
			}
	        
		}
		
		public void Send()
	    {            
	        Debug.Log ("Send Purchase Events...");
			// The _hasBeenSent latch makes repeated Send calls, including the finalizer's, do
			// nothing.
			if( _hasBeenSent )
			{
				return;
			}
			
			if( (_target & PurchaseEventTarget.UT_PURCHASE_EVENT_SENDTO_SWRVE) == PurchaseEventTarget.UT_PURCHASE_EVENT_SENDTO_SWRVE )
			{
			   Debug.Log ("Send Purchase Event To swrve...");
				SendSwrve();
			}

	        _hasBeenSent = true;
	    }

	    private void SendSwrve()
	    {
			Debug.Log ("Sending Purchase event to Swrve!");
		
			SwrveInterface.Iap(_numPurchased, _productID, _price, _currencyCode );
			
			_hasBeenSent = true;
	    }
	}
}
