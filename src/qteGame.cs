/*
 * Runs a quick-time punch mini-game that shows a series of timed targets one at a time, averages
 * their scores and reports the result. StartGame derives the target count and per-target time from
 * the stored punch difficulty, then starts PlayGameCoroutine. The coroutine spawns each target and
 * waits until qteCompleteCallback marks it done. SpawnQTE places each target in one screen corner,
 * styles it for the chosen ranger and moves the camera toward a matching pose. EndGame divides the
 * summed score by the target count and hands it to RangerTurn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class qteGame : MonoBehaviour 
{

	private bool _isTutorial;
	private static qteGame _instance;

	public enum qtePoses
	{
		TL,
		TR,
		BL,
		BR
	}

	public const float _minTime = 3f;
	public const float _maxTime = 4.5f;

	protected Camera _camera;
	protected Vector3 _bottomLeftBound;
	protected Vector3 _topRightBound;
	protected float _size;
	protected int _numTargets;
	
	protected const float _minSpeed = 1.5f;
	protected const float _maxSpeed = 2.5f;

	private const int _minNumTargets = 3;
	private const int _maxNumTargets = 8;
	private const int _numTargetsVariation = 1;

	private const float _qteTimeEasy = 2.0f;
	private const float _qteTimeHard = 1f;
	private const float _qteTimeVariationEasy = 0.0f;
	private const float _qteTimeVariationHard = 0.3f;
	private float _qteTime;
	private float _qteTimeVariation;

	private const float _minSize = 0.7f;
	private const float _maxSize = 1f;
	private const float _sizeVariation = 0.05f;

	private Transform _parentTransform;

	private float _totalScore;

	private string _moveName;

	private bool _qteCompleted;

	private qtePoses _lastPose;

	private float _difficulty = 0.5f;
	private float _totalTime = _maxTime;

	private string _targetPrefabPath = "Prefabs/BattlePrefabs/MiniGames/Target_QTE_2";

	/// <summary>
	/// Finds the scene's qteGame on first use; when none exists it logs a message and returns null.
	/// </summary>
	public static qteGame Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<qteGame>();
			}

			if (_instance == null)
			{
				Debug.Log("No qteGame Script in scene! tried to get an Instance of it"); 
			}

			return _instance;
		}
	}

	/// <summary>
	/// Reset difficulty, time and score.
	/// </summary>
	public void Reset()
	{
		_difficulty = GameData.Instance.data.difficulty.GetCurrentDifficulty( DifficultySettings.diffGameType.gt_punch);

		_totalTime = Mathf.Lerp(_minTime, _maxTime, _difficulty);

		//reset score
		_totalScore = 0;
	}

	/// <summary>
	/// Reset and generate all the targets for the minigame.
	/// </summary>
	public float StartGame(string moveNameStringID = "PR_STR_MOVE_PUNCH")
	{
		Reset ();
		
		_moveName = Strings.Instance.GetString(moveNameStringID);
		
		//difficulty update
		BattleScene.Instance.UpdateScoreDisplay(-1, (int)(_difficulty*100), _moveName, new Color32(255, 255, 0, 255 ) );
		
		// check if tutorial is playing
		_isTutorial = TutorialManager.Instance.PlayTutorial (TutorialType.TUT_QTE);
		if (_isTutorial) {
			Time.timeScale = 0.6f;	
		}

		_parentTransform = GameObject.Find ("Holder_GeneratedObjects").transform;
		_camera = CameraInstance_UI.Instance.GetCamera ();

		//reset camera
		CameraController.Instance.SetWobbleTarget (0f, 0f);

		//compute size
		_size = Mathf.Lerp (1f, _minSize, _difficulty);
		_size += Random.Range (-0.05f, _sizeVariation);

		_numTargets = Mathf.RoundToInt (Mathf.Lerp (_minNumTargets, _maxNumTargets, _difficulty));
		// Integer Random.Range(-1, 2) adds -1, 0 or 1, so difficulty 0.5 gives 5 or 6 targets,
		// rounded from 5.5, plus that offset.
		_numTargets += UnityEngine.Random.Range (-1, 2);

		_bottomLeftBound = _camera.ViewportToWorldPoint (new Vector3 (0.1f, 0.1f, 3f));
		_topRightBound = _camera.ViewportToWorldPoint (new Vector3 (0.9f, 0.9f, 3f));

		// At difficulty 0.5 each target lasts 1.5 seconds minus a random amount of up to 0.15.
		_qteTime = Mathf.Lerp (_qteTimeEasy, _qteTimeHard, _difficulty);
		_qteTimeVariation = Mathf.Lerp (_qteTimeVariationEasy, _qteTimeVariationHard, _difficulty);

		// The coroutine spawns the first target at once; the returned total is the target count
		// times the per-target time.
		StartCoroutine (PlayGameCoroutine ());
		
		_totalTime = _numTargets*_qteTime;

		return _totalTime;
	}

	protected void EndGame()
	{
		if (_isTutorial) {
			Time.timeScale = 1f;	
		}

		// compute score
		float scoreAvg = _totalScore / (float)_numTargets;
		RangerTurn.Instance._achievedScore = scoreAvg;

		// analytics event
		PR_Analytics.Instance.MiniGameFinishedEvent("qte",scoreAvg,_difficulty);

		// update tutorial score
		GameData.Instance.data.tutorials.UpdateScore(TutorialType.TUT_QTE,scoreAvg); 

		// update difficulty
		GameData.Instance.data.difficulty.UpdateDifficulty(scoreAvg,DifficultySettings.diffGameType.gt_punch);

		//update scoreBar
		BattleScene.Instance.UpdateScoreDisplay((int)(scoreAvg*100), (int)(_difficulty*100), _moveName, new Color32(255,255, 0, 255 ) );

		Reset ();

		RangerTurn.Instance._powerUpMinigameFinished = true;
	}

	private IEnumerator PlayGameCoroutine()
	{
		// Each target waits until qteCompleteCallback sets the flag, so targets appear strictly
		// one after another.
		for (int i = 0; i < _numTargets; i++) {
			_qteCompleted = false;

			SpawnQTE();

			while(!_qteCompleted)
			{
				yield return null;
			}
		}
		EndGame ();
	}

	private void SpawnQTE()
	{
		// choose new pose
		qtePoses newPose = qtePoses.TL;
		// Repeats the draw until the pose differs from the previous one, so two targets in a row
		// never share a pose.
		do
		{
			newPose = (qtePoses)(Random.Range (0, 3));
		}while(newPose == _lastPose);
		
		_lastPose = newPose;


		// generate new position
		Vector2 normalizedPos;
		switch(newPose)
		{
		// Corners sit at viewport coordinates 0.3 and 0.7 on each axis, 3 units in front of the UI
		// camera.
		case qtePoses.BL:
			normalizedPos = new Vector2 (_qteTimeVariationHard, _qteTimeVariationHard);
			break;
		case qtePoses.BR:
			normalizedPos = new Vector2 (_minSize, _qteTimeVariationHard);
			break;
		case qtePoses.TL:
			normalizedPos = new Vector2 (_qteTimeVariationHard, _minSize);
			break;
		case qtePoses.TR:
			normalizedPos = new Vector2 (_minSize, _minSize);
			break;
		default:
			normalizedPos = new Vector2 (0.5f, 0.5f);
			break;
		}

		Vector3 pos = _camera.ViewportToWorldPoint (new Vector3 (normalizedPos.x, normalizedPos.y, 3f));

		GameObject obj = st.Utils.Instantiate (_targetPrefabPath);
		obj.transform.position = pos;

		//timer
		float time = _qteTime-Random.Range(0f, _qteTimeVariation);
		obj.transform.parent = _parentTransform;

		qteScript script = obj.GetComponent<qteScript> ();
		script.Init (time, _camera, new qteScript.OnQteEndDelegate (qteCompleteCallback), 
			             new qteScript.OnAnimationPlayDelegate (AnimatePunchCallback), _isTutorial);

		SetTargetColor (obj);
		
		Vector3 posRelative = new Vector3(0,0,0);
		
		// These offsets are turned by the ranger's rotation, so the camera moves to the matching
		// side of the ranger over the same time the target lasts.
		switch(newPose)
		{
		case qtePoses.BL:
			posRelative = new Vector3(-0.7f,2.2f, 1.8f);
			break;
		case qtePoses.BR:
			posRelative = new Vector3(0.6f,2.2f, 1.8f);
			break;
		case qtePoses.TL:
			posRelative = new Vector3(-0.7f,2f, 1.8f);
			break;
		case qtePoses.TR:
			posRelative = new Vector3(0.6f,2f, 1.8f);
			break;
		}
		CameraController cam = CameraController.Instance ;
		Transform rangerT = BattleScene.Instance._selectedRanger.transform;
		Vector3 offsetPos = rangerT.position + rangerT.localRotation*posRelative;
		
		cam.TransitionPosition(offsetPos, time);
	}

	/// <summary>
	/// Called by the target to play the punch animation for the current pose, with its sound.
	/// </summary>
	void AnimatePunchCallback()
	{
		BattleScene.Instance._selectedRanger.SendMessage("AnimateToPunchPowerUp",_lastPose);
		SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/qte_poseSwap_ranger", null, 1f);
	}

	/// <summary>
	/// Adds each target's score, then releases the coroutine's wait.
	/// </summary>
	void qteCompleteCallback(float score)
	{
		_totalScore += score;

		_qteCompleted = true;
	}

	/// <summary>
	/// Loads materials named from the chosen ranger for the target's symbol and its rings.
	/// </summary>
	protected void SetTargetColor(GameObject target)
	{
		// Symbol
		target.transform.Find ("Symbol").GetComponent<Renderer>().material = GetSymbolMaterial();

		var prefix = "Materials/NewUI/qteGame/" + BattleScene.Instance.GetChosenRangerName ();
		target.transform.Find ("InnerCircle").GetComponent<Renderer>().material = st.Utils.LoadMaterial(prefix+"_outer_ring");
		target.transform.Find ("ShrinkingCircle").GetComponent<Renderer>().material = st.Utils.LoadMaterial(prefix+"_outer_ring");
		target.transform.Find ("HighlightCircle").GetComponent<Renderer>().material = st.Utils.LoadMaterial(prefix+"_opacity_elipse");
	}

	private Material GetSymbolMaterial()
	{
		string file = "Materials/NewUI/Symbols/" + BattleScene.Instance.GetChosenRangerName () + "_attack_symbol";
		return st.Utils.LoadMaterial(file);
	}
}
