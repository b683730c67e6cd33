/*
 * Fades an overlay image out and destroys its object once the alpha reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class PC_FadeOutOverlay : MonoBehaviour
{
	public Image _overlayImage;
	
	void Start()
	{
		
	}

	void Update()
	{
		Color overlayColor = _overlayImage.color;
		float alpha = overlayColor.a;

		// At three alpha units per second, a fully opaque overlay is gone in about a third of a
		// second.
		alpha -= Time.deltaTime * 3.0f;
		alpha = Mathf.Clamp( alpha, 0.0f, 1.0f );
		
		overlayColor.a = alpha;

		_overlayImage.color = overlayColor;

		if( alpha <= 0.0f )
		{
			Destroy( gameObject );
		}
	}
}
