/*
 * Toggles a stored IAP setting between the strings enabled and disabled in PlayerPrefs, then shows
 * the matching ButtonOn or ButtonOff child. A missing key counts as enabled, so the first press
 * stores disabled; the parents center reaches ChangeIAPEnabledStatus through BroadcastMessage.
 */
using UnityEngine;
public class PC_IAPButtonScript : MonoBehaviour 
{
	private string IAP_playerPref = "ST_IAP_ENABLED_STATUS";
	
	void Start()
	{
		UpdateButtonVisuals();
	}
	
	public void ChangeIAPEnabledStatus()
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
	
	public void UpdateButtonVisuals()
	{
		string currentStatus = PlayerPrefs.GetString(IAP_playerPref, "enabled");
		// Any stored value other than exactly enabled shows the off button.
		bool status = (currentStatus == "enabled");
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
