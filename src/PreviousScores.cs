/*
 * Keeps the last eight scores, newest at index 0 and each slot starting at 1, and averages the
 * newest N of them.
 */
using UnityEngine;

[System.Serializable]
public class PreviousScores
{
	const float defaultScore = 1;
	const int maxStoredScores = 8;
	float[] scores;

	public PreviousScores ()
	{
		scores = new float[maxStoredScores];
		for (int i = 0; i < maxStoredScores; i++)
			scores[i] = defaultScore;
	}

	public float GetAverage (int numPreviousScore)
	{
		if (numPreviousScore <= 0)
			return defaultScore;
		// Counts above eight are capped. For example, GetAverage(20) averages all eight slots, and
		// zero or a negative count returns 1.
		int numPrevious = Mathf.Clamp (numPreviousScore, 0, maxStoredScores);
		float averageScore = 0;
		for (int i = 0; i < numPrevious; i++)
			averageScore += scores[i];

		return averageScore / numPrevious;
	}

	public void AddScore (float newScore)
	{
		// Every entry moves one slot older and the oldest is dropped, then the new score goes into
		// index 0.
		for (int i = maxStoredScores - 1; i > 0; i--)
			scores[i] = scores[i - 1];
		scores[0] = newScore;
	}
}
