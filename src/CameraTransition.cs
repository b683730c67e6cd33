/*
 * Data holders that pair a camera position and look-at target with a transition time.
 */
using UnityEngine;

public class CameraView
{
	public Vector3 lookAtTarget;
	public Vector3 position;
}

public class CameraTransition
{
	public CameraView view;
	public float transitionTime;
}
