using UnityEngine;

/// <summary>
/// Rotates by rotationSpeed degrees every frame, so speed depends on frame rate.
/// </summary>
public class SpinnerRotater : MonoBehaviour 
{
	public float rotationSpeed;

	// Update is called once per frame
	void Update () {
		transform.Rotate( new Vector3( 0.0f, 0.0f, rotationSpeed ) );
	}
}
