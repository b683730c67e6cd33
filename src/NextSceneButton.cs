/*
 * Moves the game to the next scene when this button claims a touch.
 */
using UnityEngine;

public class NextSceneButton : TouchBasic {
	

	//---------------------------------------------------------------------
	protected override void OnTouchBegan_Owned( TouchData data )
	{
		GameData.Instance.GoToNextScene();
	}
}
