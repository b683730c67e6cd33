/*
 * Moves the object around a circle in the XY plane at the center's depth, with t counted in turns.
 * At t 0 the object sits straight above the center, and at t 0.25 it sits to the right. Init
 * places it immediately.
 */
using UnityEngine;

public class TargetMovement_Circle : MonoBehaviour
{
	private Vector3 _center;
	private float _radius;
	private float _speed;
	
	private float _currentT;
	
	public void Init(Vector3 center, float radius, float startingT, float speed)
	{
		_center = center;
		_radius = radius;
		_currentT = startingT;
		_speed = speed;
		
		UpdatePositionOnCircle(_center, _radius, _currentT);
	}
	
	private void UpdatePositionOnCircle(Vector3 center, float radius, float t)
	{
		Vector3 vec;
		vec = new Vector3();
		vec.x = center.x + (radius * Mathf.Sin(t * 2.0f * Mathf.PI));
		vec.y = center.y + (radius * Mathf.Cos(t * 2.0f * Mathf.PI));
		vec.z = center.z;

		transform.position = vec;
	}
	
	
	void Update()
	{
		// At speed 1 this adds 0.05 turns per second, one lap every 20 seconds.
		_currentT += Time.deltaTime * _speed * 0.05f;
		
		UpdatePositionOnCircle(_center, _radius, _currentT);
	}
}
