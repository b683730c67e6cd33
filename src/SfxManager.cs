/*
 * Plays general sound effects through the AudioSource routed to the "Sfx" mixer group and stays
 * alive across scene loads. Instance uses the same find-then-instantiate lookup as the other
 * managers. PlayVO instead plays one-shots through the main camera's AudioSource. Optional
 * callbacks wait out the clip length in a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SfxManager : MonoBehaviour
{
	
	static SfxManager _instance = null;
	
	

	public delegate void				OnAudioFinishedDelegate();
	public OnAudioFinishedDelegate		_onAudioFinishedDelegate;
	
	
	AudioSource _sfxAudioSource;
	float clipLength;

	public static SfxManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.FindObjectOfType<SfxManager>();
			}
			
			if(_instance == null)
			{
				//Try loading it
				st.Utils.Instantiate("Prefabs/SfxManager");
				_instance = GameObject.FindObjectOfType<SfxManager>();
			}
			
			if(_instance == null)
			{
				Debug.LogError("No SfxManager Script in scene! tried to get an Instance of it");
			}
			return _instance;
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		// Persisting means the one SfxManager, and its Sfx source, is reused after each scene
		// load.
		DontDestroyOnLoad(this);

		AudioSource[] SceneSoruses = GetComponents<AudioSource>();
		for(int i = 0; i < SceneSoruses.Length; i++)
		{
			if(SceneSoruses[i].outputAudioMixerGroup.name == "Sfx")
			{
				_sfxAudioSource = SceneSoruses[i];
			}
		}
	}



	public void PlayLoopingSound(string path)
	{
		st.Utils.PlayLoopingSound(path, _sfxAudioSource, 1.0f);
	}
	
	public float PlaySound(string path, OnAudioFinishedDelegate onFinishedDelegate = null, float volume = 1.0f)
	{
		float length = st.Utils.PlaySound(path, _sfxAudioSource, volume);
		
		if(onFinishedDelegate != null)
		{
			_onAudioFinishedDelegate = onFinishedDelegate;
			clipLength = length;
			StartCoroutine(AudioFinishedCoroutine());
		}
		return length;
	}
	
	/// <summary>
	/// If the clip fails to load from Resources, the error is logged and the callback never runs;
	/// otherwise the wait uses clip.length.
	/// </summary>
	public void PlayVO(string path, OnAudioFinishedDelegate onFinishedDelegate = null)
	{
		AudioClip clip = (AudioClip)Resources.Load(path, typeof(AudioClip));
		if (clip == null)
		{
			Debug.LogError("Failed to load audio file : " + path);
		}
		else
		{
			CameraInstance_Main.Instance.GetComponent<AudioSource>().PlayOneShot(clip);
			if(onFinishedDelegate != null)
			{
				_onAudioFinishedDelegate = onFinishedDelegate;
				clipLength = clip.length;
				StartCoroutine(AudioFinishedCoroutine());
			}
		}
	}
	
	/// <summary>
	/// The delegate is captured before the first yield, so overlapping calls each keep their own
	/// callback.
	/// </summary>
	IEnumerator AudioFinishedCoroutine()
	{
		OnAudioFinishedDelegate callback = _onAudioFinishedDelegate;
		yield return new WaitForSeconds(clipLength);
		callback();
		yield break;
	}
}
