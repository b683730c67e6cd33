/*
 * Destroys its GameObject when a countdown set by StartCountdown runs out. Calling it again stops
 * the running countdown and starts a new one with the new duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeletionTimerComponent : MonoBehaviour {
	
	private float _ttl = 1f;
	private Coroutine _lifetimeCoroutine;

	public void StartCountdown(float ttl) {
		_ttl = ttl;

		if (_lifetimeCoroutine != null) {
			StopCoroutine(_lifetimeCoroutine);
		}
		_lifetimeCoroutine = StartCoroutine(LifetimeCoroutine());
	}
	
	private IEnumerator LifetimeCoroutine() {
		float time = 0f;
		// Counts scaled frame time. A ttl of 0 or less destroys the object at once, without
		// waiting a frame.
		while (time < _ttl) {
			time += Time.deltaTime;
			yield return null;
		}
		
		Destroy(gameObject);
	}
}
