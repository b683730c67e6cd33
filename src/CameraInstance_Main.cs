/*
 * Finds and caches the scene's CameraInstance_Main on first use, logging when there is none, and
 * hands out the Camera on its GameObject. CameraController takes its camera from here.
 */
using UnityEngine;

public class CameraInstance_Main : MonoBehaviour {
	
	private static CameraInstance_Main _instance;

	public static CameraInstance_Main Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<CameraInstance_Main> ();
			}
			
			if (_instance == null) {
				Debug.Log ("No CameraInstance_Main Script in scene! tried to get an Instance of it");
			}
			
			return _instance;
		}
	}
	
	public Camera GetCamera ()
	{
		return gameObject.GetComponent<Camera> ();
	}
}
