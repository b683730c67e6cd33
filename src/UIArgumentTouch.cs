/*
 * Bundles an artificial touch with a separate 2D delta vector.
 */
using System;
using UnityEngine;
[Serializable]
public class UIArgumentTouch
{
	public UIArtificialTouch touch;
	
	public Vector2 delta;
	
	
	public UIArgumentTouch()
	{
	}
}
