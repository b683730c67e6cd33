/*
 * Serializable holder for the same kinds of values a Unity Touch carries, which code can fill in
 * directly.
 */
using System;
using UnityEngine;
[Serializable]
public class UIArtificialTouch
{
	public Vector2 deltaPosition;
	
	public float deltaTime;
	
	public int fingerId;
	
	public Vector2 position;
	
	public Vector2 rawPosition;
	
	public int tapCount;
	
	public Vector3 worldPosition;
	
	public TouchPhase phase;
	
	
	public UIArtificialTouch()
	{
	}
}
