/*
 * Spins a loading indicator's three children, found by name, at 70 degrees per second: Inner and
 * Outer turn one way and Middle turns the other.
 */
using UnityEngine;

public class LoadingGizmoColorAndRotation : MonoBehaviour
{
	Transform _innerTransform;
	Transform _outerTransform;
	Transform _middleTransform;
	bool _isInited;
	const float _speed = 70f;

	void Start ()
	{
		Init ();
	}

	/// <summary>
	/// The flag makes repeat calls skip the child lookups.
	/// </summary>
	void Init ()
	{
		if (_isInited)
			return;

		_isInited = true;
		_innerTransform = transform.Find ("Inner");
		_outerTransform = transform.Find ("Outer");
		_middleTransform = transform.Find ("Middle");
	}

	void Update ()
	{
		ApplyRotation (Time.deltaTime);
	}

	void ApplyRotation (float deltaT)
	{
		_innerTransform.Rotate (Vector3.back, _speed * deltaT);
		_outerTransform.Rotate (Vector3.back, _speed * deltaT);
		_middleTransform.Rotate (Vector3.forward, _speed * deltaT);
	}
}
