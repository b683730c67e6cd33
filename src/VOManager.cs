/*
 * Spaces out voice-over on one AudioSource. Each play records its length and resets a timer, and
 * CanPlayVO refuses new lines until that length has passed. Intro, mid and outro lines come from
 * the story battle data, or from ArenaManager in challenges. Mid and outro lines are queued and
 * fired from Update once the previous line has finished. Skip counters thin out attack lines, and
 * prompt and defeat lines cycle through shuffled orders.
 */
using UnityEngine;



public class VOManager : MonoBehaviour
{
	static VOManager _instance = null;
	
	AudioSource _voAudioSource;
	
	int _selectRangerPromptIndex;
	/// <summary>
	/// Numbered clip suffixes, shuffled in Start and reshuffled by PlayNextVO after each full pass.
	/// </summary>
	int[] _selectedRangerPromprOrder = { 1, 2, 3 };

	int _battleLostIndex;
	int[] _battleLostOrder = {1, 2, 3, 4, 5};



	float _timeSinceLastVO;
	float _timeNeededForLastVO;

	bool _midVOWaiting = false;
	bool _outroVOWaiting = false;

	int _rangerAttacksToSkip = 0;
	//number of times we should skip enemy attack, to give ranger time to talk between attacks
	//random value between 3 and 5


	int _enemyAttacksToSkip = 2;
		//to stop the same enemy attacks being called on VO each time. We skip a random amount of attacks before calling again
		//random value between 2 and 3
		//if called, reset timer


	string _upsellVOPath = "Audio/VO/upsell";
	string _chapterLockedVOPath = "Audio/VO/chapterLocked";
	
	
	
	
	
	
	
