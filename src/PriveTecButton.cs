/*
 * Shows a square corner button that starts invisible, sizes itself from the screen height and sits
 * in the bottom-right corner. activateButton fades the button in and lights a pulsing glow behind
 * it. A tap sends an analytics event, spawns the bookshelf prefab and stores a PlayerPrefs flag.
 * bounce moves the button, glow, label and the label's shadow copy up and back down as one group,
 * and repeats until bounceID changes. The shadow copy is only made in adjustPosAndScale, which
 * Start calls, so bounce needs Start to have run first.
 */
using System;
using UnityEngine;
[Serializable]
public class PriveTecButton : MonoBehaviour
{
	public float size;
	
	public GameObject bookShelfPrefab;
	
	private int screenScale;
	
	public float glowSize;
	
	public GUITexture glowGuiTexture;
	
	public GUIText moreFromGuiText;
	
	public float moreFromTextSize;
	
	private GameObject moreFromGuiTextShadow;
	
	/// <summary>
	/// Generation counter. Each bounce run and each tap increments it, and a running bounce loop
	/// stops once the value no longer matches the one it captured.
	/// </summary>
	private int bounceID;
	
	[HideInInspector]
	public bool bouncing;
	
	/// <summary>
	/// Ramp from 0 to 1 that activateButton writes and glow reads every frame to scale the pulse.
	/// </summary>
	private float glowTweenValue;
	
	
	public PriveTecButton()
	{
		this.size = 0.17f;
		this.screenScale = 1;
		this.glowSize = 2f;
		this.moreFromTextSize = 1f;
	}
	
	
	public virtual void Awake()
	{
		// Color is a struct, so each colour is copied, edited and written back. Zero alpha keeps
		// all three parts hidden until activateButton.
		Color color = this.glowGuiTexture.color;
		color.a = 0f;
		this.glowGuiTexture.color = color;
		Color color2 = this.GetComponent<GUITexture>().color;
		color2.a = 0f;
		this.GetComponent<GUITexture>().color = color2;
		Color color3 = this.moreFromGuiText.color;
		color3.a = 0f;
		this.moreFromGuiText.color = color3;
	}
	
	
	public virtual void Start()
	{
		this.moreFromGuiText.text = TextLocalization.GetString("MoreFrom");
		// The text is set before this call because adjustPosAndScale clones the label for its
		// shadow, so the clone gets the localized string. SetText later changes only the main
		// label.
		this.adjustPosAndScale();
	}
	
	
	public virtual void SetText(string newText)
	{
		this.moreFromGuiText.text = newText;
	}
	
	
	public virtual void OnFingerUpAsButton()
	{
		STAnalyticsEvent sTAnalyticsEvent = new STAnalyticsEvent("Mainmenu.MoreFromTapped");
		sTAnalyticsEvent.Send();
		// Changing the ID stops a bounce that is running, because its captured ID no longer
		// matches.
		this.bounceID++;
		GameObject.Instantiate(this.bookShelfPrefab);
		PlayerPrefs.SetInt("UserLookedAtLatestBookshelf", 1);
	}
	
	
	/// <summary>
	/// Runs repeated rise-and-fall cycles. It returns at once if a bounce is already running.
	/// </summary>
	public virtual System.Collections.IEnumerator bounce()
	{
		if (this.bouncing)
		{
			yield break;
		}
		this.bounceID++;
		int currentBounceID = this.bounceID;
		this.bouncing = true;
		GUITexture buttonTexture = this.GetComponent<GUITexture>();
		GUIText shadowText = this.moreFromGuiTextShadow.GetComponent<GUIText>();
		// These vertical gaps are captured once, so each follower keeps the same distance from the
		// button while it moves.
		float glowOffset = buttonTexture.pixelInset.y - this.glowGuiTexture.pixelInset.y;
		float textOffset = buttonTexture.pixelInset.y - this.moreFromGuiText.pixelOffset.y;
		float shadowOffset = buttonTexture.pixelInset.y - shadowText.pixelOffset.y;
		Rect inset;
		Rect glowInset;
		Vector2 textOffsetValue;
		Vector2 shadowOffsetValue;
		while (this.bounceID == currentBounceID)
		{
			// The first rise frame starts one frame in, not at 0.
			float time = Time.deltaTime;
			float duration = 0.3f;
			float startValue = 10f;
			// Rise height is 6.7% of screen height. At 768 px that is about 51.5 px, so the button
			// moves from y 10 to about 61.5 over 0.3 s.
			float changeInValue = (float)Screen.height * 0.067f;
			while (time < duration && this.bounceID == currentBounceID)
			{
				inset = buttonTexture.pixelInset;
				inset.y = this.CubicOut(time, startValue, changeInValue, duration);
				buttonTexture.pixelInset = inset;
				glowInset = this.glowGuiTexture.pixelInset;
				glowInset.y = buttonTexture.pixelInset.y - glowOffset;
				this.glowGuiTexture.pixelInset = glowInset;
				textOffsetValue = this.moreFromGuiText.pixelOffset;
				textOffsetValue.y = buttonTexture.pixelInset.y - textOffset;
				this.moreFromGuiText.pixelOffset = textOffsetValue;
				shadowOffsetValue = shadowText.pixelOffset;
				shadowOffsetValue.y = buttonTexture.pixelInset.y - shadowOffset;
				shadowText.pixelOffset = shadowOffsetValue;
				time = (float)(time + Time.deltaTime);
				yield return null;
			}
			// The fall starts from wherever the rise stopped, which may be short of the peak.
			// BounceOut then brings it back to y 10 over 1.1 s.
			time = 0f;
			duration = 1.1f;
			startValue = buttonTexture.pixelInset.y;
			changeInValue = 10f - startValue;
			while (time < duration && this.bounceID == currentBounceID)
			{
				inset = buttonTexture.pixelInset;
				inset.y = this.BounceOut(time, startValue, changeInValue, duration);
				buttonTexture.pixelInset = inset;
				glowInset = this.glowGuiTexture.pixelInset;
				glowInset.y = buttonTexture.pixelInset.y - glowOffset;
				this.glowGuiTexture.pixelInset = glowInset;
				textOffsetValue = this.moreFromGuiText.pixelOffset;
				textOffsetValue.y = buttonTexture.pixelInset.y - textOffset;
				this.moreFromGuiText.pixelOffset = textOffsetValue;
				shadowOffsetValue = shadowText.pixelOffset;
				shadowOffsetValue.y = buttonTexture.pixelInset.y - shadowOffset;
				shadowText.pixelOffset = shadowOffsetValue;
				time = (float)(time + Time.deltaTime);
				yield return null;
			}
			// The last tween frame has time below duration, so the position is snapped to exactly
			// 10 before the 0.2 s pause.
			inset = buttonTexture.pixelInset;
			inset.y = 10f;
			buttonTexture.pixelInset = inset;
			glowInset = this.glowGuiTexture.pixelInset;
			glowInset.y = buttonTexture.pixelInset.y - glowOffset;
			this.glowGuiTexture.pixelInset = glowInset;
			textOffsetValue = this.moreFromGuiText.pixelOffset;
			textOffsetValue.y = buttonTexture.pixelInset.y - textOffset;
			this.moreFromGuiText.pixelOffset = textOffsetValue;
			shadowOffsetValue = shadowText.pixelOffset;
			shadowOffsetValue.y = buttonTexture.pixelInset.y - shadowOffset;
			shadowText.pixelOffset = shadowOffsetValue;
			yield return new WaitForSeconds(0.2f);
		}
		// This is reached only when bounceID changed, often in the middle of a tween. It restores
		// the rest position and clears the flag so a later bounce can start.
		inset = buttonTexture.pixelInset;
		inset.y = 10f;
		buttonTexture.pixelInset = inset;
		glowInset = this.glowGuiTexture.pixelInset;
		glowInset.y = buttonTexture.pixelInset.y - glowOffset;
		this.glowGuiTexture.pixelInset = glowInset;
		textOffsetValue = this.moreFromGuiText.pixelOffset;
		textOffsetValue.y = buttonTexture.pixelInset.y - textOffset;
		this.moreFromGuiText.pixelOffset = textOffsetValue;
		shadowOffsetValue = shadowText.pixelOffset;
		shadowOffsetValue.y = buttonTexture.pixelInset.y - shadowOffset;
		shadowText.pixelOffset = shadowOffsetValue;
		this.bouncing = false;
	}
	
	
	public virtual System.Collections.IEnumerator activateButton()
	{
		this.gameObject.tag = "Button";
		float time = 0f;
		float startValue = 0f;
		float changeInValue = 0.5f;
		float duration = 1f;
		// glow starts while glowTweenValue is still 0, so the glow stays dark until the loop below
		// raises it.
		this.StartCoroutine(this.glow());
		Color color = this.moreFromGuiText.color;
		color.a = 1f;
		this.moreFromGuiText.color = color;
		// The shadow exists only after adjustPosAndScale has run. It is shown as black at 30%
		// alpha.
		if (this.moreFromGuiTextShadow != null)
		{
			Color color4 = this.moreFromGuiTextShadow.GetComponent<GUIText>().color;
			color4.a = 0.3f;
			this.moreFromGuiTextShadow.GetComponent<GUIText>().color = color4;
		}
		while (time < duration)
		{
			// Over 1 s the glow multiplier eases from 0 to 1 and the button alpha from 0 to 0.5.
			// At t=0.5 these are 0.75 and 0.375.
			this.glowTweenValue = this.QuadOut(time, 0f, 1f, duration);
			float num9 = this.QuadOut(time, startValue, changeInValue, duration);
			Color color7 = this.GetComponent<GUITexture>().color;
			color7.a = num9;
			this.GetComponent<GUITexture>().color = color7;
			time = (float)(time + Time.deltaTime);
			yield return null;
		}
		// The final values are written exactly, since the loop's last frame stops short of
		// duration.
		this.glowTweenValue = 1f;
		Color color10 = this.GetComponent<GUITexture>().color;
		color10.a = 0.5f;
		this.GetComponent<GUITexture>().color = color10;
	}
	
	
	public virtual System.Collections.IEnumerator glow()
	{
		float time = 0f;
		for (;;)
		{
			// The pulse swings between 0.1 and 0.5 with a period of π seconds. It is faded in over
			// its first second and scaled by glowTweenValue. At t=0.5 with the multiplier at 1,
			// this gives (0.3+0.2·sin 1)·0.5 ≈ 0.234. The loop never exits on its own.
			float num = (0.3f + 0.2f * Mathf.Sin(time * 2f)) * Mathf.Clamp(time, 0f, 1f) * this.glowTweenValue;
			Color color = this.glowGuiTexture.color;
			color.a = num;
			this.glowGuiTexture.color = color;
			time = (float)(time + Time.deltaTime);
			yield return null;
		}
	}
	
	
	public virtual void adjustPosAndScale()
	{
		Color color = this.glowGuiTexture.color;
		color.a = 0f;
		this.glowGuiTexture.color = color;
		// The button is a square with a side of size × screen height. At 768 px and size 0.17 that
		// is 130.56 px. It is placed 10 px from the right and bottom edges.
		float y_2 = Screen.height * this.size;
		Rect pixelInset = this.GetComponent<GUITexture>().pixelInset;
		pixelInset.height = y_2;
		this.GetComponent<GUITexture>().pixelInset = pixelInset;
		float height = this.GetComponent<GUITexture>().pixelInset.height;
		Rect pixelInset2 = this.GetComponent<GUITexture>().pixelInset;
		pixelInset2.width = height;
		this.GetComponent<GUITexture>().pixelInset = pixelInset2;
		float x = (float)Screen.width - this.GetComponent<GUITexture>().pixelInset.width - 10f;
		Rect pixelInset3 = this.GetComponent<GUITexture>().pixelInset;
		pixelInset3.x = x;
		this.GetComponent<GUITexture>().pixelInset = pixelInset3;
		Rect pixelInset4 = this.GetComponent<GUITexture>().pixelInset;
		pixelInset4.y = 10f;
		this.GetComponent<GUITexture>().pixelInset = pixelInset4;
		// The glow first copies the button rectangle, then grows to glowSize × width and is moved
		// by half the extra size so it stays centred. With glowSize 2 and a 130.56 px button, it
		// is 261.12 px and shifted 65.28 px left and down.
		this.glowGuiTexture.pixelInset = this.GetComponent<GUITexture>().pixelInset;
		float width = this.GetComponent<GUITexture>().pixelInset.width;
		float width2 = this.glowSize * width;
		Rect pixelInset5 = this.glowGuiTexture.pixelInset;
		pixelInset5.width = width2;
		this.glowGuiTexture.pixelInset = pixelInset5;
		float height2 = this.glowSize * width;
		Rect pixelInset6 = this.glowGuiTexture.pixelInset;
		pixelInset6.height = height2;
		this.glowGuiTexture.pixelInset = pixelInset6;
		float num16 = this.GetComponent<GUITexture>().pixelInset.x - (this.glowSize * width - width) * 0.5f;
		Rect pixelInset7 = this.glowGuiTexture.pixelInset;
		pixelInset7.x = num16;
		this.glowGuiTexture.pixelInset = pixelInset7;
		float num19 = this.GetComponent<GUITexture>().pixelInset.y - (this.glowSize * width - width) * 0.5f;
		Rect pixelInset8 = this.glowGuiTexture.pixelInset;
		pixelInset8.y = num19;
		this.glowGuiTexture.pixelInset = pixelInset8;
		// Font size scales from 20 at 768 px height. For "ru" it is cut to 0.625 of that, and the
		// int cast truncates, so 20 gives 12.
		this.moreFromGuiText.fontSize = (int)((float)Screen.height * 1f / 768f * 20f * this.moreFromTextSize);
		if (TextLocalization.currentLanguage == "ru")
		{
			this.moreFromGuiText.fontSize = (int)((float)this.moreFromGuiText.fontSize * 0.625f);
		}
		// The label is centred horizontally at 97% of the button height.
		this.moreFromGuiText.pixelOffset = new Vector2(this.GetComponent<GUITexture>().pixelInset.x + this.GetComponent<GUITexture>().pixelInset.width * 0.5f, this.GetComponent<GUITexture>().pixelInset.y + this.GetComponent<GUITexture>().pixelInset.height * 0.97f);
		// The shadow is a clone of the label, parented here with local z one below the label's. It
		// is made fully transparent and shifted down by 3 px per 768 px of screen height.
		this.moreFromGuiTextShadow = (GameObject)GameObject.Instantiate(this.moreFromGuiText.gameObject);
		this.moreFromGuiTextShadow.transform.SetParent(this.transform);
		float z_8 = this.moreFromGuiText.gameObject.transform.localPosition.z - 1f;
		Vector3 localPosition = this.moreFromGuiTextShadow.transform.localPosition;
		localPosition.z = z_8;
		this.moreFromGuiTextShadow.transform.localPosition = localPosition;
		this.moreFromGuiTextShadow.GetComponent<GUIText>().color = new Color(0f, 0f, 0f, 0f);
		float y_4 = this.moreFromGuiTextShadow.GetComponent<GUIText>().pixelOffset.y - (float)Screen.height * 1f / 768f * 3f * this.moreFromTextSize;
		Vector2 pixelOffset = this.moreFromGuiTextShadow.GetComponent<GUIText>().pixelOffset;
		pixelOffset.y = y_4;
		this.moreFromGuiTextShadow.GetComponent<GUIText>().pixelOffset = pixelOffset;
	}
	
	
	/// <summary>
	/// Quadratic ease-out. It returns startValue at time 0 and startValue+changeInValue at
	/// duration, slowing as it nears the end. With t=0.5, d=1 and c=0.5 it gives 0.375.
	/// </summary>
	public virtual float QuadOut(float time, float startValue, float changeInValue, float duration)
	{
		time = time / duration;
		return -changeInValue * time * (time - 2f) + startValue;
	}
	
	
	/// <summary>
	/// Cubic ease-out: c·((t/d−1)³+1)+b, which goes from b at t=0 to b+c at t=d.
	/// </summary>
	public virtual float CubicOut(float t, float b, float c, float d)
	{
		t = t / d;
		t = (float)(t - 1);
		return c * (t * t * t + 1) + b;
	}
	
	
	/// <summary>
	/// Bounce ease-out made of four parabolas with breakpoints at 4/11, 8/11 and 10/11 of d. Each
	/// segment reaches b+c at its ends and pulls back by 25%, 6.25% and 1.5625% of c in between.
	/// With negative c, as in bounce, the button lands at the target and rebounds by those
	/// shrinking fractions of the drop.
	/// </summary>
	public virtual float BounceOut(float t, float b, float c, float d)
	{
		t = t / d;
		if (t < 0.363636374f)
		{
			return c * (7.5625f * t * t) + b;
		}
		if (t < 0.727272749f)
		{
			t = t - 0.545454562f;
			return c * (7.5625f * t * t + 0.75f) + b;
		}
		if (t < 0.909090936f)
		{
			t = t - 0.8181818f;
			return c * (7.5625f * t * t + 0.9375f) + b;
		}
		t = t - 0.954545438f;
		return c * (7.5625f * t * t + 0.984375f) + b;
	}
	
	
	public virtual void Main()
	{
	}
}
