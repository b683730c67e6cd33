/*
 * Drives the player's turn as a coroutine state machine. StartTurn runs RangerTurnFSM, which
 * starts the coroutine named after the current State until MoveCompleted, then clears the move and
 * score and calls BattleScene.TurnComplete. ChooseRanger waits for a ranger. ChooseMove frames the
 * camera and waits for _moveChoice. PowerUp starts a minigame for that move and waits for
 * _powerUpMinigameFinished and _achievedScore. AnimateMove applies damage and records the move.
 * _stateTime advances in Update and is zeroed on every switch, so it measures how long the current
 * state has run.
 */
using UnityEngine;
using System.Collections;

/* This class is used to control the process of the battle during the player turn*/
public class RangerTurn : MonoBehaviour 
{
	/// <summary>
	/// The FSM starts states by name, so each member from MoveStarting to AnimateMove must match a
	/// coroutine method exactly. Limbo is the enum's zero value and has no method; the FSM switches
	/// to MoveStarting before starting anything.
	/// </summary>
	public enum State
	{
		Limbo,
        MoveStarting,
        ChooseRanger,
        ChooseMove,
        PowerUp,
        AnimateMove,        
        MoveCompleted
	}
	
	public State _state;
	private float _stateTime;
	
	private CameraController _cameraController;

	/// <summary>
	/// PowerUp sets this false before each minigame and then polls it every frame. This class never
	/// sets it true, so the turn waits until something else does.
	/// </summary>
	public bool _powerUpMinigameFinished;

	/// <summary>
	/// SwitchChosenRangers raises this flag. ChooseMove clears it on entry and, when it sees it
	/// raised, returns without changing state, so the FSM starts ChooseMove again.
	/// </summary>
	private bool _switchChosenRangers;
	
	[HideInInspector]
	public int _moveChoice = -1 ;//the index of the chosen move
	
	[HideInInspector]
	public float _achievedScore = -1; //the achieved score in the qte etc.
	
	/// <summary>
	/// Only PowerUp clears this, and ResetValues leaves it alone, so the target-select tutorial can
	/// appear only from this component's second move onward.
	/// </summary>
	private bool _isFirstTurn = true; // if it's first turn we play a special powerup vo

