using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Asks for a marketing message at most once every 48 hours, and turns button replies of the form
/// COMMAND_ARGUMENT into actions.
/// </summary>
public class SwrveMessageHandler : MonoBehaviour {

	private const float _minHoursBetweenMessages = 48.0f;
	private const string _messageCommandGoToUrl = "URL";
	
	private const string _lastMessageDateTimeID = "LAST_MARKETING_MESSAGE_DATE_TIME";

	private float timeToMessage = 1.0f;

	private char[] _messageBreak = {'_'};

	//---------------------------------------------------------------------
	void Start () {

		// Created here, the interface becomes the listener the marketing message is handed to.
		new SwrveMessageInterface( this );

		bool shouldRequestSwrveMessage = false;

		DateTime lastMessageDateTime;
		var dateString = PlayerPrefs.GetString( _lastMessageDateTimeID, string.Empty );
		// A missing or unreadable stored date counts as never shown, so a message is requested.
		bool dateTimeParsed = DateTime.TryParse( dateString, out lastMessageDateTime );
		Debug.Log("Date Found: " + dateTimeParsed);

		if( dateTimeParsed==false )
		{
			shouldRequestSwrveMessage = true;
		}
		else
		{
			TimeSpan toleranceGap = TimeSpan.FromHours( _minHoursBetweenMessages );
			DateTime now = DateTime.Now;

			// Local time is used both when saving and here, so a device clock change can shorten
			// or stretch the gap.
			shouldRequestSwrveMessage = lastMessageDateTime < (now.Subtract( toleranceGap ));
			Debug.Log("min time before "+now.Subtract( toleranceGap ));
			Debug.Log("actual time before "+lastMessageDateTime);
		}

		// attempt to request a message from swrve
		if( shouldRequestSwrveMessage == true )
		{
			Debug.Log("trying to show message");
			StartCoroutine( WaitForMenuStart() );
		}
	}

	private IEnumerator WaitForMenuStart()
	{
		// Delays the request so the menu is up before a message can appear.
		yield return new WaitForSeconds( timeToMessage );
		STAnalyticsEvent.Send("STExternals.TryShowMessage");
	}

	//---------------------------------------------------------------------
	// Message is two parts separated by _
	private void ParseMessage( string message )
	{
		string[] messageParts = message.Split( _messageBreak, 2 );

		if( messageParts == null || messageParts.Length < 2 )
		{
			return;
		}

		string firstPart = messageParts[0];
		string secondPart = messageParts[1];

		switch( firstPart )
		{
		case _messageCommandGoToUrl:
			{
				Debug.Log("Go to URL: " + secondPart);

				// Ongoing touches are ended so a held finger cannot act on the gate as it opens.
				TouchController.Instance.ForceEndAllTouches();

				GameObject parentGate = UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/GoToUrlGate");
				if (parentGate == null)
				{
					Debug.LogError("Could not find parent gate.");
					break;
				}

				GoToUrlGate gateScript = parentGate.GetComponent<GoToUrlGate>();
				if (gateScript == null)
				{
					Debug.LogError("Could not get GoToUrlGate script from parent gate.");
					break;
				}

				// The link is only stored; it opens once the parent passes the gate.
				gateScript.SetTargetURL(secondPart);


				// report that we are going to a url
				STAnalyticsEvent.Send("STExternals.SuccessfullyFollowedURL");

			}
			break;
		}
	}

	//---------------------------------------------------------------------
	private void RecordMessageShown()
	{
		// Saved in the same local format that DateTime.TryParse reads back in Start.
		PlayerPrefs.SetString( _lastMessageDateTimeID, DateTime.Now.ToString() );
	}

	//---------------------------------------------------------------------
	public class SwrveMessageInterface : STMarketingMessageInterface
	{
		private SwrveMessageHandler _handler;
		private SwrveMessageDummyUI _swrveDummyUI;

		public SwrveMessageInterface( SwrveMessageHandler handler )
		{
			_handler = handler;
		}

		// The message was requested with links for among other things what to do when it is shown.
		public override void OnMessageShow(STMarketingMessage message)
		{
			// Recorded as soon as shown, so the 48 hour wait counts from display, not from
			// dismissal.
			_handler.RecordMessageShown();
			GameObject uiModule = UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/SwrveMessageDummyUI");
			if (uiModule == null)
			{
				Debug.LogError("Could not find dummy ui module.");
				return;
			}

			_swrveDummyUI = uiModule.GetComponent<SwrveMessageDummyUI>();
		}

		// ideally, we dismiss on this callback as right now after a button press our app can still receive dismiss message.
		public override void OnMessageShowing(STMarketingMessage message)
		{

			// Closes the message when the dummy UI module was dismissed by the UI manager.
			if( _swrveDummyUI != null && _swrveDummyUI.IsDismissedByUIManager() )
			{
				_swrveDummyUI.ExitPanel();
				message.Dismiss();
			}

		}

		// Message dismiss can be forced internally or triggered by a button 'close'
		public override void OnMessageDismiss(STMarketingMessage message) {
			if( _swrveDummyUI != null )
			{
				_swrveDummyUI.ExitPanel();
			}
			else
			{
				Debug.LogError("Dummy prefab has no UIModule");
			}
		}

		// to handle button behaviour
		public override void OnCustomButtonResponse(string message) {
			if( _swrveDummyUI != null )
			{
				_swrveDummyUI.ExitPanel();
			}
			else
			{
				Debug.LogError("Dummy prefab has no UIModule");
			}
			// The dummy UI closes before the reply is acted on, so a URL gate opens without it.
			_handler.ParseMessage( message );
		}
	}
}
