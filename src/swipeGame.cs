/*
 * Runs a timed swipe minigame for a ranger power-up. StartGame reads the saber difficulty and
 * derives from it the guide size, the number of targets and the time allowed per swipe. It also
 * sets the ranger colours and names, starts the game coroutine and returns the total allowed time.
 * The coroutine spawns one swipe guide at a time and waits for that guide to call CompleteSwipe
 * before spawning the next. IncrementScore adds points along the way. After the last target,
 * EndGame averages the score over the targets, records it and marks the turn's minigame finished.
 */
using UnityEngine;
using System.Collections;
using st;

public class swipeGame : MonoBehaviour
{
	/// <summary>
	/// Only values 0 to 4 are rolled as swipe directions; START_POSE is just passed to the power-up
	/// animation.
	/// </summary>
	public enum swipePoses
	{
		TL_BR = 0,
		TR_BL,
		T_B,
		L_R,
		R_L,
		START_POSE
	}

	public const float _minTime = 3f;
	public const float _maxTime = 4.5f;
	
	private float _difficulty = 0.5f;
	/// <summary>
	/// Reset sets this from difficulty, but StartGame then overwrites it with targets times swipe
	/// time.
	/// </summary>
	private float _totalTime = _maxTime;
	private bool _isTutorial;

	private static swipeGame _instance;
	
	private string _targetPrefabPath = "Prefabs/BattlePrefabs/MiniGames/Target_Swipe_2";
	protected Camera _camera;
	protected Vector3 _bottomLeftBound;
	protected Vector3 _topRightBound;
	
	protected float _size;
	protected int _numTargets;

	protected const float _minSpeed = 1.5f;
	protected const float _maxSpeed = 2.5f;
	
	private const int _minNumTargets = 2;
	private const int _maxNumTargets = 6;
	
	private const float _swipeTimeEasy = 2.5f;
	private const float _swipeTimeHard = 1f;
	private float _maxSwipeTime;
	
	private const float _minSize = 0.7f;
	private const float _maxSize = 1f;
	
	private const float _sizeVariation = 0.05f;
	
	private Transform _parentTransform;
	
	private float _score;
	private string _moveName;
	private bool _swipeCompleted;
	
	/// <summary>
	/// Starts at TL_BR (0), so the first rolled pose can never be TL_BR.
	/// </summary>
	private swipePoses lastPose;

	private Color _rangerColor = Color.white, _rangerColor2 = Color.white;
	private string _rangerName = "NoRangerNameEntered", _rangerName2 = "NoRangerNameEntered";
	
