/*
 * Runs the enemy's special-attack turn as a coroutine state machine. StartTurn launches
 * EnemyTurnFSM, which starts the coroutine named after the current State, and each state picks the
 * next one, in the order MoveStarting, GuardStage, AnimateMove, RecoveryStage, MoveCompleted.
 * After that it clears _chosenMove and calls BattleScene.TurnComplete. Update advances _stateTime,
 * and each switch sets it back to zero.
 */
using UnityEngine;
using System.Collections;

/* This class is used to control the process of the battle during the enemy turn*/
public class EnemyTurn_Special : MonoBehaviour
{
	public enum State
	{
        MoveStarting,
        GuardStage,
        AnimateMove,       
        MoveCompleted,       
        RecoveryStage
	}
	
	/// <summary>
	/// The FSM starts each state's coroutine from the enum name as a string, so every member except
	/// MoveCompleted needs a method of exactly the same name.
	/// </summary>
	public State _state;
	private float _stateTime;
	
	private CameraController _cameraController;


    [HideInInspector]
    public GameObject _chosenMove; //this is the move that the computer wants to use

    private static EnemyTurn_Special _instance;
    /// <summary>
    /// Finds the component with FindObjectOfType on first use and caches it; if none exists it logs
    /// and returns null.
    /// </summary>
    public static EnemyTurn_Special Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EnemyTurn_Special>();
            }

            if (_instance == null)
            {
                Debug.Log("No EnemyTurn_Special Script in scene! tried to get an Instance of it");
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
        StartCoroutine(EnemyTurnFSM());
    }

	private void ResetValues()
	{
        _chosenMove = null; //this is the chosen move
	}
	
	void Update()
	{
		_stateTime += Time.deltaTime;
	}
	
    IEnumerator EnemyTurnFSM()
    {
        SwitchStates(State.MoveStarting);

        while (_state != State.MoveCompleted)
        {
            // Yielding on the nested coroutine lets each state finish before _state is checked
            // again.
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
        // In a megazord battle the cut lasts 1.3 × 1.5 = 1.95 s.
        float transitionTime = 1.3f;

        Vector3 lookAt = new Vector3(1.3f, 0, 0);
        Vector3 position = new Vector3(1.3f, 6, -8);

        //Cut to close-up on enemy shot        
        if (BattleScene.Instance.IsMegazordBattle())
        {
            lookAt = new Vector3(1.6f, 0f, 0);
            position = new Vector3(1.6f, 3, -5);
            transitionTime *= 1.5f;
        }
        
      
        _cameraController.TransitionView(lookAt, position, transitionTime, 0);

        yield return new WaitForSeconds(transitionTime);

        // The length returned for the voice-over becomes the second wait.
        transitionTime = VOManager.Instance.PlayEnemyAttackVO(0);

        yield return new WaitForSeconds(transitionTime);

        SwitchStates(State.GuardStage);
    }
    

    IEnumerator GuardStage()
    {
        //guard the enemy's attack
        GuardMiniGame.Instance.StartGame();
        // The guard minigame starts before the attack, and the turn then waits for as long as the
        // attack reports it will take.
        float attackTime = AttackManager.Instance.PerformSpecialAttack(BattleScene.Instance.GetChosenEnemy());

        yield return new WaitForSeconds(attackTime);


        
        SwitchStates(State.AnimateMove);
    }

    IEnumerator AnimateMove()
    {
        // One frame passes before recovery.
        yield return null;
        SwitchStates(State.RecoveryStage);
    }

    IEnumerator RecoveryStage()
    {
        float transitionTime = 1.3f;
        // The camera transition is started but not waited for, since the state finishes one frame
        // later.
        _cameraController.TransitionToRangerSelectView(transitionTime);
        yield return null;
        SwitchStates(State.MoveCompleted);
    }
}
