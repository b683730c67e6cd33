using UnityEngine;

public class GizmoIcon : MonoBehaviour
{
	public string _textureName;

	// Draw at a specified position an image specified from a string
	void OnDrawGizmos()
	{
		//Draw the gizmo image.
		Gizmos.color = Color.red;
		// The icon is looked up by file name, and true lets it scale with camera distance.
		Gizmos.DrawIcon( transform.position, _textureName, true);
	}
}
