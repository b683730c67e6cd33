using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyTurn_Normal : MonoBehaviour
{
    private static EnemyTurn_Normal _instance; // the static instance of the class so it can be grabbed easily, and to ensure there is only one at a time
    
    public enum State // all the possible states the move can be in (the function control flow)
    {
        MoveStarting,
        AnimateMove,
        RecoveryStage,
        MoveCompleted
    }
    public State _state;
    private float _stateTime; // the current time since the state was started

    private float _damageDealt = 100f;

    private Vector3 _bossAttackLookAtOffset = new Vector3(0f, 0.75f, 0f);
    private Vector3 _bossAttackPositionOffset = new Vector3(-2.75f, 0.45f, -0.85f);

    private Vector3 _fodderAttackLookAtOffset = new Vector3(0f, 0.5f, 0f);

    private CameraController _cameraController;  // the camera controller in the scene

    


    [HideInInspector]
    public GameObject _chosenMove; // the move they chose to perform
    public bool _recoveryGameFinished;

    public static EnemyTurn_Normal Instance  // Gets the instance - finds it in the scene if necessary.
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EnemyTurn_Normal>();
            }
            if (_instance == null)
            {
                Debug.Log("No EnemyTurn_Normal Script in scene! tried to get an Instance of it");
            }
            return _instance;
        }
    }

    void Awake()
    {
        _cameraController = CameraController.Instance;
        ResetValues();
    }

    /// <summary>
    /// Start this enemy turn.
    /// </summary>
    public void StartTurn()
    {
        StartCoroutine(EnemyTurnFSM());
    }
    private void ResetValues()
    {
        _chosenMove = null;
    }
    void Update()
    {
        _stateTime += Time.deltaTime;
    }

    /// <summary>
    /// the Finite State Machine function for the enemy move - control logic - abstracted from the Update() function - 
    /// runs the coroutine named after the current state until the move is completed
    /// </summary>
    /// <returns></returns>
    IEnumerator EnemyTurnFSM()
    {
        SwitchStates(State.MoveStarting);
        // Runs the coroutine whose name matches the current state's name, so each State member
        // must keep the exact name of its method. Each state must call SwitchStates or the same
        // state runs again.
        while (_state != State.MoveCompleted)
        {
            yield return StartCoroutine(_state.ToString());
        }
        
        // Resets before TurnComplete, because TurnComplete can start the next turn at once.
        ResetValues();
        BattleScene.Instance.TurnComplete(); // communicate to the main battle script, that this move has finished
    }

    private void SwitchStates(State newState)
    {
        _state = newState;
        // Each state starts timing from zero; Update adds frame time to it.
        _stateTime = 0;
    }

    IEnumerator MoveStarting()
    {
        // camera translation
        float transitionTime = 0.65f;
        if (BattleScene.Instance.IsMegazordBattle())
        {
            // Megazord battles use a 0.975 second camera move instead of 0.65.
            transitionTime *= 1.5f;
        }
        Vector3 lookAtOffset;
        Vector3 positionOffset;

        if (BattleScene.Instance.BossIsOnlyEnemyLeft())
        {
            lookAtOffset = _bossAttackLookAtOffset;
            positionOffset = _bossAttackPositionOffset;
        }
        else
        {
            lookAtOffset = _fodderAttackLookAtOffset;
            positionOffset = new Vector3(
                Random.Range(-2, -4),
                Random.Range(1f, 2f),
                Random.Range(-3, -2));
        }

        // Scaling by the enemy's size raises the aim on bigger enemies. Example: a scale of 2
        // turns the fodder offset of 0.5 into 1.0 above the enemy's position.
        lookAtOffset.Scale(BattleScene.Instance.GetChosenEnemy().transform.localScale);
        Vector3 lookAt = BattleScene.Instance.GetChosenEnemy().transform.position + lookAtOffset;
        Vector3 position = lookAt + positionOffset;

        if (BattleScene.Instance.IsMegazordBattle())
        {
            // The camera goes to a random side, 1.5 to 2.5 units along z either way.
            float sidePart = -1f;
            if (Random.value > 0.5f)
            {
                sidePart *= -1f;
            }
            position = lookAt + new Vector3(
                Random.Range(-2, -4),
                Random.Range(-0.75f, -0.25f),
                sidePart * Random.Range(-2.5f, -1.5f));
            // These clamps are world coordinates, not offsets: y stays at least 0.25 and x at most
            // 0.4.
            position.y = Mathf.Max(0.25f, position.y);
            position.x = Mathf.Min(0.4f, position.x);
        }

        _cameraController.TransitionView(lookAt, position, transitionTime);


        // character rotation
        RotateToAttack(transitionTime);


        // enemy VO
        yield return new WaitForSeconds(transitionTime);
        // After the camera move, the wait is reused for the length of the attack VO, so the attack
        // starts once the line ends.
        transitionTime = VOManager.Instance.PlayEnemyAttackVO(0);


        yield return new WaitForSeconds(transitionTime);

        SwitchStates(State.AnimateMove);
    }

    IEnumerator AnimateMove()
    {
        // Damage is stored here so RecoveryStage passes the same amount to the minigame.
        _damageDealt = GlobalVariables.CalculateEnemyAttackDamage(false, BattleScene.Instance.GetChosenRanger());

        float attackTime = 0f;
        attackTime = AttackManager.Instance.PerformEnemyAttack(BattleScene.Instance.GetChosenEnemy(), BattleScene.Instance.GetChosenRanger(), _damageDealt, 1f);

        yield return new WaitForSeconds(attackTime);

        SwitchStates(State.RecoveryStage);
    }

    /// <summary>
    /// state of the function execute minigame and win/lose state of rangers
    /// </summary>
    /// <returns></returns>
    IEnumerator RecoveryStage()
    {
        RotateBack(0.6f);

        float transitionTime = 0.65f;

       // check if dead - if the ranger is dead - don't execute the minigame
        BattleCharacter status = BattleScene.Instance.GetChosenRanger().GetComponent<BattleCharacter>();
        if (status.IsDead())
        {
            // The state is switched before waiting, so the FSM loop ends once this coroutine
            // returns. A dead ranger skips the minigame.
            SwitchStates(State.MoveCompleted);
            _cameraController.TransitionToDefaultView(transitionTime);
            yield return new WaitForSeconds(transitionTime);

            yield break;
        }
        // Cleared before the minigame starts so a true value left from the last turn cannot end
        // the wait at once.
        _recoveryGameFinished = false;

        // set recovery game up
        RecoveryMiniGame.Instance.StartGame(BattleScene.Instance.GetChosenRanger(), _damageDealt);
        // The camera move lasts the minigame's total time.
        transitionTime = RecoveryMiniGame.Instance.GetTotalTime();

        Vector3 lookAtOffset = Vector3.up;
        lookAtOffset.Scale(BattleScene.Instance.GetChosenRanger().transform.localScale);
        Vector3 lookAt = BattleScene.Instance.GetChosenRanger().transform.position + lookAtOffset;
        Vector3 position = lookAt + new Vector3(0, 2.0f, -4f);
        if (BattleScene.Instance.IsMegazordBattle())
        {
            lookAt += new Vector3(0f, 0.5f, 0f);
            position = lookAt + new Vector3(4f, -1f, 0f);
        }

        _cameraController.TransitionView(lookAt, position, transitionTime);
        // now yield until game is ended!
        while (_recoveryGameFinished == false) // yield until the recovery minigame has completed
        {
            yield return null;
        }

        transitionTime = 0.65f;

        _cameraController.TransitionToRangerSelectView(transitionTime);

        SwitchStates(State.MoveCompleted);
    }


    void RotateToAttack(float time)
    {
        BattleScene.Instance.GetChosenEnemy().GetComponent<BattleCharacter>().RotateToFaceEnemy(BattleScene.Instance.GetChosenRanger(), time);
    }

    void RotateBack(float time)
    {
        BattleScene.Instance.GetChosenEnemy().GetComponent<BattleCharacter>().RotateBackToDefault(time);
    }

  
}
