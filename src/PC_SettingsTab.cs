/*
 * The settings tab hides the haptics controls when vibration is unsupported and offers buttons
 * that reset tutorials and difficulty in the saved game data.
 */
using UnityEngine;

public class PC_SettingsTab : MonoBehaviour {

	public GameObject HapticTitle;
	public GameObject HapticButton;
	
	bool verboseOutput = false;

	void Start() {
		// This is checked only once at Start, so the controls stay hidden for as long as this tab
		// object lives.
		if (!AndroidHapticController.Instance.SupportsVibration ()) {
			HapticTitle.SetActive(false);
			HapticButton.SetActive(false);
		}
	}


	public void OnResetTutorialsPressed()
	{
		if( verboseOutput ) { Debug.Log ("OnResetTutorialsPressed");}
		GameData.Instance.data.tutorials.ResetAllTutorials( true );
	}

	public void OnResetDifficultyPressed()
	{
		if( verboseOutput ) { Debug.Log ("OnResetDifficultyPressed");}
		GameData.Instance.data.difficulty.ResetDifficulty();
	}
}