	/// <summary>
	/// Lazily looks the component up in the scene and caches it; it logs and returns null if there
	/// is none.
	/// </summary>
	public static swipeGame Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(swipeGame)) as swipeGame;
			}
			if (_instance == null)
			{
				Debug.Log("No swipeGame Script in scene! tried to get an Instance of it");
			}
			return _instance;
		}
	}
	
	#region public
	
	public void Reset()
	{
		_difficulty = GameData.Instance.data.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_saber);
		// Mathf.Lerp clamps difficulty to 0..1, giving 3 to 4.5 seconds.
		_totalTime = Mathf.Lerp(_minTime, _maxTime, _difficulty);
		_score = 0f;
	}

	public float StartGame(string moveNameStringID = "PR_STR_MOVE_SABER")
	{
		Reset();
		
		_moveName 	= Strings.Instance.GetString(moveNameStringID);
		
		BattleScene.Instance.UpdateScoreDisplay(-1, (int)(_difficulty * 100f), _moveName, new Color32(255,255,0,255));
		
		_isTutorial = TutorialManager.Instance.PlayTutorial(TutorialType.TUT_SWIPE);
		
		_parentTransform = GameObject.Find("Holder_GeneratedObjects").transform;
		_camera = CameraInstance_UI.Instance.GetCamera();
		
		CameraController.Instance.SetWobbleTarget(0f, 0f);
		
		// Easy gives size 1 and hard gives 0.7, then up to 0.05 of random jitter either way.
		_size = Mathf.Lerp(_maxSize, _minSize, _difficulty);
		_size += Random.Range(-_sizeVariation, _sizeVariation);
		
		// For example, difficulty 0 gives 2 targets, 0.5 gives 4 and 1 gives 6, so this is never
		// zero.
		_numTargets = Mathf.RoundToInt(Mathf.Lerp(_minNumTargets, _maxNumTargets, _difficulty));
		
		// The play area spans viewport x 0.05 to 0.85 and y 0.15 to 0.85, 3 units in front of the
		// camera.
		_bottomLeftBound = _camera.ViewportToWorldPoint(new Vector3(_sizeVariation, 0.15f, 3f));
		_topRightBound = _camera.ViewportToWorldPoint(new Vector3(0.85f, 0.85f, 3f));
	
		// Falls from 2.5 s when easy to 1 s when hard; 0.5 gives 1.75 s.
		_maxSwipeTime = Mathf.Lerp(_swipeTimeEasy, _swipeTimeHard, _difficulty);
		
		_score = 0f;

		// In megazord battles, move choice 2 means sword and blue, and anything else means claw
		// and green; both guide colours and names match.
		if (BattleScene.Instance.IsMegazordBattle())
		{
			if (RangerTurn.Instance._moveChoice == 2)
			{
				BattleScene.Instance._selectedRanger.BroadcastMessage("EnableSword"); 
				BattleScene.Instance._selectedRanger.SendMessage("AnimateToSwordPowerUp");
				_rangerColor = new Color(0.00f,0.59f,0.84f,1f);
				_rangerColor2 = _rangerColor;
				_rangerName = _rangerName2 = "blue";
			}
			else
			{
				BattleScene.Instance._selectedRanger.SendMessage("AnimateToClawPowerUp");
				_rangerColor = new Color(0.33f,0.83f,0.72f,1f);
				_rangerColor2 = _rangerColor;
				_rangerName = _rangerName2 = "green";
			}
		}
		else if (BattleScene.Instance.IsComboSelected())
		{
			BattleScene.Instance.GetComboRanger1().BroadcastMessage("EnableSaber"); 
			BattleScene.Instance.GetComboRanger2().BroadcastMessage("EnableSaber");
			BattleScene.Instance.GetComboRanger1().SendMessage("AnimateToSwipePowerUp", swipePoses.START_POSE);
			BattleScene.Instance.GetComboRanger2().SendMessage("AnimateToSwipePowerUp", swipePoses.START_POSE);
			_rangerColor = BattleScene.Instance.GetComboRanger1().GetComponent<BattleCharacter>().GetColor();
			_rangerColor2 = BattleScene.Instance.GetComboRanger2().GetComponent<BattleCharacter>().GetColor();
			_rangerName = BattleScene.Instance.GetComboRanger1().name;
			_rangerName2 = BattleScene.Instance.GetComboRanger2().name;
		}
        else 
		{
			BattleScene.Instance._selectedRanger.BroadcastMessage("EnableSaber"); 
			BattleScene.Instance._selectedRanger.SendMessage("AnimateToSwipePowerUp", swipePoses.START_POSE);
			_rangerColor = BattleScene.Instance._selectedRanger.GetComponent<BattleCharacter>().GetColor();
			_rangerColor2 = _rangerColor;
			_rangerName = _rangerName2 = BattleScene.Instance.GetChosenRangerName();
		}
		
		StartCoroutine(PlayGameCoroutine());
		// For example, difficulty 0.5 gives 4 targets × 1.75 s = 7 s.
		_totalTime = _numTargets * _maxSwipeTime;

		return _totalTime;
	}
	
	protected void EndGame()
	{	
		// This average is divided by at least 2, since StartGame never sets fewer targets.
		float result = _score / (float)_numTargets;

		RangerTurn.Instance._achievedScore = result;
		
		PR_Analytics.Instance.MiniGameFinishedEvent("swipe", result, _difficulty);
		
		GameData.Instance.data.tutorials.UpdateScore(TutorialType.TUT_SWIPE, result);
		GameData.Instance.data.difficulty.UpdateDifficulty(result, DifficultySettings.diffGameType.gt_saber);
	
		BattleScene.Instance.UpdateScoreDisplay((int) (result * 100f), (int)(_difficulty * 100f), _moveName, new Color32(255,255,0,255));
	
		// Runs after UpdateDifficulty, so the stored difficulty and the time reflect the new
		// result, and the score is zeroed.
		Reset();
	
		RangerTurn.Instance._powerUpMinigameFinished = true;
	}
	
	public void IncrementScore(float newScore)
	{
		_score += newScore;
	}
	
	#endregion
	
	#region gameflow
	
	IEnumerator PlayGameCoroutine()
	{	
		for (int i = 0; i < _numTargets; i++)
		{
			// The flag is cleared before spawning, so the loop below waits, checking once per
			// frame, for this guide's callback only.
			_swipeCompleted = false;
			
			SpawnSwipeGuide();
			
			while (!_swipeCompleted)
			{
				yield return null;
			}
		}
		EndGame();
	}
	
	#endregion
	
	#region swipeguide
	
	void SpawnSwipeGuide()
	{
		//roll you angle of attack
		swipePoses pose;
		do
		{
			// The integer Random.Range excludes 5, so this yields 0 to 4 and rerolls until it
			// differs from the previous pose.
			pose = (swipePoses)Random.Range(0,5);
		}while(pose == lastPose);
		
		lastPose = pose;
		
		float angle = 0f;
		switch(pose)
		{			
			case swipePoses.L_R:
				angle = -180f;
			break;
			case swipePoses.R_L:
				angle = 0f;
			break;
			case swipePoses.TL_BR:
				angle = -135f;
			break;
			case swipePoses.TR_BL:
				angle = -45f;
			break;
			case swipePoses.T_B:
				angle = -90f;
			break;
		}
		
		// The integer range gives -10 to 9 degrees of jitter.
		angle += Random.Range(-10, 10);
		
		//do our position
		float length = 5f;
		Vector3 center = 0.5f*(_bottomLeftBound + _topRightBound);
		// Above half difficulty, the guide gets shorter and drifts from the centre. At difficulty
		// 1, alpha is 1 and the length is 4 to 4.8. At difficulty 0.75, alpha is 0.55.
		if (_difficulty > 0.5f)
		{
			float alpha = 0.1f+0.9f*(2f*(_difficulty - 0.5f));
			length -= alpha*Random.Range(0.2f, 1f);
			// This is half the slack between the area width and the guide length, so the offset
			// stays within that slack.
			float xDiff = 0.5f*(Mathf.Abs(_topRightBound.x - _bottomLeftBound.x)-length);
			float yDiff = 0.5f*(Mathf.Abs(_topRightBound.y - _bottomLeftBound.y)-length);
			center.x += alpha*Random.Range(-xDiff,xDiff);
			center.y += alpha*Random.Range(-yDiff,yDiff);
		}
		
		//spawn guide
		GameObject newGuide = st.Utils.Instantiate(_targetPrefabPath);
		
		newGuide.transform.position = center;
		newGuide.transform.parent = _parentTransform;
		
		swipeGuide guide = newGuide.GetComponent<swipeGuide>();
		// CompleteSwipe is passed as the callback that lets the coroutine move to the next target.
		guide.Init(length, angle, _maxSwipeTime, _camera, _rangerColor, _rangerColor2, _rangerName, _rangerName2, CompleteSwipe, _isTutorial);
	}
	
	public void CompleteSwipe()
	{
		_swipeCompleted = true;
	}
	
	#endregion
}
