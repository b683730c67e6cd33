/*
 * Provides the same lazy scene lookup and camera accessor for the UI camera holder. Instance logs
 * and returns null when the scene has none.
 */
using UnityEngine;

public class CameraInstance_UI : MonoBehaviour {

	private static CameraInstance_UI _instance;
	
	public static CameraInstance_UI Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<CameraInstance_UI> ();
			}
			
			if (_instance == null) {
				Debug.Log ("No CameraIInstance_UI Script in scene! tried to get an Instance of it");
			}
			
			return _instance;
		}
	}
	
	public Camera GetCamera ()
	{
		return gameObject.GetComponent<Camera> ();
	}
}
