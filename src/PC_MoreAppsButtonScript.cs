/*
 * Uses the same toggle pattern for the more-apps setting under its own PlayerPrefs key: a missing
 * key counts as enabled and any other value as off. Each change flips the stored string and swaps
 * which of ButtonOn or ButtonOff is active; the parents center calls it through BroadcastMessage.
 */
using UnityEngine;
public class PC_MoreAppsButtonScript : MonoBehaviour 
{
	private string IAP_playerPref = "ST_MORE_APPS_BUTTON_BUTTON_STATUS";
	
	void Start()
	{
		UpdateButtonVisuals();
	}
	
	public void ChangeMoreAppsEnabledStatus()
	{
		string currentStatus = PlayerPrefs.GetString(IAP_playerPref, "enabled");
		
		if( currentStatus == "enabled")
		{
			PlayerPrefs.SetString(IAP_playerPref, "disabled");
		}
		else
		{
			PlayerPrefs.SetString(IAP_playerPref, "enabled");
		}
		
		UpdateButtonVisuals();
	}
	
	private void UpdateButtonVisuals()
	{
		string currentStatus = PlayerPrefs.GetString(IAP_playerPref, "enabled");
		bool status = (currentStatus == "enabled");
		// Both children must exist by these exact names, or the lookup throws.
		GameObject btnOn = transform.FindChild("ButtonOn").gameObject;
		GameObject btnOff = transform.FindChild("ButtonOff").gameObject;
		if(status)
		{
			btnOn.SetActive(true);
			btnOff.SetActive(false);
		}
		else
		{
			btnOn.SetActive(false);
			btnOff.SetActive(true);
		}
	}
}
