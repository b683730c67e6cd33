/*
 * Eases the renderer material's alpha from startingFade to fadeOpacity when the object starts.
 * Releasing a finger on it, or releasing Escape, sends fadeTapped to the parent object.
 */
using System;
using UnityEngine;
[Serializable]
public class UIFade : MonoBehaviour
{
	public float startingFade;
	
	public float fadeOpacity;
	
	public float fadeTime;
	
	
	public UIFade()
	{
		this.fadeOpacity = 0.75f;
		this.fadeTime = 0.5f;
	}
	
	
	public virtual void Start()
	{
		this.StartCoroutine(this.fadeIn());
	}
	
	
	public virtual System.Collections.IEnumerator fadeIn()
	{
		float time = 0f;
		// Real time is measured instead of Time.deltaTime, so the fade still advances when
		// Time.timeScale is 0.
		float initTime = Time.realtimeSinceStartup;
		while (time < this.fadeTime)
		{
			float num = this.QuadOut(time, this.startingFade, this.fadeOpacity - this.startingFade, this.fadeTime);
			Color color = this.GetComponent<Renderer>().material.color;
			color.a = num;
			this.GetComponent<Renderer>().material.color = color;
			time = (float)(Time.realtimeSinceStartup - initTime);
			yield return null;
		}
		// The loop exits before fadeTime is reached, so the exact target opacity is written here.
		Color color4 = this.GetComponent<Renderer>().material.color;
		color4.a = this.fadeOpacity;
		this.GetComponent<Renderer>().material.color = color4;
	}
	
	
	public virtual void OnFingerUp()
	{
		print("Fade tapped");
		// This needs a parent transform; without one the access throws.
		this.transform.parent.gameObject.SendMessage("fadeTapped");
	}
	
	
	/// <summary>
	/// Same quadratic ease-out as the button's. With startingFade 0, fadeOpacity 0.75 and fadeTime
	/// 0.5, it gives 0.5625 at 0.25 s.
	/// </summary>
	public virtual float QuadOut(float time, float startValue, float changeInValue, float duration)
	{
		time = time / duration;
		return -changeInValue * time * (time - 2f) + startValue;
	}
	
	
	public virtual void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			this.OnFingerUp();
			print("Escape Released");
		}
	}
	
	
	public virtual void Main()
	{
	}
}
