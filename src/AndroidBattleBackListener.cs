/*
 * Handles the Android back button in battle. When touch is paused, it restores time scale to 1,
 * which Unity keeps across scene loads, and returns to the main menu; otherwise it opens the pause
 * menu.
 */
using UnityEngine;

public class AndroidBattleBackListener : TouchBasic {

	//---------------------------------------------------------------------
	protected override void OnAndroidBackEvent()
	{
		base.OnAndroidBackEvent();

		if (TouchController.Instance.GetTouchState() == TouchController.TouchState.PAUSED)
		{
			Debug.Log(" -- Player hit android back button in battle when paused to exitToMainMenu");

			Time.timeScale = 1.0f;

			AppController.Instance.GoToMainMenu();
		}
		else
		{
			Debug.Log(" -- Player hit android back button in battle to pause");

			BattleMenu.Instance.OnPauseTapped();

		}
	}
}
