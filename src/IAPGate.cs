/*
 * A parent gate whose pass logs analytics with the final flag true, starts the unlock-all purchase
 * and then closes.
 */
using UnityEngine;

public class IAPGate : ParentGate {

	protected override void GatePassed()
	{
		AppController.Instance.TouchFeedback( true );
		if( _verboseOutput ) { Debug.Log ("Passed Parent Gate"); }

		PR_Analytics.Instance.ParenGateEvent( true, _instructionChangesCount, true );

		UIInAppPurchaseUtils.Instance.PurchaseIAP( "UnlockAllChaptes" );

		ExitPanel();
	}
}
