/*
 * Controls the look of a ring target made of child transforms Inner, Middle, Outer, Center and
 * Shadow. It loads per-ranger ring materials, spins the rings every frame, and cross-fades the
 * rings against the shadow when hidden or revealed. Given a progress value, it fades the rings out
 * at staggered speeds. Init is lazy and runs only once, so SetColor can be called before Start.
 * Hiding and revealing also ask the parent, via SendMessage, to disable or enable touch.
 */
using UnityEngine;
using System.Collections;

using st;

public class TargetColorAndRotation : MonoBehaviour
{
	private Transform _innerTransform;
	private Transform _outerTransform;
	private Transform _middleTransform;

	private Transform _centerTransform;
	private Transform _shadowTransform;
	
	/// <summary>
	/// Lets SetColor, called before Start, still find the children, and keeps Start from repeating
	/// the lookups.
	/// </summary>
	private bool _isInited;
	private bool _isVisible = true;
	
	void Start()
	{
		Init();
	}
	
	void Init()
	{
		if(_isInited) return;
		
		_isInited = true;

		_innerTransform = transform.Find("Inner");
		_outerTransform = transform.Find("Outer");
		_middleTransform = transform.Find("Middle");

		_centerTransform = transform.Find("Center");
		_shadowTransform = transform.Find("Shadow");
	}
	
	public void SetColor(Color col, Color col2, string rangerName)
	{
		Init();

		// The material path is prefix + rangerName + suffix; for example, the name "Blue" loads
		// "Materials/NewUI/TapGame/Blue_attack_inner_ring".
		string postFix = "Materials/NewUI/TapGame/";
		_innerTransform.Find("Main").gameObject.GetComponent<Renderer>().material = st.Utils.LoadMaterial(postFix + rangerName + "_attack_inner_ring");
		_outerTransform.Find("Main").gameObject.GetComponent<Renderer>().material = st.Utils.LoadMaterial(postFix + rangerName + "_attack_outer_ring");
		_middleTransform.Find("Main").gameObject.GetComponent<Renderer>().material = st.Utils.LoadMaterial(postFix + rangerName + "_attack_middle_ring");
		
		
		Color col2NoAlpha = col2;
		// The shadow takes col2's hue with zero alpha, so it stays invisible until SetShadow
		// raises its alpha.
		col2NoAlpha.a = 0.0f;
		_shadowTransform.Find("Main").gameObject.GetComponent<Renderer>().material.color = col2NoAlpha;
	}

	public bool IsVisible()
	{
		return _isVisible;
	}
	
	public void HideTarget()
	{
		_isVisible = false;
		// This cancels a reveal that is still running, so it cannot lower the shadow after the
		// hide.
		StopAllCoroutines();
		
		// The parent must handle "DisableTouch" through SendMessage.
		gameObject.transform.parent.SendMessage("DisableTouch");
		
		// A value of 1 makes the rings and symbol fully transparent and the shadow fully opaque at
		// once.
		SetShadow(1.0f);
	}
	
	public void RevealTarget()
	{
		_isVisible = true;
		StopAllCoroutines();
		
		StartCoroutine(RevealCoroutine() );
	}
	
	IEnumerator RevealCoroutine()
	{
		gameObject.transform.parent.SendMessage("EnableTouch");

		float time = 0.0f;
		// The clock starts one frame ahead, so the 0.1 s reveal takes only a handful of frames,
		// about 6 at 60 fps.
		time += Time.deltaTime;
		
		float totalTime = 0.1f;
		
		while(time < totalTime)
		{
			time += Time.deltaTime;
			float t = Mathf.Clamp(time / totalTime, 0.0f, 1.0f);
			
			SetShadow(1.0f - t);
			
			yield return null; 
		}

		// This sets the end state even when one long frame pushes time past 0.1 s before the loop
		// body ever runs.
		SetShadow(0.0f);
	}
	
