/*
 * Tracks, for up to ten tutorial types indexed by enum value, whether each was played, its recent
 * scores and a replay threshold, and saves through SaveLoad after each change. A tutorial becomes
 * due again when the average of its newest threshold-many scores falls below 0.2. The combo
 * tutorial also becomes due after a run of battles without a combo; its threshold grows by 2 each
 * time until it passes 7, and then that tracking stops.
 */
using UnityEngine;

[System.Serializable]
public class TutorialProgress
{
	const float minimumScoreForTutorialRepeat = 0.2f;
	const int maxTutorials = 10;
	bool[] tutorialWasPlayed;
	PreviousScores[] scores;
	int[] replayTutorialThreshold;
	int numBattlesSinceCombo;
	bool stopPlayingComboTutorial;

	public TutorialProgress ()
	{
		// Passing false means constructing an instance doesn't save.
		ResetAllTutorials (false);
	}

	public void UpdateScore (TutorialType tutorialType, float score)
	{
		// The new score is stored before averaging, so it counts. With threshold 2, scores 0.1
		// then 0.2 average 0.15, which is below 0.2, so the tutorial is marked unplayed.
		scores[(int)tutorialType].AddScore (score);
		int numPreviousScore = replayTutorialThreshold[(int)tutorialType];
		float averageResultForScore = scores[(int)tutorialType].GetAverage (numPreviousScore);

		if (averageResultForScore < minimumScoreForTutorialRepeat) {
			tutorialWasPlayed[(int)tutorialType] = false;
		}

		SaveLoad.Save();
	}

	public void UpdateBattlesSinceCombo (bool comboUsed)
	{
		// Once stopped, this method neither changes state nor saves.
		if (stopPlayingComboTutorial)
			return;

		if (comboUsed) {
			numBattlesSinceCombo = 0;
		} else {
			numBattlesSinceCombo++;
			// Starting from 3: three comboless battles raise the threshold to 5, then five more
			// raise it to 7, then seven more raise it to 9, which passes 7 and stops tracking. The
			// tutorial is marked unplayed each of those three times.
			if (numBattlesSinceCombo >= replayTutorialThreshold[(int)TutorialType.TUT_COMBO]) {
				int maxThreshold = 7;
				int incrementAmount = 2;
				numBattlesSinceCombo = 0;
				replayTutorialThreshold[(int)TutorialType.TUT_COMBO] += incrementAmount;
				if (replayTutorialThreshold[(int)TutorialType.TUT_COMBO] > maxThreshold)
					stopPlayingComboTutorial = true;
				tutorialWasPlayed[(int)TutorialType.TUT_COMBO] = false;
			}
		}

		SaveLoad.Save();
	}

	public void SetTutorialPlayed (TutorialType tutorialType)
	{
		tutorialWasPlayed[(int)tutorialType] = true;
		SaveLoad.Save();
	}

	public void TEMP_ResetTutorial (TutorialType tutorialType)
	{
		tutorialWasPlayed[(int)tutorialType] = false;
		scores[(int)tutorialType] = new PreviousScores ();
		replayTutorialThreshold[(int)tutorialType] = 2;

		//Combo tut is special
		if (tutorialType == TutorialType.TUT_COMBO) {
			replayTutorialThreshold[(int)tutorialType] = 3;
			numBattlesSinceCombo = 0;
			stopPlayingComboTutorial = false;
		}

		SaveLoad.Save();
	}

	public void ResetAllTutorials (bool save = true)
	{
		tutorialWasPlayed = new bool[maxTutorials];
		scores = new PreviousScores[maxTutorials];
		replayTutorialThreshold = new int[maxTutorials];
		for (int i = 0; i < maxTutorials; i++) {
			tutorialWasPlayed[i] = false;
			scores[i] = new PreviousScores ();
			replayTutorialThreshold[i] = 2;
		}
		// The combo tutorial starts at 3; every other type starts at 2.
		replayTutorialThreshold[(int)TutorialType.TUT_COMBO] = 3;
		numBattlesSinceCombo = 0;
		stopPlayingComboTutorial = false;
		if(save)
			SaveLoad.Save ();
	}

	public bool ShouldPlayTutorial (TutorialType tutorialType)
	{
		return !tutorialWasPlayed[(int)tutorialType];
	}
}
