/*
 * Uses the UI camera and forwards each owned touch start to BattleMenu.OnReplayTapped, which
 * restarts the battle.
 */
using UnityEngine;

public class OnReplayTapped : TouchBasic
{
	protected override void Start()
	{
		base.Start ();
		_associatedCamera = CameraInstance_UI.Instance.GetCamera ();
	}

	protected override void OnTouchBegan_Owned(TouchData data)
	{
		BattleMenu.Instance.OnReplayTapped ();
	}
}
