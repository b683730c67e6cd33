/*
 * Runs a multitap mini-game: a single target is placed at the selected ranger's feet, and that
 * target's script runs the tapping and reports a score back through EndGame. Reset turns the
 * stored kick difficulty into a time limit and a required hit count. StartGame styles the target
 * with materials named after the ranger and returns the time limit. EndGame stores the score on
 * RangerTurn, updates the tutorial and difficulty data, and sets the finished flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class multitapGame : MonoBehaviour {

	private bool _isTutorial;
	private static multitapGame _instance;

	public const float _minTime = 3f;
	public const float _maxTime = 4.5f;

	public const int _minHits = 5;
	public const int _maxHits = 30;

	protected Camera _camera;

	protected float _size;
	private Transform _parentTransform;

	private string _moveName = "Kick";

	private float _difficulty = 0.5f;
	private float _totalTime = _maxTime;

	private int _targetNumHits = _maxHits;

	private string _targetPrefabPath = "Prefabs/BattlePrefabs/MiniGames/Target_Multitap_2";

	/// <summary>
	/// Finds the scene's multitapGame on first use; when none exists it logs a message and returns
	/// null.
	/// </summary>
	public static multitapGame Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<multitapGame>();
			}

			if (_instance == null)
			{
				Debug.Log("No multitapGame Script in scene! tried to get an Instance of it"); 
			}

			return _instance;
		}
	}

	/// <summary>
	/// Reset globals from the current difficulty.
	/// </summary>
	public void Reset()
	{
		_difficulty = GameData.Instance.data.difficulty.GetCurrentDifficulty( DifficultySettings.diffGameType.gt_kick);

		// Both values rise with difficulty, e.g. 0.5 gives 3.75 seconds and Lerp(5, 30, 0.5) =
		// 17.5, which RoundToInt turns into 18 hits.
		_totalTime = Mathf.Lerp(_minTime, _maxTime, _difficulty);
		
		_targetNumHits =  Mathf.RoundToInt( Mathf.Lerp(_minHits,_maxHits,_difficulty) );
	}

	/// <summary>
	/// Reset and generate all the targets for the minigame.
	/// </summary>
	public float StartGame(string moveNameStringID = "PR_STR_MOVE_KICK")
	{
		Reset ();

		_moveName = Strings.Instance.GetString(moveNameStringID);
		
		//difficulty update
		BattleScene.Instance.UpdateScoreDisplay(-1, (int)(_difficulty*100), _moveName, new Color32(255,255, 0, 255 ) );
		
		_isTutorial = TutorialManager.Instance.PlayTutorial (TutorialType.TUT_MULTITAP);

		_parentTransform = GameObject.Find ("Holder_GeneratedObjects").transform;
		_camera = CameraInstance_Main.Instance.GetCamera ();
		
		//reset camera
		CameraController.Instance.SetWobbleTarget (0f, 0f);

		_size = 2f;

		GameObject obj = st.Utils.Instantiate (_targetPrefabPath);
		// The small y offset lifts the target just above the ranger's position.
		obj.transform.position = BattleScene.Instance._selectedRanger.transform.position + new Vector3(0,0.01f,0);
			
		string name = BattleScene.Instance._selectedRanger.name;
		if(BattleScene.Instance.IsMegazordBattle()){
			// Megazord battles always use the black material set.
			name = "black";
		}

		var prefix = "Materials/NewUI/MultitapGame/" + name;
		// get target object
		GameObject target = obj.transform.Find("Target").gameObject;
		target.GetComponent<Renderer>().material = st.Utils.LoadMaterial( prefix+"_multitapTargetCircle" );
		// get progress object (the ring that shrinks)
		GameObject progress = target.transform.Find("Progress").gameObject;
		progress.GetComponent<Renderer>().material = st.Utils.LoadMaterial( prefix+"_multitapProgressRing" );
			
		//parent masks
		obj.transform.parent = _parentTransform;

		//script
		multitapTargetScript targetScript = target.GetComponent<multitapTargetScript> ();
		// The target script calls EndGame when it finishes; the same time and hit values are
		// returned to the caller.
		targetScript.Init (new multitapTargetScript.OnMultitapEndDelegate (EndGame), _totalTime, _targetNumHits, _camera, _isTutorial);

		return _totalTime;
	}

	/// <summary>
	/// Reset runs after UpdateDifficulty so the next round's time and hits follow the new
	/// difficulty, and the finished flag is set last, after the score is stored.
	/// </summary>
	protected void EndGame(float score)
	{
		RangerTurn.Instance._achievedScore = score;

		// analytics event
		PR_Analytics.Instance.MiniGameFinishedEvent("multitap",score,_difficulty);

		// update tutorial score
		GameData.Instance.data.tutorials.UpdateScore(TutorialType.TUT_MULTITAP,score); 

		// update difficulty
		GameData.Instance.data.difficulty.UpdateDifficulty(score,DifficultySettings.diffGameType.gt_kick);

		//update scoreBar
		BattleScene.Instance.UpdateScoreDisplay((int)(score*100),(int)(_difficulty*100), _moveName, new Color32(255,255, 0, 255 ) );

		Reset ();

		RangerTurn.Instance._powerUpMinigameFinished = true;
	}
}
