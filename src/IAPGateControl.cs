/*
 * Gate variant shown before purchases: it flags its analytics events as purchase-related and
 * closes the whole gate after a pass.
 */
using UnityEngine;

public class IAPGateControl : GateControlBase {
	protected override void Start() {
		base.Start();
		// Set after base.Start; the flag is read only in Exit and GatePassed, which come later.
		_isForIAP = true;
	}
	
	protected override void GatePassed() {
		PR_Analytics.Instance.ParenGateEvent(true,_instructionChangesCount,_isForIAP);
		base.GatePassed();
		
		Destroy(transform.parent.gameObject);
	}

	protected override void SetInstruction(GateInstructionType instruction) {
		switch(instruction) {
		case GateInstructionType.Up:
			SetText("U_STR_FREEMIUM_APP_UPSELL_UP");
			break;
		case GateInstructionType.Down:
			SetText("U_STR_FREEMIUM_APP_UPSELL_DOWN");
			break;
		case GateInstructionType.Left:
			SetText("U_STR_FREEMIUM_APP_UPSELL_LEFT");
			break;
		case GateInstructionType.Right:
			SetText("U_STR_FREEMIUM_APP_UPSELL_RIGHT");
			break;
		}
	}
}
