/*
 * On the main menu, the Android back button ends the app by killing its own process after the base
 * handling runs.
 */
using UnityEngine;

public class AndroidMainMenuBackListener : TouchBasic {
		
	//---------------------------------------------------------------------
	protected override void OnAndroidBackEvent()
	{
		Debug.Log(" -- Player hit android back button on Main menu to exit application");

		base.OnAndroidBackEvent();

		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
}
