/*
 * Touch button that gives touch feedback and writes its _TEMP_moveValue into RangerTurn's move
 * choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseMoveButton : TouchBasic
{
	public GameObject _move;
	public int _TEMP_moveValue;

	protected override void OnTouchBegan_Owned(TouchData data)
	{
		AppController.Instance.TouchFeedback();
		RangerTurn.Instance._moveChoice = _TEMP_moveValue;
	}
}
