/*
 * Sets the UI camera as its associated camera and forwards each owned touch start to BattleMenu's
 * main-menu handler.
 */
using UnityEngine;

public class OnGoToMainMenuTapped : TouchBasic
{
	protected override void Start()
	{
		base.Start ();
		_associatedCamera = CameraInstance_UI.Instance.GetCamera ();
	}

	protected override void OnTouchBegan_Owned(TouchData data)
	{
		BattleMenu.Instance.OnGoToMainMenuTapped ();
	}
}
