/*
 * Drags the object in the constant-z plane through its position, following the touch ray. Touch
 * begin stores the offset from the hit point to the object and claims the touch; moves and the end
 * reapply it, so the grab point stays under the finger.
 */
using UnityEngine;

public class TouchDrag : TouchBasic 
{
	private Vector3 touchOffset;
	protected override void OnTouchBegan_Owned(TouchData data)
	{
		var plane = new Plane (Vector3.back, transform.position);
		float dist;
		if(plane.Raycast(data.ray, out dist))
		{
			var hit = data.ray.GetPoint(dist);
			// Example: object at (2, 0, 5) and hit at (1.5, 0, 5) give offset (0.5, 0, 0); a later
			// hit at (3, 1, 5) puts it at (3.5, 1, 5).
			touchOffset = transform.position - hit;
			
			data.isOwned = true;
		}
	}
	
	protected override void OnTouchMoved_Owned(TouchData data)
	{
		MoveObject(data);
	}
	
	protected override void OnTouchEnded_Owned(TouchData data)
	{
		MoveObject(data);
	}
	
	void MoveObject(TouchData data)
	{
		var plane = new Plane (Vector3.back, transform.position);
		float dist;
		if(plane.Raycast(data.ray, out dist))
		{
			var hit = data.ray.GetPoint(dist);
			transform.position = hit + touchOffset;
		}
	}
}
