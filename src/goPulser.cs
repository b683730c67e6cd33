/*
 * Pulses the object's scale between its rest scale and a multiple of it, at a given rate. It runs
 * for a number of pulses or until stopped, then calls an optional callback. StartPulsing goes
 * through DelayedStartPulseCoroutine, which asks any running pulse to stop and waits until the
 * shared _currentPulseT is back at zero. Only then does it start PulseCoroutine, so the new pulse
 * captures the rest scale rather than a scale from mid-pulse.
 */
using System.Collections;
using UnityEngine;

public class goPulser : MonoBehaviour
{
	IEnumerator _pulseCoroutine;
	IEnumerator _delayedStartPulseCoroutine;
	float _currentPulseT = 0.0f;
	bool _waitingToStop = false;

  public delegate void OnPulseEnded(GameObject gameObject);

  public void StartPulsing(float pulsesPerSecond, Vector3 targetPulseScale, int totalNumPulses = int.MaxValue, OnPulseEnded callback=null)
	{
		if ( _delayedStartPulseCoroutine != null )
			StopCoroutine(_delayedStartPulseCoroutine);
		
		_delayedStartPulseCoroutine = DelayedStartPulseCoroutine(pulsesPerSecond, targetPulseScale, totalNumPulses, callback);
		StartCoroutine(_delayedStartPulseCoroutine);
	}

	public void StopPulsing()
	{
		_waitingToStop = true;
	}

	private IEnumerator DelayedStartPulseCoroutine(float pulsesPerSecond, Vector3 targetPulseScale, int totalNumPulses, OnPulseEnded callback)
	{
		StopPulsing();
		
		yield return null;
		
		// If nothing is pulsing, _currentPulseT is already 0, so the new pulse starts after one
		// frame.
		while ( _currentPulseT != 0.0f )
			yield return null;
		
		// delay until _currentPulseT == 0!
		if ( _pulseCoroutine != null )
			StopCoroutine(_pulseCoroutine);
		
		_pulseCoroutine = PulseCoroutine(pulsesPerSecond, targetPulseScale, totalNumPulses, callback);
		StartCoroutine(_pulseCoroutine);
	}

	private IEnumerator PulseCoroutine(float pulsesPerSecond, Vector3 targetPulseScale, int totalNumPulses, goPulser.OnPulseEnded callback)
	{
		Vector3 startingScale = transform.localScale;
		Vector3 targetScale   = startingScale;
		
		targetScale.x *= targetPulseScale.x;
		targetScale.y *= targetPulseScale.y;
		targetScale.z *= targetPulseScale.z;
		
		bool exitCoroutine = false;
		int numPulses = 0;
		
		_waitingToStop = false;
		while ( !exitCoroutine )
		{
			
			_currentPulseT += Time.deltaTime * pulsesPerSecond;
			
			// A stop request and the pulse count are checked only when a cycle wraps, so
			// StopPulsing lets the current pulse finish.
			if ( _currentPulseT > 1.0f )
			{
				numPulses += 1;
				_currentPulseT -= 1.0f;
				
				if ( _waitingToStop || numPulses >= totalNumPulses )
				{
					_currentPulseT = 0.0f;
					
					exitCoroutine = true;
					_waitingToStop = false;
				}
			}
			
			// scaleT follows a shifted sine: 0 at _currentPulseT 0, 1 at 0.5 and 0 again at 1.
			// With pulsesPerSecond 2, the object reaches the target scale 0.25 seconds into each
			// cycle.
			float scaleT = 0.5f + 0.5f * Mathf.Sin( -(Mathf.PI/2.0f) +  _currentPulseT * 2 * Mathf.PI);
			
			transform.localScale = Vector3.Lerp(startingScale, targetScale, scaleT);
			
			if ( exitCoroutine && callback != null )
			{
				callback(gameObject);
			}
			yield return null;
		}
	}
}
