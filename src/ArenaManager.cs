/*
 * Runs arena mode across scene loads. It tracks whether a training or challenge battle is active,
 * the current challenge and round, an eased running score, a star count that can only fall, and XP
 * summed over rounds. Menus call LaunchMenu, StartTraining or StartChallenge, and battle scenes
 * read the details back and feed AddScore. StartNextBattle advances rounds, and EndChallenge
 * freezes the score, plays closing voice-over and saves through ArenaSaveLoad. ExitArena clears
 * the mode flags and reopens the matching arena menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using st;




public class ArenaManager : MonoBehaviour 
{
	

	
	
	
	
	
	bool _isTrainingBattle;
	bool _isChallengeBattle;
	ChallengeDetails _currentChallenge;
	
	
	/// <summary>
	/// Stars start at the maximum and UpdateStarScore only ever lowers them, so a challenge keeps
	/// its worst round.
	/// </summary>
	int _currentStars = _maxStars;
	const int _maxStars = 3;
	
	
	bool _challengeEnded;
	int _challengeRound;
	float _currentScore;
	float _scoreToAdd;
	
	
	
	
	
	TrainingDetails _trainigDetails;
	ChallengeChosenRangers _chosenChallengeRangers;
	Dictionary<string, int> _challengeXPSoFar = new Dictionary<string,int>();
	
	
	static ArenaManager _instance = null;
	/// <summary>
	/// Uses a manager already in the scene if there is one; otherwise it instantiates the prefab
	/// and searches again.
	/// </summary>
	public static ArenaManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.FindObjectOfType<ArenaManager>();
			}
			if(_instance == null)
			{
				st.Utils.Instantiate("Prefabs/Arena/ArenaManagerPrefab");
				_instance = GameObject.FindObjectOfType<ArenaManager>();
			}
			return _instance;
		}
	}



	/// <summary>
	/// Run at the start of every challenge so score, stars, round and XP from a previous run don't
	/// carry over; mode flags and chosen rangers are left as they are.
	/// </summary>
	void ResetVariables()
	{
		_challengeEnded = false;
		_challengeRound = 0;
		_currentStars = _maxStars;
		_currentScore = 0;
		_scoreToAdd = 0;
		
		_challengeRound = 0;
		_challengeXPSoFar = new Dictionary<string, int>();
	}


	// Use this for initialization
	void Start () 
	{
		// Keeping the object alive across LoadScene is what carries the flags and challenge data
		// from the menu into the battle scene.
		DontDestroyOnLoad(this);
		ResetVariables();
	}




	// Update is called once per frame
	void Update () 
	{
		UpdateScore();
	}






	/// <summary>
	/// Eases pending points into the visible score: each frame moves 4 × deltaTime of what remains.
	/// At 60 fps (deltaTime ≈ 0.0167) about 6.7% moves, so 1000 pending adds about 67 on the first
	/// frame. After the challenge ends nothing more moves.
	/// </summary>
	void UpdateScore()
	{
		if(_challengeEnded)
		{
			return;
		}
		
		if(_scoreToAdd > 0)
		{
			float toAdd = _scoreToAdd * Time.deltaTime * 4f;
			_scoreToAdd -= toAdd;
			_currentScore += toAdd;
		}
		
		// Neither total can drop below zero.
		_currentScore = Mathf.Max(_currentScore, 0f);
		_scoreToAdd = Mathf.Max(_scoreToAdd, 0f);
	}


	/// <summary>
	/// Last scored attack type other than heart and guard; -1 means none yet.
	/// </summary>
	int recentAttackTypes = -1;
	public void AddScore(float score, float difficulty, DifficultySettings.diffGameType type)
	{
		float modifier = 1f;
		if(type == DifficultySettings.diffGameType.gt_heart)
		{
			modifier *= 0.2f;
		}
		else if(type == DifficultySettings.diffGameType.gt_guard)
		{
			modifier *= 1.2f;
		}
		else
		{
			if((int)type == recentAttackTypes)
			{
				modifier = 0.75f;
			}
			else
			{
				modifier = 1f;
			}
			// Heart and guard never reach this branch, so they don't break a run of repeated
			// attacks.
			recentAttackTypes = (int)type;
		}
		
		// Example: score 0.5 and difficulty 1 give 0.55 × 0.5 × 0.5 × 2000 + 500 = 775. That
		// becomes 155 for heart, 930 for guard, and 581.25 for an attack type repeated back to
		// back.
		float baseScore = (score + 0.05f) * (score) * (score) * 2000f + (difficulty * 500f);
		_scoreToAdd += baseScore * modifier;
		
		
		// The bonus range grows with score, e.g. 0 to 130 at score 0.5.
		float randomBonus = UnityEngine.Random.Range(0.0f, 30.0f + (200.0f * score));
		
		_scoreToAdd += randomBonus;
	}
	
	
	public int GetScore()
	{
		return (int)_currentScore;
	}
	
	public int GetStars()
	{
		UpdateStarScore();
		return _currentStars;
	}
	
	
	public void UpdateStarScore()
	{
		// Takes the lower of the kept stars and the current battle's stars, so rounds with 2 then
		// 3 stars leave 2.
		_currentStars = Mathf.Min(_currentStars, BattleScene.Instance._progress.GetNumStarsWon());
	}
	public void SaveScoreAndStars()
	{
		UpdateStarScore();
		ArenaSaveLoad.UpdateScore(_currentChallenge.uniqueTitleStringID, _currentStars, (int)_currentScore);
	}
	
	
	/// <summary>
	/// Adds each key of the current battle's XP into the challenge total, inserting keys not seen
	/// before.
	/// </summary>
	void AddLastBattleToChallengeXP()
	{
		Dictionary<string, int> lastXP = BattleScene.Instance._progress.GetXPToAdd();
		
		foreach(KeyValuePair<string, int> entry in lastXP)
		{
			if(_challengeXPSoFar.ContainsKey(entry.Key))
			{
				_challengeXPSoFar[entry.Key] += entry.Value;
			}
			else
			{
				_challengeXPSoFar.Add(entry.Key, entry.Value);
			}
		}
	}
	/// <summary>
	/// StartNextBattle already folds each finished round in, so this call adds the round in
	/// progress and then returns the live total dictionary.
	/// </summary>
	public Dictionary<string, int> GetXPToAdd()
	{
		AddLastBattleToChallengeXP();
		return _challengeXPSoFar;
	}
	
	
	
	
	
	/// <summary>
	/// ExitArena passes "training", "ranger", "megazord" or "none". Each known subtype logs a
	/// navigation event and opens its mode screen on top of the type select screen. Any other
	/// string opens only the type select screen and logs nothing.
	/// </summary>
	public void LaunchMenu(string subtype = "none")
	{
		
		if(subtype == "none")
		{
			PR_Analytics.Instance.NavigationEvent("ArenaMenu");
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amTypeSelect");
		}
		else if(subtype == "training")
		{
			PR_Analytics.Instance.NavigationEvent("ArenaMenu_Training");
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amTypeSelect");
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amTrainingMode");
		}
		else if(subtype == "ranger")
		{
			PR_Analytics.Instance.NavigationEvent("ArenaMenu_RangerChallenge");
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amTypeSelect");
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amRangerChallengeMode");
		}
		else if(subtype == "megazord")
		{
			PR_Analytics.Instance.NavigationEvent("ArenaMenu_MegazordChallenge");
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amTypeSelect");
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amMegazordChallengeMode");
		}
		else
		{
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amTypeSelect");
		}
	}













	public void StartTraining(TrainingDetails details)
	{
		// The flag and details are set before the scene loads so the training scene can read them
		// back through this manager.
		_isTrainingBattle = true;
		_trainigDetails = details;


		//Scene to load
		AppController.Instance.LoadScene("ArenaTrainingScene");
	}
	
	public TrainingDetails GetTrainingDetails()
	{
		return _trainigDetails;
	}
	
	
	
	public ChallengeChosenRangers GetChallengeChosenRangers()
	{
		return _chosenChallengeRangers;
	}	
	
	
	
	public bool IsArenaTrainingBattle()
	{
		return _isTrainingBattle;
	}
	
	public bool IsArenaChallengeBattle()
	{
		return _isChallengeBattle;
	}	
	
	
	
	/// <summary>
	/// Leaving a flag set would make later story battles count as arena battles; VOManager, for
	/// one, skips mid and outro lines while either flag is set.
	/// </summary>
	public void StopAnyActiveArenaModes()
	{
		_isChallengeBattle = false;
		_isTrainingBattle = false;
	}
	
	public string GetIntroVO()
	{
		string VOPath = "Audio/Arena/PR_VO_arena_challengeRound_";
		
		// A one-battle challenge gets "Begin" and the last round gets "Final". Otherwise the round
		// is one-based, so index 1 of 3 battles gives "...challengeRound_2".
		if(_currentChallenge.battles.Count <= 1)
		{
			return VOPath + "Begin";
		}
		else if(IsLastBattleInChallenge())
		{
			return VOPath + "Final";
		}
		else
		{
			return VOPath + (_challengeRound + 1);
		}
	}
	
	
	public string GetIntroText()
	{
		if(_currentChallenge.battles.Count <= 1)
		{
			return Strings.Instance.GetString("PR_STR_START_CHALLENGE");
		}
		else if(IsLastBattleInChallenge())
		{
			return Strings.Instance.GetString("PR_STR_FINAL_ROUND");
		}
		else
		{
			// The label uses the round number stored in the battle data, not the index.
			return Strings.Instance.GetString("PR_STR_ROUND") + " " + _currentChallenge.battles[_challengeRound].roundNumber;
		}
	}
	
	
	
	/// <summary>
	/// Picks a win, high-score or fail line, and ends with 1, 2 or 3 because integer Random.Range
	/// excludes its upper bound.
	/// </summary>
	public string GetChallengeEndVO(bool newHighScore = false)
	{
		string VOPath = "Audio/Arena/PR_VO_arena_challenge_";

		if(BattleScene.Instance._progress.IsWon())
		{
			if(newHighScore)
			{
				VOPath += "highScore_";
			}
			else
			{
				VOPath += "win_";
			}

		}
		else
		{
			VOPath += "fail_";
		}

		//Append random int
		VOPath += UnityEngine.Random.Range(1,4);
		return VOPath;
	}
	
	
	public bool IsLastBattleInChallenge()
	{
		// True once the index reaches the last battle, e.g. index 2 of 3.
		return _challengeRound >= (_currentChallenge.battles.Count - 1);
	}
	
	
	
	
	
	
	public void SetCurrentChallenge(string challengeName)
	{
		_currentChallenge = ArenaData.Instance.GetChallenge(challengeName);
	}
	
	
	
	public void StartChallenge(string challengeName, ChallengeChosenRangers details = null)
	{
		ResetVariables();
		
		SetCurrentChallenge(challengeName);
		
		
		if(_currentChallenge == null)
		{
			return;
		}
		
		
		// The final battle's ranger count decides whether a choice is needed. With fewer than 5
		// and no details, it opens the ranger picker and returns without setting the challenge
		// flag or loading a scene, so the battle only starts on a call that passes details.
		int numPlayerRangers = _currentChallenge.battles[_currentChallenge.battles.Count - 1].rangers.Count;
		if(numPlayerRangers < 5 && details == null)
		{
			UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/Menu/amChallengeRangerSelectSimple");
			return;
		}
		
		
		_chosenChallengeRangers = details;
		_isChallengeBattle = true;
		
		
		//Scene to load
		AppController.Instance.LoadScene("ArenaChallengeScene");
	}
	
	
	public ChallengeDetails GetCurrentChallengeDetails()
	{
		return _currentChallenge;
	}
	
	public ChallengeBattleDetails GetCurrentBattleDetails()
	{
		return _currentChallenge.battles[_challengeRound];
	}
	
	
	
	/// <summary>
	/// Replays with the same chosen rangers, and StartChallenge resets score, stars, round and XP.
	/// </summary>
	public void RestartChallenge()
	{
		StartChallenge(_currentChallenge.uniqueTitleStringID, _chosenChallengeRangers);
	}
	
	public void RestartTraining()
	{
		StartTraining(_trainigDetails);
	}
	
	
	/// <summary>
	/// Stars and XP are taken from the finished round before the index moves on, since both read
	/// the current battle's progress.
	/// </summary>
	public void StartNextBattle()
	{
		UpdateStarScore();
		AddLastBattleToChallengeXP();
		_challengeRound++;
		AppController.Instance.LoadScene("ArenaChallengeScene");
	}
	
	
	/// <summary>
	/// Setting the flag first freezes the score, so points not yet eased in are dropped. The
	/// high-score check has to run before saving, because saving raises the stored high score to
	/// this score and the comparison would then fail.
	/// </summary>
	public void EndChallenge()
	{
		_challengeEnded = true;
		VOManager.Instance.PlayVO(GetChallengeEndVO(IsNewHighScore()));
		SaveScoreAndStars();
	}

	
	bool IsNewHighScore()
	{
		if(GetScore() > ArenaSaveLoad.GetHighScore(_currentChallenge.uniqueTitleStringID))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The mode flags are read before StopAnyActiveArenaModes clears them, so the menu reopens on
	/// the same mode.
	/// </summary>
	public void ExitArena()
	{
		string returnTo = "none";
		
		if(IsArenaTrainingBattle())
		{
			returnTo = "training";
		}
		else if(IsArenaChallengeBattle())
		{
			
			if(BattleScene.Instance.IsMegazordBattle())
			{
				returnTo = "megazord";
			}
			else
			{
				returnTo = "ranger";
			}
		}
		
		StopAnyActiveArenaModes();
		AppController.Instance.GoToMainMenuAndLaunchArenaMenu(returnTo);
	}
}
