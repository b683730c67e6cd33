/*
 * Holds help text settings for the inspector, and has a context menu command that clears the
 * Locked flag.
 */
using UnityEngine;

public class CFX_InspectorHelp : MonoBehaviour {
	
	public bool Locked;
	public string Title;
	public string HelpText;
	public int MsgType;

	[ContextMenu("Unlock editing")]
	private void Unlock() {
		Locked = false;
	}
	
}
