/*
 * Shows a message whose text fades in, stays up, then fades out before the panel closes. Each
 * phase is a coroutine that starts the next one when it finishes. A user dismissal cuts the
 * fade-in or the display phase short. The fade-out always runs to its end and then calls
 * ExitPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FadingUIText : MessageBox
{
	public float _fadeInTime = 1.0f;
	public float _fadeOutTime = 0.75f;
	public float _displayTime = 3.0f;

	bool _userTappedToSkip = false;
	float _lastAlpha = 1.0f;

	void Start()
	{
		// The text starts fully transparent, so the fade-in begins from nothing.
		SetAlpha( 0.0f );

		StartCoroutine( FadeInCoroutine() );
	}

	IEnumerator FadeInCoroutine()
	{

		float time = 0.0f;
		float fadeTime = _fadeInTime;

		while( time < fadeTime && !_userTappedToSkip )
		{
			time += Time.deltaTime;

			// The clamp matters because the last frame's deltaTime can push time past fadeTime;
			// for example, 1.02 / 1.0 is clamped to 1.
			float t = Mathf.Clamp( time / fadeTime, 0.0f, 1.0f );

			SetAlpha( t );

			yield return null;
		}

		StartCoroutine( DisplayCoroutine() );
	}

	IEnumerator DisplayCoroutine()
	{
		float time = 0.0f;
		float displayTime = _displayTime;

		while( time < displayTime && !_userTappedToSkip  )
		{
			time += Time.deltaTime;

			yield return null;
		}

		StartCoroutine( FadeOutCoroutine() );
	}

	IEnumerator FadeOutCoroutine()
	{
		float time = 0.0f;
		float fadeTime =_fadeOutTime;
		float startingT = _lastAlpha;

		while( time < fadeTime )
		{
			time += Time.deltaTime;

			// Alpha falls linearly from startingT to 0. With startingT 1 and fadeTime 0.75, the
			// alpha is 0.5 at time 0.375.
			float t = startingT - Mathf.Clamp(startingT * ( time / fadeTime ), 0.0f, 1.0f );

			SetAlpha( t );

			yield return null;
		}

		ExitPanel();
	}

	void SetAlpha( float alpha  )
	{
		// Window/Text is looked up by name on every call, so the prefab must keep that hierarchy.
		Transform window = gameObject.transform.Find( "Window" );

		Text text = window.gameObject.transform.Find("Text").GetComponent<Text>();
		Color tc = text.color;

		tc.a = alpha;

		text.color = tc;
	}

	public override void DismissedByUser()
	{
		// This only sets a flag. The running coroutine sees it at its next loop check.
		_userTappedToSkip = true;
	}
}
