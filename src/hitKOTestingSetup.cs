/*
 * Sets up a test scene for character hit animations. Start parks all twelve inspector-assigned
 * characters far off at (-3, 50, 50), moves the one picked by _chosenActorType to the origin, and
 * creates two buttons. One button replays the hit at the current index and the other advances the
 * index and plays it. Both ask AttackManager for the hit and keep the returned name, which OnGUI
 * shows at the top right.
 */
using UnityEngine;

public class hitKOTestingSetup : MonoBehaviour 
{
    public enum ActorEnum
    {
        ACTOR_RANGER, 
        ACTOR_VIVEX,
        ACTOR_FURY,
        ACTOR_ICEAGE,
        ACTOR_DUPLICON,
        ACTOR_SCRAPPER,
        ACTOR_SLEDGE,
        ACTOR_STINGRAGE,
        ACTOR_MEGAZORD_ST,
        ACTOR_MEGAZORD_SR,
        ACTOR_MEGAZORD_PR,
        ACTOR_VIVIZORD,
    }

    /// <summary>
    /// Picked in the inspector and mapped to one of the object fields below in Start.
    /// </summary>
    public ActorEnum _chosenActorType;
    private GameObject actor;

    /// <summary>
    /// Each of these must be assigned, because Start moves every one of them without a null check.
    /// </summary>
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

    public GameObject symbolButtonPrefab;

    private Camera _camera;
    private Vector3 _bottomLeftBound;
    private Vector3 _topRightBound;

    /// <summary>
    /// The index passed to AttackManager; it is only ever incremented here.
    /// </summary>
    private int hitIndex = 0;
    /// <summary>
    /// Shown in the label until the first button press.
    /// </summary>
    private string lastAnimation = "TBD";

    void Start () 
    {
        _camera = CameraInstance_UI.Instance.GetCamera();

        _ranger.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _vivex.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _fury.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _iceage.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _duplicon.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _scrapper.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _sledge.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _stingrage.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _megazordST.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _megazordSR.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _megazordPR.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);
        _vivizord.transform.position = new Vector3(-3.0f, 50.0f, 50.0f);

        switch(_chosenActorType)
        {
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
            // Reached only for values outside the enum's named members, e.g. a cast int.
            default:
                actor = _ranger;
                break;
        }

        // Only the chosen actor sits at the origin; the rest stay at the parking spot.
        actor.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
        InitButtons();
    }

    private void InitButtons()
    {
        GameObject buttonObj = (GameObject)GameObject.Instantiate(symbolButtonPrefab, Vector3.zero, Quaternion.identity);
        SymbolButton button = buttonObj.GetComponent<SymbolButton>();
        button.SetAssociatedCamera(_camera);
        // The first button replays the current hit index.
        button.AddButtonCallback(PlayAnimation);

        // Viewport coordinates: 20% across, 90% up and 5 units in front of the camera; the second
        // button sits at 40% across.
        Vector3 screenStartPosition = _camera.ViewportToWorldPoint(new Vector3(0.2f, 0.9f, 5.0f));
        button.Init(screenStartPosition, new Vector3(2.0f, 1.0f, 1.0f), Vector2.one);

        GameObject buttonObjb = (GameObject)GameObject.Instantiate(symbolButtonPrefab, Vector3.zero, Quaternion.identity);
        SymbolButton buttonb = buttonObjb.GetComponent<SymbolButton>();
        buttonb.SetAssociatedCamera(_camera);
        // The second button steps to the next hit index.
        buttonb.AddButtonCallback(ChangeAnimationType);

        Vector3 screenStartPositionb = _camera.ViewportToWorldPoint(new Vector3(0.4f, 0.9f, 5.0f));
        buttonb.Init(screenStartPositionb, new Vector3(2.0f, 1.0f, 1.0f), Vector2.one);        
    }
    

    private void PlayAnimation()
    {
        lastAnimation = AttackManager.Instance.performHit_TESTING(actor, hitIndex);
    }

    private void ChangeAnimationType()
    {
        // Incrementing before the call means the first press of this button plays index 1, not 0.
        hitIndex++;

        lastAnimation = AttackManager.Instance.performHit_TESTING(actor, hitIndex);
    }

    private void OnGUI()
    {
        string outputLine = "currentAnimation = " + lastAnimation;

        // The label is 250 by 20 pixels, pinned to the top-right corner.
        int posX = Screen.width - 250;

        GUI.Label(new Rect(posX, 0, 250, 20), outputLine);
    }
}
