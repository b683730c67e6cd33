/*
 * Moves the object back and forth between its start position and its mirror across z = 0, waiting
 * a random time before each trip. During a trip the lights and scale ramp up and down, and a
 * camera tremor fires partway through. Each finished trip swaps the endpoints and starts a new
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainScript : MonoBehaviour {
	
	private Vector3 _startPosition;
	private Vector3 _targetPosition;

    private Light _light1;
    private Light _light2;

    private float travelTime = 25f;
    private float maxWaitTime = 25f;

	void Start() {
		_startPosition = transform.position;
		_targetPosition = _startPosition;
		// Negating z mirrors the position across z = 0; a z of 40 becomes -40.
		_targetPosition.z *= -1f;

        // Needs child objects named FrontLight and BackLight, each with a Light component.
        _light1 = transform.Find("FrontLight").GetComponent<Light>();
        _light2 = transform.Find("BackLight").GetComponent<Light>();

		StartCoroutine(TravelCoroutine());
	}

	private IEnumerator TravelCoroutine() {
		float waitTime = Random.Range(0f, maxWaitTime);
		yield return new WaitForSeconds(waitTime);

        // Runs alongside the trip; the tremor call comes 0.45 * 25 = 11.25 s in.
        StartCoroutine(ShekeCameraCoroutine(travelTime));

		float time = 0f;
		while (time < travelTime) {
			time += Time.deltaTime;
			float t = Mathf.Clamp(time / travelTime, 0f, 1f);
			transform.position = Vector3.Lerp(_startPosition, _targetPosition, t);

            // Intensity rises from 0 to 2 over the first 10% of the trip (t 0.05 gives 1), holds
            // at 2, then falls back to 0 over the last 10%. Scale uses the same value, so the
            // object shrinks to nothing at both ends.
            float intensity = 2f;
            if (t < 0.1f) {
                intensity = t * 20f;
            } else if (t > 0.9f) {
                intensity = (1f - t) * 20f;
            }
            _light1.intensity = intensity;
            _light2.intensity = intensity;

            transform.localScale = new Vector3(intensity, intensity, intensity);

			yield return null;
		}

		// Swapping the endpoints makes the next trip run in reverse.
		Vector3 tempPos = _startPosition;
		_startPosition = _targetPosition;
		_targetPosition = tempPos;
		// Each trip starts a fresh coroutine, and this one ends after starting it.
		StartCoroutine(TravelCoroutine());
	}

    private IEnumerator ShekeCameraCoroutine(float time) {
        yield return new WaitForSeconds(time * 0.45f);
        CameraController.Instance.Tremor(0.05f, 0.1f * time, 20);
    }
}
