/*
 * Test scene driver for attacks. Start parks every actor prefab at (-3, 50, 50), picks the one
 * matching _chosenActorType, places it at (-3, 0, 0), and creates three buttons near the top of
 * the UI camera's view. The buttons and the Q, W and E keys fire the current test attack, advance
 * to the next attack and fire it, or step the score. AttackManager.Instance does the attack work,
 * and OnGUI shows its lastTestAttack in a corner label.
 */
using UnityEngine;

public class MoveTestingSetup : MonoBehaviour
{
    /// <summary>
    /// Values 0 to 11 map one to one onto the prefab fields below. The chosen value is also passed
    /// unchanged to AttackManager on every attack.
    /// </summary>
    public enum ActorEnum
    {
        ACTOR_RANGER=0,
        ACTOR_VIVEX=1,
        ACTOR_FURY=2,
        ACTOR_ICEAGE=3,
        ACTOR_DUPLICON=4,
        ACTOR_SCRAPPER=5,
        ACTOR_SLEDGE=6,
        ACTOR_STINGRAGE=7,
        ACTOR_MEGAZORD_ST=8,
        ACTOR_MEGAZORD_SR=9,
        ACTOR_MEGAZORD_PR=10,
        ACTOR_VIVIZORD=11,
    }

    /// <summary>
    /// Read in Start to choose the actor; changing it later only affects what is passed to
    /// AttackManager, not which actor is shown.
    /// </summary>
    public ActorEnum _chosenActorType = ActorEnum.ACTOR_RANGER;
    /// <summary>
    /// Stays null until Start runs, so the attack methods depend on Start having run first.
    /// </summary>
    GameObject actor;

    //Set the actor prefabs
    public GameObject _ranger;
    public GameObject _vivex;
    public GameObject _fury;
    public GameObject _iceage;
    public GameObject _duplicon;
    public GameObject _scrapper;
    public GameObject _sledge;
    public GameObject _stingrage;
    public GameObject _megazordST;
    public GameObject _megazordSR;
    public GameObject _megazordPR;
    public GameObject _vivizord;


    public GameObject target;

    public GameObject symbolButtonPrefab;
    private Camera _camera;

    private Vector3 _bottomLeftBound;
    private Vector3 _topRightBound;

    /// <summary>
    /// Stepped by ChangeScore and passed to every test attack.
    /// </summary>
    private float _score = 0;


    // Use this for initialization
    void Start ()
    {
        _camera = CameraInstance_UI.Instance.GetCamera();
        //move everything out of the screen
        _ranger.transform.position = new Vector3(-3, 50, 50);
        _vivex.transform.position = new Vector3(-3, 50, 50);
        _fury.transform.position = new Vector3(-3, 50, 50);
        _iceage.transform.position = new Vector3(-3, 50, 50);
        _duplicon.transform.position = new Vector3(-3, 50, 50);
        _scrapper.transform.position = new Vector3(-3, 50, 50);
        _sledge.transform.position = new Vector3(-3, 50, 50);
        _stingrage.transform.position = new Vector3(-3, 50, 50);
        _megazordST.transform.position = new Vector3(-3, 50, 50);
        _megazordSR.transform.position = new Vector3(-3, 50, 50);
        _megazordPR.transform.position = new Vector3(-3, 50, 50);
        _vivizord.transform.position = new Vector3(-3, 50, 50);


        // The default branch falls back to the ranger, so an out-of-range enum value still yields
        // an actor.
        switch (_chosenActorType) {
        case ActorEnum.ACTOR_RANGER:
                actor = _ranger;
                break;
        case ActorEnum.ACTOR_VIVEX:
                actor = _vivex;
                break;
        case ActorEnum.ACTOR_FURY:
                actor = _fury;
                break;
        case ActorEnum.ACTOR_ICEAGE:
                actor = _iceage;
                break;
        case ActorEnum.ACTOR_DUPLICON:
                actor = _duplicon;
                break;
        case ActorEnum.ACTOR_SCRAPPER:
                actor = _scrapper;
                break;
        case ActorEnum.ACTOR_SLEDGE:
                actor = _sledge;
                break;
        case ActorEnum.ACTOR_STINGRAGE:
                actor = _stingrage;
                break;
        case ActorEnum.ACTOR_MEGAZORD_ST:
                actor = _megazordST;
                break;
        case ActorEnum.ACTOR_MEGAZORD_SR:
                actor = _megazordSR;
                break;
        case ActorEnum.ACTOR_MEGAZORD_PR:
                actor = _megazordPR;
                break;
        case ActorEnum.ACTOR_VIVIZORD:
                actor = _vivizord;
            break;
        default:
                actor = _ranger;
                break;
        }

        // This must come after the parking step, because the chosen actor was moved away along
        // with the others.
        actor.transform.position = new Vector3(-3, 0, 0);

        InitButtons();
    }

