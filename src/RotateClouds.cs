/*
 * Spins the object about its Y axis by speed degrees per second.
 */
using UnityEngine;

public class RotateClouds: MonoBehaviour {
	public float speed = 1.0f;

	void Update () 
	{
		transform.Rotate( new Vector3( 0, speed*Time.deltaTime, 0 ) );
	}
}
