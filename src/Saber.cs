/*
 * Hides its renderer at Start and toggles it through the EnableSaber and DisableSaber methods.
 */
using UnityEngine;

public class Saber : MonoBehaviour 
{
	private void Start() {
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	public void DisableSaber() {
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	public void EnableSaber() {
		gameObject.GetComponent<Renderer>().enabled = true;
	}
}
