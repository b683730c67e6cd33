/*
 * Spins the sky about its axis at a fixed 270 degree pitch and 10 degrees per second, one full
 * turn every 36 seconds.
 */
using UnityEngine;

public class SkySpinner : MonoBehaviour
{

	private float _t;

	//---------------------------------------------------------------------
	void Start()
	{

	}

	//---------------------------------------------------------------------
	void Update()
	{

		_t += Time.deltaTime;

		Quaternion quat = Quaternion.Euler(new Vector3(270.0f, (_t * 10.0f) % 360.0f, 0.0f));

		gameObject.transform.rotation = quat;


	}
}
