/*
 * The arena menu for choosing a mode. Each choice logs a navigation event, plays a voice-over and
 * opens that mode's menu panel. Closing the menu logs the last recorded navigation location before
 * the base close runs.
 */
using UnityEngine;

public class amTypeSelect : UIModule {

	public void OnTrainigModeSelected()
	{
		PR_Analytics.Instance.NavigationEvent( "ArenaMenu_Training" );
		PlayVO( "ST_TRAINING_MENU_PLAYED_INSTRUCTION_VO", "Audio/Arena/PR_VO_arena_trainingInstruction",
												 			"Audio/Arena/PR_VO_arena_enterTraining");
		UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amTrainingMode");
	}

	public void OnRangerChallengeSelected()
	{
		PR_Analytics.Instance.NavigationEvent( "ArenaMenu_RangerChallenge" );
		PlayVO( "ST_RANGER_CHALLENGE_MENU_PLAYED_INSTRUCTION_VO", "Audio/Arena/PR_VO_arena_rangerInstruction",
												 			"Audio/Arena/PR_VO_arena_enterRangerChallenges");
		UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amRangerChallengeMode");
	}

	public void OnMegazordChallengeSelected()
	{
		PR_Analytics.Instance.NavigationEvent( "ArenaMenu_MegazordChallenge" );
		PlayVO( "ST_MEGAZORD_CHALLENGE_MENU_PLAYED_INSTRUCTION_VO", "Audio/Arena/PR_VO_arena_megazordInstruction",
												 			"Audio/Arena/PR_VO_arena_enterMegazordChallenges");
		UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amMegazordChallengeMode");
	}

	public override void ExitPanel()
	{
		PR_Analytics.Instance.NavigationEvent( PR_Analytics.Instance.GetLastNavLocation() );
	    base.ExitPanel();
	}

	void PlayVO( string playerPrefString, string instructionVO, string introVO )
	{
		// The instruction clip is tried only while the PlayerPrefs flag is not 1; GetInt returns 0
		// for a missing key, so the first visit qualifies. The flag is set only when
		// VOManager.PlayVO returns true. Otherwise the intro clip plays, and the instruction clip
		// is tried again on the next visit.
		if ( PlayerPrefs.GetInt( playerPrefString ) != 1 && VOManager.Instance.PlayVO( instructionVO ) )
			{
				PlayerPrefs.SetInt( playerPrefString, 1 );
			}
			else
			{
				VOManager.Instance.PlayVO( introVO );
			}
	}
}
