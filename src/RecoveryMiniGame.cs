/*
 * Runs a timed healing mini-game in which glowing targets spawn around an injured ranger and fly
 * outward while the player taps them. StartGame reads the current heart difficulty, derives the
 * time limit, target count, size and healing share from it, then spawns the targets. Update moves
 * every target along a shared arc each frame and calls EndGame once time runs out. EndGame scores
 * the run, feeds the score back into difficulty and tutorial data, clears the targets and flags
 * the enemy turn that recovery has finished. The target lists are static, so every instance shares
 * them.
 */
using System.Collections.Generic;
using UnityEngine;


public class RecoveryMiniGame : MonoBehaviour
{
    private bool _isTutorial;

    /// <summary>
    /// Found lazily with a scene search on first use and cached afterwards; it stays null, with a
    /// log message, when no instance is in the scene.
    /// </summary>
    private static RecoveryMiniGame _instance;
    public static RecoveryMiniGame Instance {
        get 
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RecoveryMiniGame>();
            }

            if (_instance == null)
            {
                Debug.Log("No RecoveryMiniGame Script in scene! tried to get an Instance of it");
            }

            return _instance;
        }
    }

    private bool _isPlaying = false;
    /// <summary>
    /// These three lists run in parallel: index i of each holds the same target's object, spawn
    /// position and horizontal travel vector.
    /// </summary>
    private static List<GameObject> _movingTargets = new List<GameObject>();
    private static List<Vector3> _movingTargetStarts = new List<Vector3>();
    private static List<Vector3> _movingTargetDirections = new List<Vector3>();

    private float _currentTime;
    private float _difficulty = 0.5f;
    private float _totalTime = 0.5f;
    /// <summary>
    /// Normalised progress of the flight, 0 at spawn and 1 at _totalTime, shared by all targets.
    /// </summary>
    private float _targetsT;

    private float _targetsMaxHeight;
    private float _targetsStartHeight;

    private int _numTargets = 3;
    public GameObject _injuredRanger;
    private int _numTargetsTapped = 0;

    private float _size = 0.5f;

    private float _recoveryPercentageTotal = 0.5f;

    /// <summary>
    /// Fraction of a half sine wave used for the vertical arc, so targets rise and then only partly
    /// fall back.
    /// </summary>
    private float _targetArcPart = 0.7f;

    public void StartGame(GameObject injuredRanger, float damageDealt)
    {
        // Reset runs first so targets left from an earlier round are destroyed before the lists
        // refill.
        Reset();
        _injuredRanger = injuredRanger;
        _isTutorial = TutorialManager.Instance.PlayTutorial(TutorialType.TUT_RECOVER);
        _isPlaying = true;

        // Every tuning value below interpolates on this 0–1 difficulty. At 0.5: 2.0 s, four
        // targets (round of 4), size 0.775 and a 0.4 healing share.
        _difficulty = GameData.Instance.data.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_heart);

        _totalTime = Mathf.Lerp(2.5f, 1.5f, _difficulty);
        _numTargets = Mathf.RoundToInt(Mathf.Lerp(2, 6, _difficulty));
        _size = Mathf.Lerp(1, 0.55f, _difficulty);
        _recoveryPercentageTotal = Mathf.Lerp(0.45f, 0.35f, _difficulty);

        GenerateTargets(injuredRanger, damageDealt);

        SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/health_spawn");

        BattleScene.Instance.UpdateScoreDisplay(-1, (int)(_difficulty * 100), Strings.Instance.GetString("PR_STR_MOVE_HEALTH"), new Color32(99, 255, 69, 255));
    }

    public float GetTotalTime()
    {
        return _totalTime;
    }

    void Reset()
    {
        for (int i = 0; i < _movingTargets.Count; i++)
        {
            Destroy(_movingTargets[i]);
        }

        _numTargetsTapped = 0;

        _movingTargets.Clear();
        _movingTargetStarts.Clear();
        _movingTargetDirections.Clear();

        _currentTime = 0;
        _targetsT = 0;
    }

    private void GenerateTargets(GameObject injuredRanger, float damageDalt)
    {
        // Healing per target; e.g. 100 damage × 0.4 / 4 targets gives 10 each, so tapping every
        // target restores 40.
        float hp = damageDalt * _recoveryPercentageTotal / _numTargets;

        // spawn targets around center of the ranger
        Vector3 pos = injuredRanger.transform.position;
        Vector3 offset = new Vector3(0.4f, 1.2f, 0f);
        // Offset scales with the ranger so the spawn ring sits at the same relative spot on larger
        // or smaller characters.
        offset.Scale(injuredRanger.transform.localScale);
        Vector3 center = pos + offset;

        // Spreads targets evenly around a full circle, e.g. 90° apart for four.
        float deltaAngle = 360f / _numTargets;

        if(_isTutorial && BattleScene.Instance.IsMegazordBattle()){
            // In a Megazord tutorial the ring narrows to 60% of the spread, bunching the targets
            // together.
            deltaAngle = deltaAngle * 0.6f;
        }


        for (int i = 0; i < _numTargets; i++)
        {
            GameObject target = st.Utils.Instantiate("Prefabs/BattlePrefabs/MiniGames/RecoveryTargetPrefab2");
            target.transform.position = center;
            // Swings the target about the vertical axis through the ranger's feet, starting from
            // −90°; its start is recorded only after this rotation.
            target.transform.RotateAround(pos, Vector3.up, -90 + i * deltaAngle);

            _movingTargetStarts.Add(target.transform.position);
			

            #region fix direction
            RecoveryTarget targetObject = target.GetComponent<RecoveryTarget>();
            targetObject.SetAssociatedCamera(CameraInstance_Main.Instance.GetCamera());
            targetObject._maxScale = new Vector3(_size, _size, _size);
            targetObject.SetHitDelegate(TargetTapped);

            var tutorialHand = target.transform.Find("TutorialHand").GetComponent<newTutorialHand>();

            // In the tutorial only the first target shows the hand prompt and no target expires on
            // its own; otherwise every target lives for _totalTime.
            if(_isTutorial)
            {
                if(i == 0) {
                    
                    tutorialHand.StartPressAnimation(0.3f, 0.5f );
                    
                } else {
                    tutorialHand.HideTutorial();

                }
            }else
            {        
                    tutorialHand.HideTutorial();
                    targetObject.LimitLifespan(_totalTime);
            }

            targetObject._value = hp;
            _movingTargets.Add(target);

            Vector3 dir = target.transform.position - injuredRanger.transform.position;
            // Flattened so the travel stays horizontal; Update supplies the height separately.
            dir.y = 0;
            dir.Normalize();

            if (!_isTutorial)
            {
                // Outside the tutorial each target travels a random distance; at difficulty 0.5
                // the range is 0.75 to 2.1 units over the flight.
                dir *= Random.Range(1f - 0.5f * _difficulty, 1.1f + 2 * _difficulty );
            }
            _movingTargetDirections.Add(dir);
            #endregion
        } 
    }

    /// <summary>
    /// Hit callback from each RecoveryTarget. Plays a rising tap sound, spawns healing particles,
    /// and in the tutorial moves the hand prompt to the next target still waiting.
    /// </summary>
    private void TargetTapped(GameObject target)
    {
        _numTargetsTapped++;
        if (_numTargetsTapped == _numTargets)
        {
            SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/health_tap_max");
        }
        else
        {
            // Sound steps are spread across eight clips; with four targets max is 2, so taps one
            // to three play clips 2, 4 and 6 and the fourth plays the max clip.
            int max = Mathf.Clamp(8 / _numTargets, 1, 4);
            int hits = max * _numTargetsTapped;
            hits = Mathf.Clamp(hits, 1, 8);


            string soundName = "Audio/BattleSfx_UI/health_tap_" + hits;
            SfxManager.Instance.PlaySound(soundName);
        }       

        // Integer division sets the particle count, e.g. 15 per tap for four targets.
        BattleUI.Instance.SpawnRecoverHealthParticles(_injuredRanger, target, (int)(60f/_numTargets));

        if (_isTutorial && target != null) {

          var tutorialHand = target.transform.Find("TutorialHand").GetComponent<newTutorialHand>();
          // Only a target still showing the prompt hands it on, so the prompt moves once per tap
          // of the highlighted target.
          if(!tutorialHand.IsHidden())
          {
                for(int i = 0; i < _movingTargets.Count; i++ )
                {   
                    // Skips the tapped target, destroyed entries and targets already hit, then
                    // shows the prompt on the first remaining one.
                    if(_movingTargets[i]== target)
                       continue;

                    if(_movingTargets[i] == null)
                        continue;

                    var tar = _movingTargets[i].GetComponent<RecoveryTarget>();
                    if(tar.WasHit())
                    continue;

                    var tutorialHand2 = _movingTargets[i].transform.Find("TutorialHand").GetComponent<newTutorialHand>();

                    tutorialHand2.StartPressAnimation( 0.3f, 0.5f);

                    break;
                }
          }
        }
    }

    void Update()
    {
        if (!_isPlaying)
        {
            return;
        }

        _currentTime += Time.deltaTime;
        _targetsT = Mathf.Clamp(_currentTime / _totalTime, 0, 1);

        for (int i = 0; i < _movingTargets.Count; i++)
        {
            if (_movingTargets[i] == null)
            {
                continue;
            }
            Vector3 pos = _movingTargetStarts[i];
            // Horizontal position grows linearly with progress, while height follows sin(t·0.7π).
            // It peaks at t ≈ 0.71 and ends about 0.81 above the start.
            pos += _targetsT * _movingTargetDirections[i];
            pos.y = _movingTargetStarts[i].y + Mathf.Sin(_targetsT * _targetArcPart * Mathf.PI);
            _movingTargets[i].transform.position = pos;
            // Each target copies the camera's rotation so it faces the viewer.
            _movingTargets[i].transform.rotation = CameraInstance_Main.Instance.transform.rotation;
        }

        if(_currentTime > _totalTime)
        {
            // A normal round ends as soon as time is up; a tutorial round waits past the limit
            // until every target has been tapped.
            if (!_isTutorial || (_isTutorial && _numTargetsTapped >= _numTargets))
            {
                EndGame();
            }
        }
    }

    public void EndGame()
    {
        int tappedTargets = 0;
        // Counts the entries that still exist; Unity compares destroyed objects equal to null.
        for (int i = 0; i < _movingTargets.Count; i++)
        {
            if (_movingTargets[i] != null)
            {
                tappedTargets++;
            }
        }

        // Score is the share of targets no longer present, e.g. one of four still present gives
        // 0.75.
        float score = (float)(_numTargets - tappedTargets) / (float)(_numTargets);
        PR_Analytics.Instance.MiniGameFinishedEvent("recovery", score, _difficulty);

        GameData.Instance.data.tutorials.UpdateScore(TutorialType.TUT_RECOVER, score);
        GameData.Instance.data.difficulty.UpdateDifficulty(score, DifficultySettings.diffGameType.gt_heart);
        // The score is computed before Reset, because Reset destroys the remaining targets and
        // empties the list this count depends on.
        BattleScene.Instance.UpdateScoreDisplay((int)(score * 100), (int)(_difficulty * 100), Strings.Instance.GetString("PR_STR_MOVE_HEALTH"), new Color32(99, 255, 69, 255));


        _isPlaying = false;
        Reset();
        EnemyTurn_Normal.Instance._recoveryGameFinished = true;
    }
}
