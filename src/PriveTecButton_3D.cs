/*
 * A 3D button that bounces and pulses a child "Glow" object after bounce() is called. Update
 * advances both animations. A touch sets the stop flags, and each animation then ends at its next
 * low point. A coroutine checks a preference every second; while it is disabled, Update does
 * nothing, the button returns to its start position and the glow is hidden. A touch either opens
 * the first feed inbox campaign or, failing that, shows the bookshelf.
 */
using UnityEngine;
using System.Collections;

public class PriveTecButton_3D : TouchBasic 
{
	private bool _isBouncing; //true if we're bouncing.
	private bool _stopBouncing; //true if we want to stop bouncing.
	private float _bounceT; //Our bounce parameter.
	private float _maxBounceHeight;
	private Vector3 _startPosition;
	
	private bool _isGlowing; //true if we're glowing.
	private bool _stopGlowing; //true if we want to stop glowing.
	private float _glowT;
	private GameObject _glowGO;

	private GameObject _spinner;

	//Externally called functions
	public void bounce()
	{
		_isBouncing = true;
		_isGlowing = true;
	}

	public void activateButton() 
	{
		 GetComponent<Renderer>().enabled = true;
	}

	public void SetText(string newText)
	{
		transform.Find("MoreFrom").GetComponent<DynamicText>().SetText(newText);
	}
	//---------------------------
	private bool _areMoreAppsEnabled = true;

	protected override void Start()
	{
		base.Start();
		_startPosition = this.transform.position;
		// Example: a local y scale of 2 gives a highest lift of 0.6.
		_maxBounceHeight = this.transform.localScale.y * 0.3f;
		_glowGO = transform.Find("Glow").gameObject;
		st.Utils.SetAlpha( _glowGO, 0.0f, false );

		StartCoroutine(PollForEnabledChange());
	}

	/// <summary>
	/// Resets the position and the glow each second while disabled, because Update skips all
	/// animation in that state.
	/// </summary>
	private IEnumerator PollForEnabledChange()
	{
		while(true)
		{
			_areMoreAppsEnabled = st.PrivetecPrefs.IsEnabled(st.PrefTypes.ST_MORE_APPS_STATUS, st.PrefSettings.ENABLED);
			if (_areMoreAppsEnabled == false)
			{
				this.transform.position = _startPosition;
				st.Utils.SetAlpha(_glowGO, 0.0f, false );
			}

			yield return new WaitForSeconds(1.0f);
		}
	}
			
	protected override void OnTouchBegan_Owned( TouchData data )
	{
		Debug.Log("&&&&&&&&&&&&&&& OnTouchBegan_Owned");

		AppController.Instance.TouchFeedback( true );

		// When disabled, a touch only shows a message and leaves the bounce and glow flags as they
		// are.
		if(_areMoreAppsEnabled == false)
		{
			UIManager.Instance.CreateMessageBox("U_STR_MORE_APPS_DISABLED_SETTINGS_MESSAGE", null);
			return;
		}

		_stopBouncing = true;
		_stopGlowing = true;

		//fetch the inbox campaign
		bool inboxAvailable = false;
		var os = SystemInfo.operatingSystem;
		// The inbox is treated as unavailable when the OS string contains " 4.".
		inboxAvailable = !os.Contains(" 4.");

		LocalyticsUnity.InboxCampaign campaign = null;
		// Takes the first non-null campaign of type Feed.
		foreach(var camp in LocalyticsUnity.InboxCampaign.InboxCampaigns)
		{
			if (camp != null && camp.CampaignType == LocalyticsUnity.InboxCampaign.InboxCampaignType.Feed)
			{
				campaign = camp;
				break;
			}
		}

		// The spinner is created in both branches, but it is closed here only in the bookshelf
		// branch.
		_spinner = UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/NetworkConnectionSpinner");
		_spinner.name = "NetworkConnectionSpinner";

		if (inboxAvailable && campaign != null)
		{
			LocalyticsUnity.Localytics.ShowInboxCampaign(campaign.CampaignID);
		}
		else
		{
			this.gameObject.SendMessage("buttonClicked");

			GameObject shelf = st.Utils.Instantiate("Bookshelf/BookShelfUnityUI");
			_spinner.GetComponent<NetworkConnectionSpinner>().ExitPanel();

			TouchController.Instance.DisableAllTouchesWhileActive(shelf, false);

			PR_Analytics.Instance.BookshelfShown();
		}
	}

	private void Update()
	{
		if (!_areMoreAppsEnabled)
			return;

		if(_isBouncing)
		{
			// _bounceT grows by 1.6 per second, and |sin(πt)| peaks once per unit, so each hop
			// takes about 0.625 s.
			_bounceT += Time.deltaTime * 1.6f;
			float bounceAmt = Mathf.Abs( Mathf.Sin( _bounceT*Mathf.PI ) );
			// fade falls from about 1 to 0 as t%5 goes from 0 to 3, then stays 0 until 5. Example:
			// at t=2.9, fade is 0.1×0.333≈0.033, which is at most 0.05, so a pending stop ends the
			// bounce.
			float fade = Mathf.Min(Mathf.Max(0.0f, 3.0f-_bounceT%5.0f), 3.0f) * 0.333f;
			if(_stopBouncing && fade <= 0.05f)
			{
				_isBouncing = false;
				_bounceT = 0.0f;
				fade = 0.0f;
			}

			bounceAmt *= fade * _maxBounceHeight;
			this.transform.position = _startPosition + new Vector3(0.0f, bounceAmt, 0.0f);
		}

		if(_isGlowing)
		{
			// One glow cycle lasts 1/0.3 ≈ 3.3 s. After a stop request it ends once the alpha
			// falls to 0.1 or lower.
			_glowT += Time.deltaTime * 0.3f;
			float glowAmt = Mathf.Abs( Mathf.Sin( _glowT*Mathf.PI ) );
			if(_stopGlowing && glowAmt <= 0.1f)
			{
				_isGlowing = false;
				_glowT = 0.0f;
				glowAmt = 0.0f;
			}
			st.Utils.SetAlpha(_glowGO, glowAmt, false );
		}
	}
}
