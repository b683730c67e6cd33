/*
 * A touchable pickup that grows in from zero scale and flickers between two child renderables,
 * turning a random extra amount each time it switches. Its first touch sets _wasHit, calls the hit
 * delegate, shrinks the object away and sends "Recover" with _value to the chosen ranger of the
 * battle scene. If LimitLifespan was called, running out of time shrinks it by 10% per frame and
 * destroys it instead. Later touches are ignored.
 */
using System;
using UnityEngine;
using System.Collections;

using st;

public class RecoveryTarget : TouchBasic
{
	public delegate void HitDelegate(GameObject go);
	
	public Vector3 _maxScale = Vector3.one;
	public float _value = 1.0f;
	
	protected float _ttl;
	protected bool _wasHit;
	
	protected HitDelegate _hitDelegate;
	
	private Renderer _renderer1;
	private Renderer _renderer2;
	private GameObject _ball1;
	private GameObject _ball2;
	
	private int framesToSwap = 3;
	
	protected override void Start()
	{
		base.Start();
		// Starting at zero lets FadeUpCoroutine grow it in 0.1 steps; a _maxScale of 1 is reached
		// in about 10 frames.
		transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

		// Needs children named exactly "FirstRenderable" and "SecondRenderable"; if either is
		// missing, Find returns null and the .gameObject access throws.
		_ball1 = transform.Find("FirstRenderable").gameObject;
		_ball2 = transform.Find("SecondRenderable").gameObject;
		_renderer1 = _ball1.GetComponent<Renderer>();
		_renderer2 = _ball2.GetComponent<Renderer>();

		StartCoroutine(FadeUpCoroutine());
		
		_wasHit = false;
	}

	
	/// <summary>
	/// Each call starts its own timer, so two calls run two timers, and the first one to expire
	/// starts the shrink.
	/// </summary>
	public void LimitLifespan(float ttl)
	{
		StartCoroutine(LifespaneCoroutine(ttl));
	}

	public void SetHitDelegate(HitDelegate hitDelegate)
	{
		_hitDelegate = hitDelegate;
	}
	
	public bool WasHit()
	{
		return _wasHit;
	}
	
	private void TargetHit()
	{
		AppController.Instance.TouchFeedback();

		_wasHit = true;		

		if(_hitDelegate != null) {
			_hitDelegate(gameObject);
		}
		
		// Stopping everything first keeps the fade-up and lifespan timers from fighting
		// DieCoroutine over the scale or destroying the object early. DieCoroutine is started
		// after the stop, so it survives.
		StopAllCoroutines();
		StartCoroutine(DieCoroutine());
		
		if(BattleScene.Instance != null) {
			BattleScene.Instance.GetChosenRanger().SendMessage("Recover", _value);
		}
	}
	
	protected override void OnTouchBegan_Hit(TouchData data)
	{
		if(_wasHit)
			return;
			
		TargetHit();
	}
	
	private void UpdateSwapRenderables()
	{
		framesToSwap--;
		
		if(framesToSwap > 0)
			return;
			
		// The integer Random.Range excludes its upper bound, so this picks 4 or 5 frames until the
		// next swap. The initial value of 3 makes the first swap happen on the third Update.
		framesToSwap = UnityEngine.Random.Range(4, 5 + 1);
		
		if(_renderer2.enabled)
		{
			_renderer1.enabled = true;
			_renderer2.enabled = false;
			// A turn between 30 and 330 degrees avoids near-zero turns, so the newly shown ball
			// always looks turned from its last pose.
			_ball1.transform.Rotate(0, 0, UnityEngine.Random.Range(30f, 330f));
		}
		else
		{
			_renderer1.enabled = false;
			_renderer2.enabled = true;
			
			_ball2.transform.Rotate(0, 0, UnityEngine.Random.Range(30f, 330f));
		}
	}
	
	private IEnumerator LifespaneCoroutine(float timeToLive)
	{
		float _ttl = timeToLive;
		while(_ttl > 0.0f)
		{
			_ttl -= Time.deltaTime;
			yield return null;
		}
		
		StartCoroutine(FadeDownCoroutine());
		StopCoroutine(FadeUpCoroutine());
	}
	
	private IEnumerator FadeUpCoroutine()
	{
		Vector3 scale = transform.localScale;
		// Only x is tested, and the final assignment snaps to _maxScale, removing overshoot. For
		// example, 0.1 steps toward 0.95 reach 1.0 and then snap back to 0.95.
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
		// Scale shrinks by 10% per frame; from 1 it takes 29 frames to fall below 0.05 (0.9^29 ≈
		// 0.047).
		while(scale.x > 0.05f)
		{
			scale *= 0.9f;
			transform.localScale = scale;
			yield return null;
		}
		scale *= 0.0f;
		transform.localScale = scale;
		
		GameObject.Destroy(gameObject);
	}
	
	private IEnumerator DieCoroutine()
	{
		Vector3 scale = transform.localScale;
		while(scale.x > 0.0f)
		{
			scale = transform.localScale;
			scale -= new Vector3(0.1f, 0.1f, 0.1f);
			transform.localScale = scale;
			yield return null;
		}
		
		GameObject.Destroy(gameObject);
	}
	
	void Update()
	{
		UpdateSwapRenderables();
	}
}
