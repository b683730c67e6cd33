/*
 * Sways the camera's yaw between 150 and 210 degrees at a fixed 335 degree pitch, taking about 25
 * seconds per full sway.
 */
using UnityEngine;

public class CameraSpinner : MonoBehaviour {

	/// <summary>
	/// Starting at -6 gives sin(-1.5) ≈ -1, so the yaw begins near 150 degrees.
	/// </summary>
	private float _t = -6;

	//---------------------------------------------------------------------
	void Start () {
	
	}
	
	//---------------------------------------------------------------------
	void Update () {

		_t += Time.deltaTime;

		float yaw = 180.0f + (Mathf.Sin(_t*0.25f) * 30.0f);
		Quaternion quat = Quaternion.Euler(new Vector3(335.0f, yaw, 0.0f));

		gameObject.transform.rotation = quat;

	}
}