    /// <summary>
    /// Each button gets the UI camera, a callback and a world position. The three positions are
    /// built identically and differ only in viewport x.
    /// </summary>
    void InitButtons()
    {
        //Initialiaze button to spawn attack
        GameObject launchAttackButton = Instantiate(symbolButtonPrefab, Vector3.zero, Quaternion.identity);
        SymbolButton _launchButton = launchAttackButton.GetComponent<SymbolButton>();
        _launchButton.SetAssociatedCamera(_camera);
        _launchButton.AddButtonCallback(SpawnAttack);
        // Viewport point (0.2, 0.9) is left of centre near the top of the screen, five units in
        // front of the camera.
        Vector3 launchButtonPos = _camera.ViewportToWorldPoint(new Vector3(0.2f, 0.9f, 5));
        _launchButton.Init(launchButtonPos, new Vector3(2.0f, 1.0f, 1.0f), Vector2.one);

        //initialize button to change attack type
        GameObject changeAttackTypeButton = Instantiate(symbolButtonPrefab, Vector3.zero, Quaternion.identity);
        SymbolButton _changeAttackButton = changeAttackTypeButton.GetComponent<SymbolButton>();
        _changeAttackButton.SetAssociatedCamera(_camera);
        _changeAttackButton.AddButtonCallback(ChangeAttackType);
        Vector3 changeAttackButtonPos = _camera.ViewportToWorldPoint(new Vector3(0.4f, 0.9f, 5));
        _changeAttackButton.Init(changeAttackButtonPos, new Vector3(2.0f, 1.0f, 1.0f), Vector2.one);

        //initialize button to change attack score
        GameObject changeAttackScoreButton = Instantiate(symbolButtonPrefab, Vector3.zero, Quaternion.identity);
        SymbolButton _changeScoreButton = changeAttackScoreButton.GetComponent<SymbolButton>();
        _changeScoreButton.SetAssociatedCamera(_camera);
        _changeScoreButton.AddButtonCallback(ChangeScore);
        Vector3 changeScoreButtonPos = _camera.ViewportToWorldPoint(new Vector3(0.6f, 0.9f, 5));
        _changeScoreButton.Init(changeScoreButtonPos, new Vector3(2.0f, 1.0f, 1.0f), Vector2.one); ;
    }

    // Update is called once per frame
    void Update ()
    {
        // Keyboard shortcuts that call the same methods as the three buttons.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            SpawnAttack();
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            ChangeAttackType();
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            ChangeScore();
        }
    }

    private void SpawnAttack()
    {
        AttackManager.Instance.PerformTestAttack(_chosenActorType, actor, target, 1.0f, _score);
    }
    private void ChangeAttackType()
    {
        // Advances AttackManager's attack index and fires in one call, so every change of type
        // also plays the new attack.
        AttackManager.Instance.IncrementAttackIndexAndPerformTestAttack(_chosenActorType, actor, target, 1.0f, _score);
    }
    void OnGUI()
    {
        {
            string m = "AttackType = " + AttackManager.Instance.lastTestAttack;
            // The label sits in a 250 pixel strip at the top right; on a 1920 pixel wide screen it
            // starts at x 1670.
            int x = Screen.width - 250;
            GUI.Label(new Rect(x, 0, 250, 20), m);
        }
    }
    /// <summary>
    /// Steps the score by 0.1 and wraps it to 0 once the sum exceeds 1, so repeated presses cycle
    /// through roughly 0.1 to 1.0 and back.
    /// </summary>
    void ChangeScore()
    {
        _score +=0.1f;
        if (_score >1)
        {
            _score = 0;
        }
        Debug.Log("score = " + _score);
    }
}
