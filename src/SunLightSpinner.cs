/*
 * Orbits this object around the world Y axis through the origin at 10 degrees per second, keeping
 * its distance and height.
 */
using UnityEngine;

public class SunLightSpinner : MonoBehaviour {
	

	//---------------------------------------------------------------------
	void Start () {
	
	}
	
	//---------------------------------------------------------------------
	void Update () {

		Vector3 pos = gameObject.transform.position;

		pos = Quaternion.Euler(0, Time.deltaTime * 10.0f, 0) * pos;
		gameObject.transform.position = pos;
	}
}
