using UnityEngine;

using System.Collections;

public class LightningFlash : MonoBehaviour {

	private float minGap = 10f; //shortest time between 2 lightning strikes
	private float maxGap = 50f; //longest time between 2 lightning strikes
	
	// Use this for initialization
	void Start () //starts the lightning cycle
	{
		StartCoroutine(FlashCoundownCoroutine());
	}
	
	System.Collections.IEnumerator FlashCoundownCoroutine()
	{
		// Strikes are spaced by a uniform random 10 to 50 seconds.
		yield return new WaitForSeconds(Random.Range(minGap,maxGap)); //wait a random time before the next lightning strike
			Light flashLight = GetComponent<Light>();
			flashLight.enabled = true;
			
			float maxIntensity = 8f;
			flashLight.intensity = maxIntensity;
			float time = 0f;
			float totalTime = 0.6f;

			SfxManager.Instance.PlaySound( "Audio/Environmental/thunder", null, 1f );
			// The thunder and camera tremor fire at the flash peak, not after it.
			CameraController.Instance.Tremor( 0.05f, 3f, 8 );
		
		//fade the flash out over totalTime seconds
		while(time<totalTime)
		{
			time += Time.deltaTime;
			float t = time / totalTime;
			// Intensity falls linearly from 8 to 0 over 0.6 s; the last frame may overshoot t past
			// 1 before the light is disabled.
			flashLight.intensity = maxIntensity*(1f-t);
			yield return null;
		}
		
		flashLight.enabled = false;
		
		// Each cycle starts a fresh coroutine, so the loop runs for as long as the object is
		// active.
		StartCoroutine(FlashCoundownCoroutine()); //start the next cycle
	}
	
}