	/// <summary>
	/// shadowT is expected in 0..1. The rings and the center symbol get alpha 1 - shadowT and the
	/// shadow gets shadowT, so the two cross-fade; 0.25 gives the rings 0.75 and the shadow 0.25.
	/// </summary>
	private void SetShadow(float shadowT)
	{
		float mainT = 1.0f - shadowT;
		
		Color col = Color.white;
		GameObject ringObj = null;
		
		ringObj = _innerTransform.Find("Main").gameObject;	
		col = ringObj.GetComponent<Renderer>().material.color;
		col.a = mainT;
		ringObj.GetComponent<Renderer>().material.color = col;
		
		
		ringObj = _middleTransform.Find("Main").gameObject;
		col = ringObj.GetComponent<Renderer>().material.color;
		col.a = mainT;
		ringObj.GetComponent<Renderer>().material.color = col;
		
		ringObj = _outerTransform.Find("Main").gameObject;
		col = ringObj.GetComponent<Renderer>().material.color;
		col.a = mainT;
		ringObj.GetComponent<Renderer>().material.color = col;
		
		ringObj = _centerTransform.Find("Symbol").gameObject;	
		col = ringObj.GetComponent<Renderer>().material.color;
		col.a = mainT;
		ringObj.GetComponent<Renderer>().material.color = col;

		
		
		ringObj = _shadowTransform.Find("Main").gameObject;	
		col = ringObj.GetComponent<Renderer>().material.color;
		col.a = shadowT;
		ringObj.GetComponent<Renderer>().material.color = col;		
	}

	/// <summary>
	/// Outer rings fade faster: at t = 0.5 the symbol has 0.5, inner 0.35, middle 0.2 and outer 0.
	/// The shadow is left as it is.
	/// </summary>
	public void FadeOut(float t)
	{
		float alpha = Mathf.Clamp(1.0f - t, 0.0f, 1.0f);
		float innerAlpha = Mathf.Clamp(1.0f - (t * 1.3f), 0.0f, 1.0f);
		float middleAlpha = Mathf.Clamp(1.0f - (t * 1.6f), 0.0f, 1.0f);
		float outerAlpha = Mathf.Clamp(1.0f - (t * 2.0f), 0.0f, 1.0f);
		
		
		Color col = Color.white;
		GameObject ringObj = null;
		
		ringObj = _centerTransform.Find("Symbol").gameObject;
		col = ringObj.GetComponent<Renderer>().material.color;
		col.a = alpha;
		ringObj.GetComponent<Renderer>().material.color = col;
		
		ringObj = _innerTransform.Find("Main").gameObject;
		col = ringObj.GetComponent<Renderer>().material.color;
		col.a = innerAlpha;
		ringObj.GetComponent<Renderer>().material.color = col;
		
		ringObj = _middleTransform.Find("Main").gameObject;
		col = ringObj.GetComponent<Renderer>().material.color;
		col.a = middleAlpha;
		ringObj.GetComponent<Renderer>().material.color = col;
		
		ringObj = _outerTransform.Find("Main").gameObject;
		col = ringObj.GetComponent<Renderer>().material.color;
		col.a = outerAlpha;
		ringObj.GetComponent<Renderer>().material.color = col;
		
		
	}
	
	void Update()
	{
		ApplyRotation(Time.deltaTime);
	}
	
	/// <summary>
	/// Adds rotation with a caller-supplied delta on top of what Update applies. Before Init the
	/// transforms are null, so it returns early.
	/// </summary>
	public void ManualUpdate(float delatT)
	{
		if(!_isInited)
			return;
			
		ApplyRotation(delatT);
	}
	
	private void ApplyRotation(float deltaT)
	{
		// This is degrees per second; inner and outer spin around Vector3.back and middle the
		// opposite way.
		float rotSpeed = 70.0f;

		_innerTransform.Rotate(Vector3.back, rotSpeed * deltaT);

		_outerTransform.Rotate(Vector3.back, rotSpeed * deltaT);
		
		_middleTransform.Rotate(Vector3.forward, rotSpeed * deltaT);
	}
}