    private static RangerTurn _instance;
    public static RangerTurn Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RangerTurn>();
            }

            if (_instance == null)
            {
                Debug.Log("No RangerTurn Script in scene! tried to get an Instance of it");
            }
            return _instance;
        }
    }

	void Awake()
	{
		_cameraController = CameraController.Instance;
		ResetValues();
	}

	public void StartTurn()
	{
		StartCoroutine(RangerTurnFSM());
	}

    private void ResetValues()
	{
		_moveChoice = -1 ;//the index of the chosen move
		_achievedScore = -1; //the achieved score in the qte etc.
	}
	
	void Update()
	{
		_stateTime += Time.deltaTime;
	}

    public bool IsActive()
    {
        // The turn counts as active only while choosing a ranger, choosing a move, powering up or
        // animating.
        if ((_state == State.Limbo) ||  (_state == State.MoveStarting) ||  (_state == State.MoveCompleted))
        {
            return false;
        }
        
        return true;
    }
    
    public void SwitchChosenRangers()
    {
        // The request is only accepted during ChooseMove; in any other state it logs an error and
        // leaves the flag unchanged.
        if (_state != State.ChooseMove)
        {
            Debug.LogError("Tried to return to SwitchChosenRangers from invalid state: " + _state);
            return;
        }

        _switchChosenRangers = true;
    }

    IEnumerator RangerTurnFSM()
    {
        SwitchStates(State.MoveStarting);

        while (_state != State.MoveCompleted)
        {
            // A state that ends without calling SwitchStates is simply started again on the next
            // pass.
            yield return StartCoroutine(_state.ToString());
        }

        ResetValues();
        BattleScene.Instance.TurnComplete();
    }	
	
	void SwitchStates(State newState)
	{
		_state = newState;
		_stateTime = 0f;
	}

    IEnumerator MoveStarting()
    {
        yield return null;
        SwitchStates(State.ChooseRanger);
    }

    IEnumerator ChooseRanger()
    {


        // With a single live ranger it is picked automatically, with no UI pulse, camera move or
        // prompt.
        if (BattleScene.Instance._rangers_live.Count == 1)
        {
            BattleScene.Instance.PlayerChoosesRanger(BattleScene.Instance._rangers_live[0]);

            SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/select_ranger");

            SwitchStates(State.ChooseMove);
            yield break;
        }

        //this is where we bring the ranger choices UI in - wait for the player response etc.     
        if (BattleScene.Instance._progress.GetComboT() >= 1 && GameData.Instance.data.tutorials.ShouldPlayTutorial(TutorialType.TUT_COMBO))
        {
            BattleUI.Instance.ShowTutorialOverlay(TutorialType.TUT_COMBO);

        }

        BattleUI.Instance.PulseRangerUI();
        _cameraController.TransitionToRangerSelectView(1);
        

        // Clears the current pick so that the loop below waits for a new selection.
        BattleScene.Instance.ResetRanger();

        bool promptWasTriggered = false;
        while (BattleScene.Instance.GetChosenRanger() == null)
        {
            
            // After 25 s in this state the select prompt voice-over plays once.
            if (_stateTime > 25f && !promptWasTriggered)
            {
                promptWasTriggered = true;
                VOManager.Instance.PlaySelectRangerPromptVO();
            }
            
            
            yield return null;
        }

        SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/select_ranger");
        
        SwitchStates(State.ChooseMove);
    }

    IEnumerator ChooseMove()
    {
        // An enemy is targeted automatically first, and the player may then change it by hand
        // until PowerUp turns manual selection off.
        BattleScene.Instance.AutoChooseEnemyToAttack();
        BattleScene.Instance.EnableManualEnemyTargetSelection();

        BattleUI.Instance.StopPulseRangerUI();

        _switchChosenRangers = false;

        float transitionTime = 0.4f;
        // With one live ranger the framing move lasts 0.4 × 1.5 = 0.6 s.
        if (BattleScene.Instance._rangers_live.Count == 1)
        {
            transitionTime *= 1.5f;
        }

        // The look-at point is 0.8 units above the ranger, scaled per axis by its localScale. For
        // example, a scale of (1, 2, 1) gives 1.6 units up. The camera sits 2 units along +x and
        // 0.2 above that point.
        Vector3 lookAtOffset = 0.8f * Vector3.up;
        lookAtOffset.Scale(BattleScene.Instance.GetChosenRanger().transform.localScale);

        Vector3 lookAt = BattleScene.Instance.GetChosenRanger().transform.position + lookAtOffset;
        Vector3 position = lookAt + new Vector3(2, 0.2f, 0.0f);


        // For a combo the camera backs off by how far apart the two rangers are in _rangers.
        // Indices 0 and 2 give rangerDist = 2 − 1 = 1, so x grows by 1.6 and y by 0.6. Adjacent
        // rangers give 0, so x grows by 1.0 only. A ranger missing from the list keeps index 0.
        if (BattleScene.Instance.IsComboSelected())
        {
            int ranger1_i = 0;
            int ranger2_i = 0;

            for (int i = 0; i < BattleScene.Instance._rangers.Count; i++)
            {
                if (BattleScene.Instance.GetComboRanger1() == BattleScene.Instance._rangers[i])
                    ranger1_i = i;
                if (BattleScene.Instance.GetComboRanger2() == BattleScene.Instance._rangers[i])
                    ranger2_i = i;
            }

            float rangerDist = Mathf.Abs(ranger1_i - ranger2_i) - 1;

            position.x += 1.0f + 0.6f * rangerDist;
            position.y += 0.6f * rangerDist;
        }
       


        _cameraController.TransitionView(lookAt, position, transitionTime, 0);

        // With at most one live ranger the camera also orbits, and the look-at settles in 75% of
        // the transition time.
        if (BattleScene.Instance._rangers_live.Count <= 1)
        {
            _cameraController.TransitionLookAt(lookAt, 0.75f * transitionTime);
            _cameraController.orbit(lookAt, position, transitionTime);
        }
        
        // Megazord framing replaces the position with a lower one and random z jitter of ±0.5,
        // over 1.5 times as long. The wait below still uses only the base time.
        if (BattleScene.Instance.IsMegazordBattle())
        {
            float megaTransitionTime = transitionTime * 1.5f;

            position = lookAt + new Vector3(2, -0.8f, Random.Range(-0.5f, 0.5f));

            _cameraController.TransitionLookAt(lookAt, 0.75f * megaTransitionTime);
            _cameraController.orbit(lookAt, position, megaTransitionTime);
        }

        yield return new WaitForSeconds(transitionTime);

        BattleUI.Instance.StartPickMoves();

        // The target tutorial needs more than two fodder enemies, a turn other than the first, and
        // TutorialManager's consent. It holds touch input in tutorial mode until the chosen enemy
        // differs from the one selected when it began.
        if (BattleScene.Instance._foderEnemies.Count > 2 && !_isFirstTurn && TutorialManager.Instance.PlayTutorial(TutorialType.TUT_TARGET_SELECT))
        {
            
            Debug.Log("Entering target tutorial");
            TouchController.Instance.SetTouchState(TouchController.TouchState.TARGET_TUTORIAL);

            BattleUI.Instance.ShowTutorialOverlay(TutorialType.TUT_TARGET_SELECT);

            GameObject firstSelectedEnemy = BattleScene.Instance.GetChosenEnemy();

            bool tutorialCompleted = false;
            while (!tutorialCompleted)
            {
                if (BattleScene.Instance.GetChosenEnemy() != firstSelectedEnemy)
                {
                    tutorialCompleted = true;
                }
                yield return null;
            }

            BattleUI.Instance.HideTutorialOverlay(TutorialType.TUT_TARGET_SELECT);
            TouchController.Instance.SetTouchState(TouchController.TouchState.IN_GAME);

            // Switching to the same state here only zeroes _stateTime; execution carries on to the
            // move wait below.
            SwitchStates(State.ChooseMove);
        }


        // Waits for a move. If a ranger switch is requested, it closes the move UI and returns
        // with the state still ChooseMove.
        while (_moveChoice == -1)
        {
            if (_switchChosenRangers)
            {
                SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/select_ranger");
                BattleUI.Instance.EndPickMoves();
                yield break;
            }
            yield return null;
        }

        SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/select_move");

        BattleUI.Instance.EndPickMoves();
        SwitchStates(State.PowerUp);


    }
	
	/// <summary>
	/// Picks a random camera orbit around the chosen ranger and starts the minigame for
	/// _moveChoice, which depends on whether this is a megazord battle. It waits for the minigame
	/// and the attack voice-over, then for a score, before moving to AnimateMove.
	/// </summary>
	IEnumerator PowerUp()
	{
		//play the power up minigame relative to the moveChoice
        if (_isFirstTurn)
        {
            _isFirstTurn = false;
        }

        // The target is locked once the power-up begins.
        BattleScene.Instance.DisableManualEnemyTargetSelection();

        BattleUI.Instance.EndComboParticles();
        if (BattleScene.Instance.IsComboSelected())
        {
            // A combo uses up the whole combo meter.
            BattleScene.Instance._progress.ResetComboMeter();
        }
        float transitionTime = 1.0f;

		

		
		Vector3 orbitPoint = BattleScene.Instance.GetChosenRanger().transform.position + new Vector3(0,0.5f,0);
		
		// The angle is a fraction of a full turn, so 0.1–0.15 is 36°–54°. At 0.125, sin and cos
		// are both about 0.707, which gives an offset of roughly (−1.41, 1.5–2.0, 1.41).
		float angle = Random.Range(0.1f, 0.15f);
		float xVal = Mathf.Sin (angle * 2 * Mathf.PI);
		float zVal = Mathf.Cos (angle * 2 * Mathf.PI);
		
		Vector3 offset = new Vector3( xVal * -2, Random.Range(1.5f, 2.0f), zVal * 2);
		Vector3 strafeOffset = new Vector3( Random.Range(-0.25f, -0.35f), 0, 0);
		
		
		if (BattleScene.Instance.IsMegazordBattle())
		{
			angle = Random.Range(0.0f, 0.05f);
			xVal = Mathf.Sin (angle * 2 * Mathf.PI);
			zVal = Mathf.Cos (angle * 2 * Mathf.PI);
			
			offset = new Vector3( xVal * -2, Random.Range(0.5f, 1.0f), zVal * 2.5f);
			strafeOffset = new Vector3( Random.Range(-0.25f, -0.35f), 0, 0);	
		}

		// Half the time the camera mirrors to the other side: z and the strafe direction both
		// flip.
		if (Random.value > 0.5f)
		{
			offset.z *= -1;
			strafeOffset.x *= -1;
		}
		
		
		Vector3 targetPosition = orbitPoint + offset;

        // Combo shots pull the camera back along −x. With rangerDist 1, x drops by 1.75 and y
        // rises by 0.2; adjacent rangers give an x drop of 1.0 only.
        if (BattleScene.Instance.IsComboSelected())
        {
            int ranger1_i = 0;
            int ranger2_i = 0;

            for (int i = 0; i < BattleScene.Instance._rangers.Count; i++)
            {
                if (BattleScene.Instance.GetComboRanger1() == BattleScene.Instance._rangers[i])
                    ranger1_i = i;
                if (BattleScene.Instance.GetComboRanger2() == BattleScene.Instance._rangers[i])
                    ranger2_i = i;
            }

            float rangerDist = Mathf.Abs(ranger1_i - ranger2_i) - 1;

            targetPosition.x -= 1.0f + 0.75f*rangerDist;
            targetPosition.y += 0.2f*rangerDist;
        }


		_powerUpMinigameFinished = false;

        

        // Training battles report a different analytics event from normal attacks.
        if (ArenaManager.Instance.IsArenaTrainingBattle())
        {
            PR_Analytics.Instance.TrainingMoveEvent(_moveChoice);
        }
        else
        {
            PR_Analytics.Instance.AttackEvent(_moveChoice);
        }
		if (BattleScene.Instance.IsMegazordBattle ())
		{
			// Any _moveChoice outside 0–3 starts no minigame and goes straight to the score wait.
			switch (_moveChoice)
			{
			case 0:
				{
					transitionTime = multitapGame.Instance.StartGame("PR_STR_MOVE_KICK");
				
					Vector3 lookAtOffset = 0.4f * Vector3.up;
					lookAtOffset.Scale(BattleScene.Instance.GetChosenRanger().transform.localScale);
				
					Vector3 lookAt = BattleScene.Instance.GetChosenRanger().transform.position + lookAtOffset;
				
					// Moves the camera 0.5 units further out along the line from the look-at
					// point, then 1 unit up.
					Vector3 megaPositionOffset = targetPosition - lookAt;
					megaPositionOffset.Normalize();
					megaPositionOffset *= 0.5f;
					targetPosition += megaPositionOffset;
					targetPosition += Vector3.up;
				
					_cameraController.TransitionLookAt(lookAt, 0.5f * transitionTime);
					_cameraController.orbit(orbitPoint, targetPosition, transitionTime);
				
					RotateToAttack(transitionTime);
				
					while (!_powerUpMinigameFinished)
					{
						yield return null;
					}
                }

				// The voice-over's returned length is reused as the time to wait before ending the
				// state.
				transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
				yield return new WaitForSeconds(transitionTime);

                break;
			case 1:
				{
					transitionTime = multitapGame.Instance.StartGame("PR_STR_MOVE_TREX_BLAST");
					
					Vector3 lookAtOffset = 0.4f * Vector3.up;
					lookAtOffset.Scale(BattleScene.Instance.GetChosenRanger().transform.localScale);
					
					Vector3 lookAt = BattleScene.Instance.GetChosenRanger().transform.position + lookAtOffset;
					
					Vector3 megaPositionOffset = targetPosition - lookAt;
			        megaPositionOffset.Normalize();
					megaPositionOffset *= 0.5f;
					targetPosition += megaPositionOffset;
					targetPosition += Vector3.up;
					
					
					_cameraController.TransitionLookAt(lookAt, 0.5f * transitionTime);
					_cameraController.orbit(orbitPoint, targetPosition, transitionTime);
					
					RotateToAttack(transitionTime);
					
					while (!_powerUpMinigameFinished)
					{
						yield return null;
					}
                }

				transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
				yield return new WaitForSeconds(transitionTime);
                break;
            case 2:
				//for the megazord this would be Para blast
				if (BattleScene.Instance.GetChosenRanger().name == "megazord_PR")
				{
					transitionTime = targetGame.Instance.StartGame("PR_STR_MOVE_PARA_BLAST");

			        Vector3 megaPositionOffset = targetPosition - BattleScene.Instance.GetChosenRanger().transform.position;
			        megaPositionOffset.Normalize();
			        megaPositionOffset *= 0.5f;
			        targetPosition += megaPositionOffset;
					
					_cameraController.orbit(orbitPoint, targetPosition, transitionTime);
					_cameraController.TransitionStrafeOffset(strafeOffset, transitionTime);
					
					RotateToAttack(transitionTime);
					
					while (!_powerUpMinigameFinished)
					{
						yield return null;
					}

                    transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
                    yield return new WaitForSeconds(transitionTime);
                }
				else
				{
					transitionTime = swipeGame.Instance.StartGame("PR_STR_MOVE_STEGO_SLASH");

			        Vector3 megaPositionOffset = targetPosition - BattleScene.Instance.GetChosenRanger().transform.position;
			        megaPositionOffset.Normalize();
			        megaPositionOffset *= 0.5f;
			        targetPosition += megaPositionOffset;
					
					_cameraController.orbit(orbitPoint, targetPosition, transitionTime);
					_cameraController.TransitionStrafeOffset(strafeOffset, transitionTime);
					
					RotateToAttack(transitionTime);
					
					while (!_powerUpMinigameFinished)
					{
						yield return null;
					}

                    transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
                    yield return new WaitForSeconds(transitionTime);
                }

				break;
			case 3:
				//for the megazord this would be Tricera drill
				if (BattleScene.Instance.GetChosenRanger().name == "megazord_ST")
				{
					transitionTime = targetGame.Instance.StartGame("PR_STR_MOVE_TRICERA_DRILL");

			        Vector3 megaPositionOffset = targetPosition - BattleScene.Instance.GetChosenRanger().transform.position;
			        megaPositionOffset.Normalize();
			        megaPositionOffset *= 0.5f;
			        targetPosition += megaPositionOffset;
					
					_cameraController.orbit(orbitPoint, targetPosition, transitionTime);
					_cameraController.TransitionStrafeOffset(strafeOffset, transitionTime);
					
					RotateToAttack(transitionTime);
					
					while (!_powerUpMinigameFinished)
					{
						yield return null;
					}

                    transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
                    yield return new WaitForSeconds(transitionTime);
                }
				else
				{
					transitionTime = swipeGame.Instance.StartGame("PR_STR_MOVE_RAPTOR_SLASH");

			        Vector3 megaPositionOffset = targetPosition - BattleScene.Instance.GetChosenRanger().transform.position;
			        megaPositionOffset.Normalize();
			        megaPositionOffset *= 0.5f;
			        targetPosition += megaPositionOffset;
					
					_cameraController.orbit(orbitPoint, targetPosition, transitionTime);
					_cameraController.TransitionStrafeOffset(strafeOffset, transitionTime);
					
					RotateToAttack(transitionTime);
					
					while (!_powerUpMinigameFinished)
					{
						yield return null;
					}

                    transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
                    yield return new WaitForSeconds(transitionTime);
                }

				break;
			}
		}
		else
		{
			switch (_moveChoice)
				{
                case 0:
                    // For this move the camera stays put during the minigame and only orbits
                    // afterwards, alongside the voice-over.
                    transitionTime = qteGame.Instance.StartGame("PR_STR_MOVE_PUNCH");
                    RotateToAttack(transitionTime);

                    while (!_powerUpMinigameFinished)
                    {
                        yield return null;
                    }


                    transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
                    // The camera move and wait last at least 0.75 s; for example, a voice-over
                    // length of 0.4 becomes 0.75.
                    transitionTime = Mathf.Max(0.75f, transitionTime);

                    _cameraController.orbit(orbitPoint, targetPosition, transitionTime);
                    _cameraController.TransitionStrafeOffset(strafeOffset, transitionTime);

                    yield return new WaitForSeconds(transitionTime);
                    break;
                case 1:
					{
						transitionTime = multitapGame.Instance.StartGame("PR_STR_MOVE_KICK");
						
						Vector3 lookAtOffset = 0.4f * Vector3.up;
						lookAtOffset.Scale(BattleScene.Instance.GetChosenRanger().transform.localScale);
						
						Vector3 lookAt = BattleScene.Instance.GetChosenRanger().transform.position + lookAtOffset;
						
						_cameraController.TransitionLookAt(lookAt, 0.5f * transitionTime);
						_cameraController.orbit(orbitPoint, targetPosition, transitionTime);
						
						RotateToAttack(transitionTime);
						
						while (!_powerUpMinigameFinished)
						{
							yield return null;
						}

						transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
                        transitionTime = Mathf.Max(0.75f, transitionTime);

                        // After the minigame the look-at rises from 0.4 to 0.8 scaled units, and
                        // the camera drops 0.25 units.
                        lookAtOffset = 0.8f*Vector3.up;
						lookAtOffset.Scale(BattleScene.Instance.GetChosenRanger().transform.localScale);
						
						lookAt = BattleScene.Instance.GetChosenRanger().transform.position + lookAtOffset;
					
						_cameraController.TransitionLookAt(lookAt, transitionTime);

						targetPosition -= 0.25f*Vector3.up;
						_cameraController.TransitionPosition(targetPosition, transitionTime);

						yield return new WaitForSeconds(transitionTime);
                    }
                    break;
                case 2:
					transitionTime = targetGame.Instance.StartGame("PR_STR_MOVE_BLASTER");
					
					_cameraController.orbit(orbitPoint, targetPosition, transitionTime);
					_cameraController.TransitionStrafeOffset(strafeOffset, transitionTime);
					
					RotateToAttack(transitionTime);
					
					while (!_powerUpMinigameFinished)
					{
						yield return null;
					}

                    transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
                    yield return new WaitForSeconds(transitionTime);
                    break;
                case 3:
					transitionTime = swipeGame.Instance.StartGame("PR_STR_MOVE_SABER");
					
					_cameraController.orbit(orbitPoint, targetPosition, transitionTime);
					_cameraController.TransitionStrafeOffset(strafeOffset, transitionTime);
					
					RotateToAttack(transitionTime);
					
					while (!_powerUpMinigameFinished)
					{
						yield return null;
					}

                    transitionTime = VOManager.Instance.PlayRangerAttackVO(_moveChoice);
                    yield return new WaitForSeconds(transitionTime);
                    break;
            }			
		}
		
		
		
		{
			// Even after the minigame finishes, the state waits until a score other than −1
			// arrives, because AnimateMove computes damage from it.
			while (_achievedScore == -1)
			{
				yield return null;
			}
		}	
		
		SwitchStates(State.AnimateMove);
	}
	
	IEnumerator AnimateMove()
	{
		//animate the player
		float attackTime = 1.0f;

        // A value from 0 to 100 passed to every PerformAttack call, so both combo rangers share
        // the same attack type.
        int attackType = (int)(Random.value * 100);
		{

            if (BattleScene.Instance.IsComboSelected())
            {
                // Combo damage is 1.5 times the value computed from the first combo ranger, and
                // both rangers deal it. The wait that follows uses the time returned by the second
                // call.
                float attackDamage = 1.5f * GlobalVariables.CalculateRangerAttackDamage(_achievedScore, BattleScene.Instance.GetComboRanger1());

                attackTime = AttackManager.Instance.PerformAttack(_moveChoice, BattleScene.Instance.GetComboRanger1(), BattleScene.Instance.GetChosenEnemy(), attackDamage, _achievedScore, attackType);
                attackTime = AttackManager.Instance.PerformAttack(_moveChoice, BattleScene.Instance.GetComboRanger2(), BattleScene.Instance.GetChosenEnemy(), attackDamage, _achievedScore, attackType);
            }
            else
            {
                float attackDamage = GlobalVariables.CalculateRangerAttackDamage(_achievedScore, BattleScene.Instance.GetChosenRanger());

                attackTime = AttackManager.Instance.PerformAttack(_moveChoice, BattleScene.Instance.GetChosenRanger(), BattleScene.Instance.GetChosenEnemy(), attackDamage, _achievedScore, attackType);
            }
		}

        yield return new WaitForSeconds(attackTime);

        RotateBack(0.6f);

        // When no fodder or boss enemies remain, an extra 0.5 s passes before the camera returns.
        if (BattleScene.Instance._foderEnemies.Count == 0 && BattleScene.Instance._bossEnemies.Count == 0)
        {
            yield return new WaitForSeconds(0.5f);
        }

        float transitionTime = 1.0f;
        _cameraController.TransitionToDefaultView(transitionTime);


        //register the move
        if (BattleScene.Instance.IsComboSelected())
        {
            BattleScene.Instance._progress.AddRangerMove(BattleScene.Instance.GetComboRanger1().name, (GlobalVariables.AttackID)_moveChoice, _achievedScore);
            BattleScene.Instance._progress.AddRangerMove(BattleScene.Instance.GetComboRanger2().name, (GlobalVariables.AttackID)_moveChoice, _achievedScore);
        }
        else
        {
            BattleScene.Instance._progress.AddRangerMove(BattleScene.Instance.GetChosenRanger().name, (GlobalVariables.AttackID)_moveChoice, _achievedScore);
        }


        SwitchStates(State.MoveCompleted);
	}


    /// <summary>
    /// Turns both combo rangers, or in a solo move BattleScene's _selectedRanger, to face the
    /// chosen enemy over the given time.
    /// </summary>
    private void RotateToAttack(float time)
    {
        if (BattleScene.Instance.IsComboSelected())
        {
            BattleScene.Instance.GetComboRanger1().GetComponent<BattleCharacter>().RotateToFaceEnemy(BattleScene.Instance.GetChosenEnemy(), time);
            BattleScene.Instance.GetComboRanger2().GetComponent<BattleCharacter>().RotateToFaceEnemy(BattleScene.Instance.GetChosenEnemy(), time);
        }
        else
        {
            BattleScene.Instance._selectedRanger.GetComponent<BattleCharacter>().RotateToFaceEnemy(BattleScene.Instance.GetChosenEnemy(), time);
        }
    }

    /// <summary>
    /// Mirrors RotateToAttack, returning the same rangers to their default facing.
    /// </summary>
    private void RotateBack(float time)
    {
        if (BattleScene.Instance.IsComboSelected())
        {
            BattleScene.Instance.GetComboRanger1().GetComponent<BattleCharacter>().RotateBackToDefault(time);
            BattleScene.Instance.GetComboRanger2().GetComponent<BattleCharacter>().RotateBackToDefault(time);
        }
        else
        {
            BattleScene.Instance._selectedRanger.GetComponent<BattleCharacter>().RotateBackToDefault(time);
        }
    }


}
