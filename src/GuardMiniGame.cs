/*
 * Runs a guard mini-game that places one shield target over each living ranger, times the round,
 * fades the targets out near the end and scores the result. StartGame clears earlier targets,
 * reads the stored guard difficulty, derives the round time and target scale from it, then calls
 * Generate to create the targets. Each target reports back through TargetComplete. Update ends the
 * round by timeout, or in the tutorial once every living ranger's target is completed. EndGame
 * averages the shield values of the targets into a score from 0 to 1, records it, and then
 * destroys the targets through Reset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuardMiniGame : MonoBehaviour {

	private bool _isTutorial;
	/// <summary>
	/// Cached by Instance so the scene is only searched while no instance is held.
	/// </summary>
	private static GuardMiniGame _instance;
	private Vector3 _bottomLeftBound;
	private Vector3 _topRightBound;
	private float _currentTime;
	private const int _maxNumRangers = 5;
	private bool _isPlaying;
	private int _numTargetsCompleted;

	private float _difficulty = 0.5f;
	private float _totalTime = 3f;
	private float _size = 1f;

	private List<GameObject> _targetList = new List<GameObject>();

	/// <summary>
	/// Finds the scene's GuardMiniGame on first use; when none exists it logs a message and returns
	/// null.
	/// </summary>
	public static GuardMiniGame Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GuardMiniGame>();
			}
			
			if (_instance == null)
			{
				Debug.Log("No GuardMiniGame Script in scene! tried to get an Instance of it"); 
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// Destroys every spawned target and clears the progress counters, so it must run before a new
	/// Generate and after EndGame has read the targets' scores.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < _targetList.Count; i++) {
			Destroy (_targetList [i]);	
		}

		_numTargetsCompleted = 0;
		_targetList.Clear ();
		_currentTime = 0;
	}

	public void StartGame()
	{
		Reset ();

		//difficulty update
		BattleScene.Instance.UpdateScoreDisplay(-1, (int)(_difficulty*100), Strings.Instance.GetString("PR_STR_MOVE_GUARD"), new Color32(86,206,255, 255 ) );
		
		_isTutorial = TutorialManager.Instance.PlayTutorial (TutorialType.TUT_GUARD);

		_isPlaying = true;
		
		
		_difficulty = GameData.Instance.data.difficulty.GetCurrentDifficulty( DifficultySettings.diffGameType.gt_guard);
		// Higher difficulty shortens the round, e.g. difficulty 0.5 gives 4 seconds, and a
		// Megazord battle scales that to 2.8.
		_totalTime = Mathf.Lerp(5f,3f,_difficulty);
		if(BattleScene.Instance!=null && BattleScene.Instance.IsMegazordBattle()){
			_totalTime *= 0.7f;	
		}

		// Targets shrink as difficulty rises: 0.5 gives a scale of 0.875.
		_size = Mathf.Lerp(1f,0.75f,_difficulty);

		BattleScene.Instance.ResetRangerShields ();
		Generate ();

		if (_isTutorial) {
			// The tutorial slows the game clock, and EndGame restores it to 1.
			Time.timeScale = 0.35f;	
		}
	}

	public void EndGame()
	{
		float score = 0;
		// Score is the mean shield value over all targets; with no targets it stays 0.
		for (int i = 0; i < _targetList.Count; i++) {
			score += _targetList [i].GetComponent<NewGuardTarget>().GetShieldT();
		}

		if (_targetList.Count > 0) {
			score /= (float)_targetList.Count;	
		}

		// analytics event
		PR_Analytics.Instance.MiniGameFinishedEvent("guard",score,_difficulty);

		// update tutorial score
		GameData.Instance.data.tutorials.UpdateScore(TutorialType.TUT_GUARD,score); 

		// update difficulty
		GameData.Instance.data.difficulty.UpdateDifficulty(score,DifficultySettings.diffGameType.gt_guard);

		//update scoreBar
		BattleScene.Instance.UpdateScoreDisplay((int)(score*100),(int)(_difficulty*100), Strings.Instance.GetString("PR_STR_MOVE_GUARD"), new Color32(86,206,255, 255 ) );

		_isPlaying = false;
		Reset ();

		if (_isTutorial) {
			Time.timeScale = 1f;	
		}
	}
		
	/// <summary>
	/// Passed to each target's Init as its completion callback. In the tutorial, finishing the
	/// target that shows the hand hides that hand and moves the press animation to the first target
	/// in the list that is still live and not completed.
	/// </summary>
	private void TargetComplete(GameObject target)
	{
		_numTargetsCompleted ++;

		if (_isTutorial) {
			newTutorialHand tutorialHand = target.transform.Find("TutorialHand").GetComponent<newTutorialHand>();
			if(!tutorialHand.IsHidden()){
				//if this was the target with tutorial
				tutorialHand.HideTutorial();
				//find next target to tutorialise
				for (int i = 0; i < _targetList.Count; i++) {
					if(_targetList[i] == null){ continue;}

					if( _targetList[i].GetComponent<NewGuardTarget>().IsTargetCompleted() ){ continue; }

					//found target, animate it
					newTutorialHand _tutorialHand = _targetList[i].transform.Find("TutorialHand").GetComponent<newTutorialHand>();
					_tutorialHand.StartPressAnimation(0.05f, 0.06f);
					break;
				}
			}
		}

	}

	public float GetGuardTimeTotal()
	{
		return _totalTime;
	}

	private void Update()
	{
		if (!_isPlaying)
			return;

		_currentTime += Time.deltaTime;

		//make targets fade away when the time is done
		float endTime = 0.4f;
		// During the last 0.4 seconds the alpha falls linearly from 1 to 0, e.g. with a 3 second
		// round, a time of 2.8 gives (2.8 - 2.6) / 0.4 = 0.5, so the alpha is 0.5.
		if (_currentTime > (_totalTime-endTime) ) {
			float alpha = (_currentTime-(_totalTime-endTime))/endTime;
			alpha = Mathf.Clamp( 1f-alpha, 0f, 1f);

			for (int i = 0; i < _targetList.Count; i++) {
				_targetList[i].SendMessage("SetAlpha", alpha);	
			}
		}

		int rangers_live = BattleScene.Instance._rangers_live.Count;

		// The tutorial can end early, once as many targets are completed as there are living
		// rangers.
		if ( _currentTime > _totalTime || (_isTutorial && (_numTargetsCompleted >= rangers_live ) ) ) {
			EndGame();
		}
	}

	private void Generate()
	{
		float depht = 10; //depth to project (like a z layer)
		// The vertical spread grows with the number of living rangers: five gives 0.3, so targets
		// span viewport y 0.2 to 0.8 inside the narrow x band 0.45 to 0.55.
		float spread = 0.1f + 0.2f*((float)BattleScene.Instance._rangers_live.Count/5f);

		_bottomLeftBound = CameraInstance_UI.Instance.GetCamera().ViewportToWorldPoint(new Vector3(0.45f, 0.5f-spread, depht));
		_topRightBound = CameraInstance_UI.Instance.GetCamera().ViewportToWorldPoint(new Vector3(0.55f, 0.5f+spread, depht));

		Transform parent = GameObject.Find ("Holder_GeneratedObjects").transform;

		float xmin = 1000;
		float xmax = -1000;
		float ymin = 1000;
		float ymax = -1000;
		//compute bounds
		for(int i=0; i<BattleScene.Instance._rangers.Count; i++)
		{
			Vector3 pos = BattleScene.Instance._rangers[i].transform.position;
			xmin = Mathf.Min(pos.x, xmin);
			xmax = Mathf.Max(pos.x, xmax);
			ymin = Mathf.Min(pos.z, ymin);
			ymax = Mathf.Max(pos.z, ymax);
		}

		Vector2[] normalizedPos = new Vector2[BattleScene.Instance._rangers_live.Count];
		for(int i=0; i<BattleScene.Instance._rangers_live.Count; i++)
		{
			Vector3 pos = BattleScene.Instance._rangers_live[i].transform.position;
			normalizedPos[i].x = pos.x - xmin;
			normalizedPos[i].y = pos.z - ymin;
			// When all rangers share an x (or z), the raw offset is kept rather than dividing by
			// zero.
			if(xmax!=xmin)
				normalizedPos[i].x =  (pos.x - xmin)/(xmax-xmin);

			if(ymax!=ymin)
				normalizedPos[i].y =  (pos.z - ymin)/(ymax-ymin);//z is y here because the ranger cameras are y up z forward
		}

		//normalize bounds
		for (int i = 0; i < BattleScene.Instance._rangers_live.Count; i++) {
			Vector3 pos = new Vector3(	_bottomLeftBound.x + normalizedPos[i].x*(_topRightBound.x-_bottomLeftBound.x) ,
										_bottomLeftBound.y + normalizedPos[i].y*(_topRightBound.y-_bottomLeftBound.y),
										_bottomLeftBound.z );

			//target instantiation

			GameObject obj = st.Utils.Instantiate ("Prefabs/BattlePrefabs/MiniGames/NewGuardTarget");
			obj.transform.position = pos;
			obj.transform.parent = parent;
			obj.transform.localScale = new Vector3(_size,_size,_size);

			NewGuardTarget target = obj.GetComponent<NewGuardTarget> ();

			float modDifficulty = _difficulty;

			// the ranger difference lerp is used to make 2 ranger battles easy
			float rangerDiffLerp = Mathf.Clamp( 0.5f+( (5f-(float)BattleScene.Instance._rangers_live.Count)/5f), 0f, 1f );
			modDifficulty *= rangerDiffLerp;

			int numShields = Mathf.RoundToInt( Mathf.Lerp(2,8,modDifficulty) );
			target.Init(BattleScene.Instance._rangers_live[i], CameraInstance_UI.Instance.GetCamera(), numShields, GetSymbolMaterial(BattleScene.Instance._rangers_live[i].name), TargetComplete) ;

			newTutorialHand tutorialHand = obj.transform.Find("TutorialHand").GetComponent<newTutorialHand>();
			// Each hand starts hidden; only the first target's hand is animated in the tutorial.
			tutorialHand.HideTutorial();

			// TUTORIAL
			if(_isTutorial && i == 0)
			{
				//first target is the tutorial target
				tutorialHand.StartPressAnimation(0.05f, 0.06f);
			}

			_targetList.Add( obj );
		}
	}


	private Material GetSymbolMaterial(string ranger)
	{
		string file = "Materials/NewUI/Symbols/" + ranger + "_attack_symbol";
		return st.Utils.LoadMaterial(file);
	}

}
