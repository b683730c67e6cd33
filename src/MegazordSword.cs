/*
 * Hides the object's renderer at Start; EnableSword and DisableSword show and hide it again.
 */
using UnityEngine;

public class MegazordSword : MonoBehaviour 
{
	private void Start() {
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	public void DisableSword() {
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	public void EnableSword() {
		gameObject.GetComponent<Renderer>().enabled = true;
	}
}
