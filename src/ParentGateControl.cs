/*
 * Gate variant for the parents' area: after a pass it reports success, spawns the ParentCenter
 * prefab, hands it to TouchController, and destroys the gate.
 */
using UnityEngine;

public class ParentGateControl : GateControlBase {
	protected override void GatePassed() {
		// _isForIAP is never set here, so events report false.
		PR_Analytics.Instance.ParenGateEvent(true,_instructionChangesCount,_isForIAP);
		base.GatePassed();
		
		GameObject go = st.Utils.Instantiate("ParentCenter/ParentCenter");
		TouchController.Instance.DisableAllTouchesWhileActive(go, true);
		Destroy(transform.parent.gameObject);
	}

	protected override void SetInstruction(GateInstructionType instruction) {
		switch(instruction) {
		case GateInstructionType.Up:
			SetText("U_STR_PARENT_GATE_UP");
			break;
		case GateInstructionType.Down:
			SetText("U_STR_PARENT_GATE_DOWN");
			break;
		case GateInstructionType.Left:
			SetText("U_STR_PARENT_GATE_LEFT");
			break;
		case GateInstructionType.Right:
			SetText("U_STR_PARENT_GATE_RIGHT");
			break;
		}
	}
}