	public static VOManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.FindObjectOfType<VOManager>();
			}
			if(_instance == null)
			{
				Debug.LogError("No SfxManager Script in scene! tried to get an Instance of it");
			}
			return _instance;
		}
	}








	void Awake()
	{
		_voAudioSource = GetComponent<AudioSource>();
	}
	
	
	// Use this for initialization
	void Start()
	{
		Debug.Log("Starting VO Manager");
		st.Utils.Shuffle(ref _selectedRangerPromprOrder);
		st.Utils.Shuffle(ref _battleLostOrder);
	}
	
	// Update is called once per frame
	void Update()
	{
		_timeSinceLastVO += Time.deltaTime;


		// Mid has priority: an outro queued at the same time waits until the mid line has played
		// and its length has passed.
		if(_midVOWaiting)
		{
			if(_timeSinceLastVO > _timeNeededForLastVO)
			{
				TriggerMidVO();
				_midVOWaiting = false;
			}
		}
		else if(_outroVOWaiting)
		{
			if(_timeSinceLastVO > _timeNeededForLastVO)
			{
				TriggerOutroVO();
				_outroVOWaiting = false;
			}
		}
	}



	public bool CanPlayVO()
	{
		// Both timers start at zero, so the first call returns true.
		if(_timeSinceLastVO < _timeNeededForLastVO)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Use this for individual audio files
	/// </summary>
	/// <returns><c>true</c>, if V o was played, <c>false</c> otherwise.</returns>
	/// <param name="path">Path.</param>
	public bool PlayVO(string path)
	{
		if(!CanPlayVO())
		{
			return false;
		}
		
		_timeNeededForLastVO = st.Utils.PlayVO(path, _voAudioSource, 1.0f);
		_timeSinceLastVO = 0;
		
		return true;
	}



	/// <summary>
	/// Skips the CanPlayVO check, so it cuts in over any line still running; training battles get
	/// no intro.
	/// </summary>
	public void PlayIntroVO()
	{
		string VOPath = string.Empty;

		if(ArenaManager.Instance.IsArenaTrainingBattle())
		{
			return;
		}

		if(ArenaManager.Instance.IsArenaChallengeBattle())
		{
			VOPath = ArenaManager.Instance.GetIntroVO();
		}
		else
		{
			BattleDetails _battle = GameData.Instance._appDetails.chapters[GameData.Instance._currentChapter].scenes[GameData.Instance._currentScene] as BattleDetails;
			VOPath = "Audio/BattleVO/" + _battle.introVO;
		}

		_timeNeededForLastVO = st.Utils.PlayVO(VOPath, _voAudioSource, 1.0f);
		_timeSinceLastVO = 0;
	}
	public void PlayMidVO()
	{
		if(ArenaManager.Instance.IsArenaChallengeBattle() || ArenaManager.Instance.IsArenaTrainingBattle())
		{
			return;
		}
		
		_midVOWaiting = true;
		//We need to wait for the attack to finish first, so use this flag and trigger Update
	}

	void TriggerMidVO()
	{
		BattleDetails _battle = GameData.Instance._appDetails.chapters[GameData.Instance._currentChapter].scenes[GameData.Instance._currentScene] as BattleDetails;
		string VOPath = "Audio/BattleVO/" + _battle.midVO;
		
		_timeNeededForLastVO = st.Utils.PlayVO(VOPath, _voAudioSource, 1.0f);
		_timeSinceLastVO = 0;
	}

	/// <summary>
	/// Always queued; the arena check happens in TriggerOutroVO when it fires.
	/// </summary>
	public void PlayOutroVO()
	{
		_outroVOWaiting = true;
	}
	void TriggerOutroVO()
	{
		if(ArenaManager.Instance.IsArenaChallengeBattle() || ArenaManager.Instance.IsArenaTrainingBattle())
		{
			return;
		}
		
		BattleDetails _battle = GameData.Instance._appDetails.chapters[GameData.Instance._currentChapter].scenes[GameData.Instance._currentScene] as BattleDetails;
		string VOPath = "Audio/BattleVO/" + _battle.outroVO;
		
		_timeNeededForLastVO = st.Utils.PlayVO(VOPath, _voAudioSource, 1.0f);
		_timeSinceLastVO = 0;
	}



	public float PlayRangerAttackVO(int moveType)
	{
		if(!CanPlayVO())
		{
			return 0;
		}
		
		// Starting from 0, the first attack plays. After a play the counter becomes 3 or 4 (Range
		// excludes 5), so at 3 the next two attacks are skipped and the third plays.
		_rangerAttacksToSkip--;
		if(_rangerAttacksToSkip > 0)
		{
			return 0;
		}
		// The counter resets before the megazord and combo check, so attacks in those battles
		// still use up the count while returning 0.
		_rangerAttacksToSkip = UnityEngine.Random.Range(3, 5);
		


		if(!BattleScene.Instance.IsMegazordBattle() && !BattleScene.Instance.IsComboSelected())
		{
			BattleScene.Instance._selectedRanger.GetComponent<RangerAnimations>().TriggerAttackVOAnimation(moveType);
			_timeNeededForLastVO = BattleScene.Instance._selectedRanger.GetComponent<BattleCharacter>().PlayAttackVO(moveType);
			_timeSinceLastVO = 0;
			return _timeNeededForLastVO;
		}
		
		return 0;
	}
	
	
	
	
	public float PlayEnemyAttackVO(int moveType)
	{
		if(!CanPlayVO())
		{
			return 0;
		}


		// Starting from 2, the first enemy attack is skipped and the second plays.
		_enemyAttacksToSkip--;
		if(_enemyAttacksToSkip > 0)
		{
			return 0;
		}


		BattleScene.Instance._selectedEnemy.GetComponent<CharacterAnimations>().TriggerAttackVOAnimation(moveType);
		float _time = BattleScene.Instance._selectedEnemy.GetComponent<BattleCharacter>().PlayAttackVO(moveType);

		// Timers and the counter change only when a clip played; otherwise the counter stays at or
		// below zero and the next attack tries again.
		if(_time > 0)
		{
			_timeSinceLastVO = 0;
			_timeNeededForLastVO = _time;

			_enemyAttacksToSkip = UnityEngine.Random.Range(2, 4);
		}

		return _time;
	}



	public float PlaySelectRangerPromptVO()
	{
		if(!CanPlayVO())
		{
			return 0;
		}
		
		return PlayNextVO(ref _selectRangerPromptIndex, ref _selectedRangerPromprOrder, "PR_VO_selectRanger_");
	}



	public float PlayBattleLostVO()
	{
		// Defeat lines skip the CanPlayVO check.
		return PlayNextVO(ref _battleLostIndex, ref _battleLostOrder, "PR_VO_battleLost_");
	}









	/// <summary>
	/// Plays order[index] and advances. After the last entry it reshuffles and wraps, so {3, 1, 2}
	/// plays clips 3, 1 and 2 and then starts a new order.
	/// </summary>
	float PlayNextVO(ref int index, ref int[] order, string baseFilename)
	{
		string VOPath = "Audio/BattleVO/" + baseFilename + order[index];
		_timeNeededForLastVO = st.Utils.PlayVO(VOPath, _voAudioSource, 1.0f);
		_timeSinceLastVO = 0;


		index ++;
		if(index >= order.Length)
		{
			RandomiseSoundOrder(order);
			index = 0;
		}

		return _timeNeededForLastVO;
	}



	public void PlayUpsellVO()
	{
		if(!CanPlayVO())
		{
			return;
		}
		
		_timeNeededForLastVO = st.Utils.PlayVO(_upsellVOPath, _voAudioSource, 1.0f);
		_timeSinceLastVO = 0;
	}
	
	public void PlayChapterLockedVO()
	{
		if(!CanPlayVO())
		{
			return;
		}
		
		_timeNeededForLastVO = st.Utils.PlayVO(_chapterLockedVOPath, _voAudioSource, 1.0f);
		_timeSinceLastVO = 0;
	}



















	
	
	/// <summary>
	/// Remembers the last-played value. If the array starts with that value after shuffling, the
	/// first and last entries swap so the same line is not heard twice in a row: last 2 with {2, 3,
	/// 1} becomes {1, 3, 2}.
	/// </summary>
	void RandomiseSoundOrder(int[] orderArray)
	{
		int lastVal = orderArray[orderArray.Length -  1];
		st.Utils.Shuffle(ref orderArray);
		
		if(orderArray[0] == lastVal)
		{
			orderArray[0] = orderArray[orderArray.Length - 1];
			orderArray[orderArray.Length - 1] = lastVal;
		}
	}
}
