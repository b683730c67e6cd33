/*
 * When the object is enabled, this turns off emission on every particle system under it, waits one
 * frame, then turns emission back on and plays each system, including its child systems.
 */
using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour {

	private ParticleSystem[] systems;
	
	void OnEnable() {
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in systems) {
			var emission = ps.emission;
			emission.enabled = false;
		}
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame() {
		yield return null; //Wait one frame
		foreach (var ps in systems) {
			var emission = ps.emission;
			emission.enabled = true;
			ps.Play(true);
		}
	}
}
