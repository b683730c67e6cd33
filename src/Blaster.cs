/*
 * Keeps its object's renderer hidden from Start until an EnableBlaster message shows it again.
 */
using UnityEngine;

public class Blaster : MonoBehaviour 
{
	private void Start() {
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	public void DisableBlaster() {
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	public void EnableBlaster() {
		gameObject.GetComponent<Renderer>().enabled = true;
	}
}
