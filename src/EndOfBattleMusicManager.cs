/*
 * Plays end-of-battle sounds through the AudioSource on this object that is routed to the
 * "BattleEndSfx" mixer group. Instance finds the manager in the scene or instantiates its prefab,
 * and logs an error if it still has none. Unlike SfxManager it doesn't call DontDestroyOnLoad.
 * Optional callbacks fire after the length that PlaySound returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndOfBattleMusicManager : MonoBehaviour
{

	
	public delegate void				OnAudioFinishedDelegate();
	public OnAudioFinishedDelegate		_onAudioFinishedDelegate;


	
	
	static EndOfBattleMusicManager _instance = null;
	AudioSource _battleEndSfxAudioSource;
	float clipLength;

	public static EndOfBattleMusicManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.FindObjectOfType<EndOfBattleMusicManager>();
			}
			
			if(_instance == null)
			{
				//Try loading it
				st.Utils.Instantiate("Prefabs/EndOfBattleMusicManager");
				_instance = GameObject.FindObjectOfType<EndOfBattleMusicManager>();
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
		// If several sources match, the last one wins; if none match, the field stays null.
		AudioSource[] SceneSoruses = GetComponents<AudioSource>();
		for(int i = 0; i < SceneSoruses.Length; i++)
		{
			if(SceneSoruses[i].outputAudioMixerGroup.name == "BattleEndSfx")
			{
				_battleEndSfxAudioSource = SceneSoruses[i];
			}
		}
	}

	public void PlayLoopingOutroSfx(bool battleWon)
	{
		if(battleWon)
			st.Utils.PlayLoopingSound("Audio/BattleEndScreen/battle_end_screen_appear_win", _battleEndSfxAudioSource, 1.0f);
		else
			st.Utils.PlayLoopingSound("Audio/BattleEndScreen/battle_end_screen_appear_fail", _battleEndSfxAudioSource, 1.0f);
	}

	public float PlaySound_BattleEnd(string path, OnAudioFinishedDelegate onFinishedDelegate = null, float volume = 1.0f)
	{
		float length = st.Utils.PlaySound(path, _battleEndSfxAudioSource, volume);
		
		if(onFinishedDelegate != null)
		{
			_onAudioFinishedDelegate = onFinishedDelegate;
			clipLength = length;
			StartCoroutine(AudioFinishedCoroutine());
		}
		return length;
	}

	public void PlayLoopingSound_BattleEnd(string path)
	{
		st.Utils.PlayLoopingSound(path, _battleEndSfxAudioSource, 1.0f);
	}

	/// <summary>
	/// The callback and length are read before the first yield, which StartCoroutine runs
	/// immediately, so a later call that replaces the field does not change this wait.
	/// </summary>
	IEnumerator AudioFinishedCoroutine()
	{
		OnAudioFinishedDelegate callback = _onAudioFinishedDelegate;
		yield return new WaitForSeconds(clipLength);
		callback();
		yield break;
	}

}
