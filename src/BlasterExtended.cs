/*
 * Hides its object's renderer at Start, then shows or hides it on EnableBlasterExtended and
 * DisableBlasterExtended messages.
 */
using UnityEngine;

public class BlasterExtended : MonoBehaviour 
{
	private void Start() {
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	public void DisableBlasterExtended() {
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	public void EnableBlasterExtended() {
		gameObject.GetComponent<Renderer>().enabled = true;
	}
}
