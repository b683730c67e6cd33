/*
 * Forwards a touch hit on this object to the qteScript on its parent.
 */
using UnityEngine;

using st;

public class qteTouch : TouchBasic
{
	protected override void OnTouchBegan_Hit(TouchData data)
	{
		transform.parent.GetComponent<qteScript>().TargetTapped();
	}
}
