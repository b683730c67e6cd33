/*
 * A touchable target that grows in from zero scale. On its first owned touch it sets _wasHit and
 * calls the hit delegate. It then plays a short death animation that enlarges it by 4% per frame
 * while broadcasting "FadeOut" with a rising progress value to itself and its children, and
 * finally destroys itself.
 */
using UnityEngine;
using System.Collections;

using st;

public class Target : TouchBasic
{
	public delegate void HitDelegate(GameObject gameObject);

	public Vector3 _maxScale = Vector3.one;
	public float _value = 1.0f;


	protected float _ttl;
	protected bool _wasHit;
	
	protected HitDelegate _hitDelegate;
	
	protected override void Start()
	{
		base.Start();
		
		
		transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		StartCoroutine(FadeUpCoroutine());
		
		_wasHit = false;

	}

	public void SetHitDelegate(HitDelegate hitDelegate)
	{
		_hitDelegate = hitDelegate;
	}

	
	private void TargetHit()
	{
		AppController.Instance.TouchFeedback();
		
		// The flag is set before the delegate runs, so WasHit already returns true inside the
		// callback.
		_wasHit = true;
		
		
		if(_hitDelegate != null) {
			_hitDelegate(gameObject);
		}
		
		StartCoroutine(DieCoroutine());
		
		StopCoroutine(FadeDownCoroutine());
		StopCoroutine(FadeUpCoroutine());
	}
	
	public bool WasHit()
	{
		return _wasHit;
	}
	
	protected override void OnTouchBegan_Owned(TouchData data)
	{
		// Only the first touch starts the death animation; repeat touches during it do nothing.
		if(_wasHit)
			return;
			
		TargetHit();
	}
	
	private IEnumerator RepeatableHitCoroutine()
	{
		Vector3 bigScale = _maxScale * 1.15f;
		
		
		int frame = 3;
		while(frame > 0) {
			transform.localScale = bigScale;
			frame--;
			yield return null;
		}

		transform.localScale = _maxScale;
	}
	
	private IEnumerator FadeUpCoroutine()
	{
		Vector3 scale = transform.localScale;
		while(scale.x < _maxScale.x)
		{
			scale = transform.localScale;
			scale += new Vector3(0.1f, 0.1f, 0.1f);
			transform.localScale = scale;
			yield return null;
		}
		
		transform.localScale = _maxScale;
	}
	
	private IEnumerator FadeDownCoroutine()
	{
		Vector3 scale = transform.localScale;
		while(scale.x > 0.05f)
		{
			scale *= 0.9f;
			yield return null;
		}
		scale *= 0.0f;
		transform.localScale = scale;
		
		GameObject.Destroy(gameObject);
	}
	
	private IEnumerator DieCoroutine()
	{
		float t = 0.0f;
		// t rises by 0.128 per frame, so the loop runs 8 frames and sends 0.128 up to 1.024. The
		// scale ends near 1.04^8 ≈ 1.37 times its value at the hit.
		while(t < 1.0f)
		{
			t += 0.128f;
			
			// BroadcastMessage reaches this object and every descendant, which is how
			// TargetColorAndRotation.FadeOut receives the progress value.
			gameObject.BroadcastMessage("FadeOut", t);
			
			float alpha = Mathf.Clamp(1.0f - t, 0.0f, 1.0f);
			Color newColor = Color.green;
			newColor.a = alpha;

			transform.localScale *= 1.04f;
			yield return null;
		}
		
		GameObject.Destroy(gameObject);
	}
}
