/*
 * Uses the UI camera and forwards each owned touch start to BattleMenu.OnPauseTapped, which
 * toggles the pause panel.
 */
using UnityEngine;

public class OnPauseTapped : TouchBasic
{
	protected override void Start()
	{
		base.Start ();
		_associatedCamera = CameraInstance_UI.Instance.GetCamera ();
	}

	protected override void OnTouchBegan_Owned(TouchData data)
	{
		BattleMenu.Instance.OnPauseTapped ();
	}
}
