/*
 * Switches the audio mixer between two snapshots set in the inspector, blending over a transition
 * time that defaults to half a second.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioSnapshotManager : MonoBehaviour 
{
	public AudioMixerSnapshot _defaultSnapshot;
	public AudioMixerSnapshot _muteMusicSnapshot;
	
	public AudioSnapshotManager() {
	}
	public void MusicOn(float transitionTime = 0.5f)
	{
		_defaultSnapshot.TransitionTo(transitionTime);
	}

	public void MusicOff(float transitionTime = 0.5f)
	{
		_muteMusicSnapshot.TransitionTo(transitionTime);
	}
}
