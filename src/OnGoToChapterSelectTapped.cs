/*
 * Forwards a touch that begins on this object to the battle menu's main-menu handler, with the UI
 * camera set as its associated camera.
 */
using UnityEngine;

public class OnGoToChapterSelectTapped : TouchBasic 
{
	protected override void Start ()
	{
		base.Start ();
		
		_associatedCamera = CameraInstance_UI.Instance.GetCamera ();
	}
	
	
	protected override void OnTouchBegan_Owned(TouchData data)
	{
		BattleMenu.Instance.OnGoToMainMenuTapped ();
	}
		
}
