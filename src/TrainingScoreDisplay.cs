/*
 * Shows a column of training score panels. The first update records each slot's local position. A
 * non-negative score just rewrites the first panel. A negative score writes a placeholder into the
 * last panel, then slides every other panel one slot along while the last panel jumps to the first
 * slot and grows to that slot's scale. Finally the list is rotated so that panel becomes index 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TrainingScoreDisplay : UIModule 
{
	public List<RectTransform> _scorePanels;
	/// <summary>
	/// This needs one scale per panel, and entry i is the resting scale of slot i.
	/// </summary>
	public List<Vector3> _panelScales = new List<Vector3>();

	List<Vector3> _panelPositions = new List<Vector3>();
	/// <summary>
	/// Positions are recorded only once, so they describe the slots, not particular panels.
	/// </summary>
	bool _panelPositionsRecorded = false;
	int _numPanels = 4;
	const float _cycleSpeed = 3.0f;

	void RecordPanelPositions()
	{
		if (_panelPositionsRecorded)
		{
			return;
		}

		// The default of 4 is replaced by the actual panel count here.
		_numPanels = _scorePanels.Count;
		for (int i = 0; i < _numPanels; i++)
		{
			_panelPositions.Add(_scorePanels[i].localPosition);
		}

		_panelPositionsRecorded = true;
	}
	
	public void UpdatePanels(int score, int difficulty, string minigameType, Color32 color)
	{
		RecordPanelPositions ();

		if (score < 0)
		{
			SetPanelText (_numPanels - 1, score, difficulty, minigameType, color);
			StartCoroutine (CyclePanelsCoroutine ());
		}
		else
		{
			SetPanelText (0, score, difficulty, minigameType, color);
		}
	}

	void SetPanelText(int index, int score, int difficulty, string minigameType, Color32 color)
	{
		if (score > -1)
		{
			// Each panel must have Score, Difficulty and Title children with Text components.
			_scorePanels [index].gameObject.transform.Find ("Score").gameObject.transform.GetComponent<Text> ().text = score.ToString () + " / 100";
		}
		else
		{
			_scorePanels [index].gameObject.transform.Find ("Score").gameObject.transform.GetComponent<Text> ().text = " -- / 100";
		}
		_scorePanels [index].gameObject.transform.Find ("Difficulty").gameObject.transform.GetComponent<Text> ().text = difficulty.ToString () + "%";
		_scorePanels [index].gameObject.transform.Find ("Title").gameObject.transform.GetComponent<Text> ().color = color;
		_scorePanels [index].gameObject.transform.Find ("Title").gameObject.transform.GetComponent<Text> ().text = minigameType;
	}

	IEnumerator CyclePanelsCoroutine()
	{
		float cycleT = 0.0f;
		// Start us out with an offscreen panel
		_scorePanels[_numPanels - 1].localPosition = _panelPositions[0]; 

		while (cycleT < 1.0f)
		{
			// At a speed of 3, a cycle takes about a third of a second. Vector3.Lerp clamps t, so
			// overshooting 1 on the last frame is harmless.
			cycleT += Time.deltaTime * _cycleSpeed;

			MoveAndScalePanels(cycleT);

			yield return null;
		}

		ReorderPanels();
	}

	void MoveAndScalePanels(float t)
	{
		for (int i = 0; i < _numPanels; i++)
		{
			// If we're processing the final panel, we want to scale it to the position of the first panel then 
			// swap the score/title/difficulty to be the current values
			if (i == _numPanels - 1)
			{
				_scorePanels[i].localScale = Vector3.Lerp(_panelScales[i], _panelScales[0], t);
			}
			else
			{
				// A panel whose x scale is zero or less keeps its scale and only moves.
				if (_scorePanels[i].localScale.x > 0.0f)
				{
					_scorePanels[i].localScale = Vector3.Lerp(_panelScales[i], _panelScales[i + 1], t);
				}

				_scorePanels[i].localPosition = Vector3.Lerp (_panelPositions[i], _panelPositions[i + 1], t);
			}
		}
	}

	void ReorderPanels()
	{
		// After the rotation, list indexes match slot positions again, ready for the next cycle.
		RectTransform panel = _scorePanels [_numPanels - 1];
		_scorePanels.Remove (panel);
		_scorePanels.Insert (0, panel);
	}
}
