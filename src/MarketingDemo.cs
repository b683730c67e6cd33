/*
 * Demo screen that sends a test analytics event or a test payment on a tap, shows a confirmation
 * label for about a second and then restores the prompt text. Update picks which one to send, each
 * send runs as a coroutine, and the two sending flags keep only one send running at a time; Start
 * only prepares the marketing message listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketingDemo : MonoBehaviour 
{
	public Text _logEventTextComponent;
	public Text _purchaseTextComponent;

	bool _eventSending = false;
	bool _purchaseSending = false;

	string _tapTextEvent = "Tap to\nlog event";
	string _tappedTextEvent = "Log event\nsent";

	string _tapTextPurchase = "Tap to log\npurchase";
	string _tappedTextPurchase = "Purchase\nevent sent";

	void Start () 
	{
		DemoMarketingMessageListenerImpl.Init();
	}
	
	void Update () 
	{
		if (Input.touches.Length > 0 || Input.GetButton("Fire1"))
		{
			// Both flags are checked, so taps are ignored until the running coroutine clears its
			// flag.
			if (!_eventSending && !_purchaseSending)
			{
				// A touch on the right half of the screen sends the custom event; a left-half
				// touch, or Fire1 with no touch, sends the payment.
				if (Input.touches.Length > 0 && Input.touches[0].position.x > Screen.width * 0.5f && !_eventSending)
				{
					_eventSending = true;
					StartCoroutine(SendDemoEvent());
				}
				else if(!_purchaseSending)
				{
					_purchaseSending = true;
					StartCoroutine(SendDemoPurchaseEvent());
				}
			}
		}
	}

	IEnumerator SendDemoPurchaseEvent()
	{
		_purchaseTextComponent.text = _tappedTextPurchase;

		STAnalyticsEvent.LogPayment("test_product", 1.0, "USD");

		float waitTime = 0f;
		
		// Adds up frame times until a second has passed, e.g. about 60 frames at 60 frames per
		// second, before the flag is cleared and taps count again.
		while (waitTime < 1.0f)
		{
			waitTime += Time.deltaTime;
			yield return null;
		}
		
		_purchaseSending = false;
		_purchaseTextComponent.text = _tapTextPurchase;
	}

	IEnumerator SendDemoEvent()
	{
		_logEventTextComponent.text = _tappedTextEvent;

		STAnalyticsEvent demoEvent = new STAnalyticsEvent("demo event");
		demoEvent.Add("demo_key", "demo_value");
		demoEvent.Send();
		
		float waitTime = 0f;
		
		while (waitTime < 1.0f)
		{
			waitTime += Time.deltaTime;
			yield return null;
		}
		
		_eventSending = false;
		_logEventTextComponent.text = _tapTextEvent;
	}
}
