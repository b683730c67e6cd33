/*
 * Keeps a shadow on the ground under a foot, fading and shrinking it as the foot rises. Init must
 * run before Update does anything, and a fade coroutine lowers an alpha multiplier and then
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

public class FootShadow : MonoBehaviour
{
	private Transform _footTransform = null;
	private Material _thisMaterial = null;

	private bool _isInited = false;

	private float _shadowAlpha = 0;
	private Color _shadowColor = Color.white;
	private Vector3 _shadowScale = new Vector3();

	private float _shadowAlphaMultiplier = 1;

	public void Init(Transform footTransform)
	{
		_footTransform = footTransform;
		_thisMaterial = GetComponent<Renderer>().material;

		_isInited = true;

		Update();
	}

	void Update()
	{
		if(!_isInited){
			return;
		}

		Vector3 pos = _footTransform.position;

		//Store the foot's height in y, and reset pos to ground
		float yPos = pos.y;
		// Height drives both values below: alpha is 1 - clamp(2y), so a foot at 0.25 gives 0.5 and
		// one at 0.5 or above gives 0, while scale goes from 0.5 on the ground to 0.8, or 0.65 at
		// 0.25.
		pos.y = 0;
		transform.position = pos;

		//Alpha
		_shadowAlpha = 1 - Mathf.Clamp(yPos * 2, 0, 1);
		_shadowColor = Color.white;
		_shadowColor.a = _shadowAlpha * _shadowAlphaMultiplier;
		_thisMaterial.color = _shadowColor;

		//Scale
		float scaleMag = 0.5f + (1 - _shadowAlpha) * (0.3f);
		_shadowScale.Set(scaleMag, scaleMag, scaleMag);
		transform.localScale = _shadowScale;
	}

	void FadeAwayShadow(float time)
	{
		StartCoroutine(ShadowFadeAwayCoroutine(time));
	}

	IEnumerator ShadowFadeAwayCoroutine(float targetTime)
	{
		// A zero time only zeroes the multiplier and leaves the object alive.
		if(targetTime == 0){
			_shadowAlphaMultiplier = 0;
			yield break;
		}

		float speed = Mathf.Clamp(_shadowAlphaMultiplier/targetTime, 0.05f, 100f);

		while(_shadowAlphaMultiplier > 0){
			_shadowAlphaMultiplier -= speed * Time.deltaTime;
			yield return null;
		}

		_shadowAlphaMultiplier = 0;
		GameObject.Destroy(gameObject);
	}
}
