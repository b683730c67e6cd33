/*
 * Reports a touch that starts on this object to the battle scene as a ranger choice.
 */
using UnityEngine;

public class OnRangerTapped : TouchBasic
{
	protected override void Start() {
		base.Start();
	}
	
	protected override void OnTouchBegan_Owned (TouchData data)
	{
		BattleScene.Instance.PlayerChoosesRanger(gameObject);
	}
}
