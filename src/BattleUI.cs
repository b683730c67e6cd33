/*
 * Builds and drives the battle-screen UI. Start spawns the battle menu, one health bar per ranger
 * (plus a combo button when there are two or more) and one per enemy, all sized from the UI
 * camera's view height. StartPickMoves spawns move buttons whose taps store an index in
 * RangerTurn, and EndPickMoves destroys them. Recovery particles come from a pooled set and fly to
 * a ranger's bar. Tutorial coroutines share the overlay objects, _fadeTargetAlpha and
 * _stopMovingUI: fade-in shakes the targets, fade-out hides everything and then sets _stopMovingUI
 * so the shake and pulse loops end. While a combo particle system exists, Update swaps its colour
 * every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using st;

/// <summary>
/// Class that manages UI used on the battle screen.
/// </summary>
public class BattleUI: MonoBehaviour
{
    /// <summary>
    /// Cached by the Instance getter, which fills it on first use.
    /// </summary>
    private static BattleUI _instance;

    private Camera _camera;
    /// <summary>
    /// Filled by StartPickMoves and emptied by EndPickMoves.
    /// </summary>
    private List<GameObject> _moveButtons;
    /// <summary>
    /// Bars are added in reverse _rangers order because InitRangerHealthBars counts down.
    /// SpawnRecoverHealthParticles and StartComboParticle search this list to find a given ranger's
    /// bar.
    /// </summary>
    private List<GameObject> _rangerHealthButtons = new List<GameObject>();
    /// <summary>
    /// One pulser per ranger health bar, added in InitRangerHealthBars.
    /// </summary>
    private List<GameObjectPulserComponent> _rangerUIPulsers;
    /// <summary>
    /// Health bars of non-boss enemies. ShowTutorialOverlay shakes them during the target-select
    /// tutorial.
    /// </summary>
    private List<GameObject> _fodderEnemies;
    private List<Vector3> _fodderStartPositions;

    /// <summary>
    /// Start turns the children of this object into the particle pool. If it is null,
    /// SpawnRecoverHealthParticles returns without doing anything.
    /// </summary>
    public GameObject _healthParticleContainer;
    private List<GameObject> _healthParticles;
    /// <summary>
    /// The next pool slot to use. It wraps to 0, so a burst larger than the pool reuses particles
    /// that are still in flight.
    /// </summary>
    private int _particleIndex;

    private Transform _comboParticleTransform;
    private ParticleSystem _comboParticleSystem;
    private Color _col1;
    private Color _col2;
    /// <summary>
    /// Static counter incremented once per frame in Update while combo particles run. Its parity
    /// picks which ranger colour is used.
    /// </summary>
    private static int currentColor;

    /// <summary>
    /// Number of move buttons StartPickMoves creates. IncreaseMoveOptions keeps it within
    /// 1.._maxNumMoves.
    /// </summary>
    private int _availableMoves = 4;
    private int _maxNumMoves = 4;

    /// <summary>
    /// ShakeGameObjects places shaken objects at _overlayPosition.z plus this offset.
    /// </summary>
    private const float _overlayVisibleUIOffset = -0.1f; //this stuff will move towards the player when the overlay comes up

    /// <summary>
    /// Amplitude is in world units. Frequency is in cycles per second, because the shake timer
    /// accumulates Time.deltaTime.
    /// </summary>
    private const float _fodderShakeMagnitude = 0.065f;
    private const float _fodderShakeFrequency = 1.3f;

    private const float comboShakeMagnitude = 0.1625f;
    private const float comboShakeFrequency = 0.871f;
    /// <summary>
    /// At the peak of a pulse the combo button is 1 + 0.2 = 1.2 times its starting size.
    /// </summary>
    private const float scaleMagnitude = 0.2f;

    /// <summary>
    /// ShowTutorialOverlay clears this flag, and the fade-out coroutines set it once the overlay is
    /// hidden. The shake and pulse loops poll it and exit during the next negative half of their
    /// sine wave.
    /// </summary>
    private bool _stopMovingUI;

    private GameObject _comboButton;
    private Vector3 _comboButtonStartPosition;

    /// <summary>
    /// The alpha that FadeOverlay lerps towards: _fadeMaxAlpha on fade-in, 0 on fade-out.
    /// </summary>
    private float _fadeTargetAlpha;
    /// <summary>
    /// ShakeGameObjects reads the z value. The first FadeInTutorialOverlay replaces this default
    /// with the overlay's real position.
    /// </summary>
    private Vector3 _overlayPosition = new Vector3(0.0f, 0.0f, -0.15f);

    /// <summary>
    /// Added to the fade parameter once per frame, not scaled by deltaTime, so every fade takes
    /// ceil(1/0.064) = 16 frames whatever the frame rate.
    /// </summary>
    private float _fadeSpeed = 0.064f;
    private float _fadeMaxAlpha = 0.75f;

    /// <summary>
    /// Found or instantiated on the first fade-in, then reused and toggled active.
    /// </summary>
    private GameObject _tutorialOverlay;
    private GameObject _tutorialArrow;
    private GameObject _tutorialHighlight;

    /// <summary>
    /// Set by ShowTutorialOverlay. FadeInTutorialOverlay reads it to decide where the arrow and
    /// highlight go.
    /// </summary>
    private TutorialType _currentTutorialType = TutorialType.TUT_COMBO;

    #region Static Accessors
    /// <summary>
    /// The scene is searched whenever the cached reference compares equal to null, which includes a
    /// destroyed object. The getter can still return null after logging.
    /// </summary>
    public static BattleUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType<BattleUI>();
            }

            if (_instance == null)
            {
                Debug.Log("No BattleUI Script in scene! tried to get an Instance of it");
            }

            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// Flies numParticles pooled particles from the collectable's on-screen spot to the injured
    /// ranger's health bar, spreading their end points across the filled part of the bar. Each
    /// particle fades from white to green while it arcs.
    /// </summary>
    public void SpawnRecoverHealthParticles(GameObject injuredRanger, GameObject healthCollectable, int numParticles)
    {
        if(_healthParticles == null)
        {
            return;
        }

        //find source position
        Vector3 viewportPosition = CameraInstance_Main.Instance.GetCamera().WorldToViewportPoint(healthCollectable.transform.position);
        // The collectable is projected with the main camera and then unprojected with the UI
        // camera at depth 2. That is the same depth used to lay out the health bars, so particles
        // travel in their plane.
        viewportPosition.z = 2;
        Vector3 sourcePosition = _camera.ViewportToWorldPoint(viewportPosition);

        //find target position
        GameObject healthButton = null;
        hpBar_ranger rangerStats = null;
        // The loop does not break, so if several bars match the ranger, the last match is used.
        for(int i=0; i < _rangerHealthButtons.Count; ++i)
        {
            hpBar_ranger hpBar = _rangerHealthButtons[i].GetComponent<hpBar_ranger>();
            if(injuredRanger == hpBar.GetAssociatedCharacter())
            {
                healthButton = _rangerHealthButtons[i];
                rangerStats = hpBar;
            }
        }
        if(healthButton == null)
        {
            Debug.LogError("Failed to find ranger/hp bar to match healthCollectable");
            return;
        }
        Transform orbParentTransform = healthButton.transform.Find("healthBar");

        Vector3 targetPosition = orbParentTransform.position;
        // Width of the filled part: bar scale × GetHealthT() × 0.9. For example, scale 0.5 and
        // GetHealthT() 0.6 give 0.27.
        float renderWidth = healthButton.transform.localScale.x * rangerStats.GetHealthT() * 0.9f;

        Color startColor = Color.white;
        startColor.a = 0.7f;
        Color targetColor = Color.green;
        targetColor.a = 0.7f;

        // End points start half a width left of the bar centre and step by width/numParticles.
        // Width 0.27 with 3 particles gives offsets -0.135, -0.045 and 0.045. With zero particles
        // the loop never runs, so there is no division.
        float xOffset = -0.5f*renderWidth;

        //setup particles and send them off on their way!
        for(int i=0; i < numParticles; ++i)
        {
            // One random duration drives both the colour fade and the move, so the two finish
            // together.
            float time = UnityEngine.Random.Range(1.0f, 1.4f);

            // Spawns are scattered by up to ±0.4 units in x and y around the collectable.
            Vector3 spawnPosition = sourcePosition + new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f), 0);
            Vector3 endPosition = targetPosition + new Vector3(xOffset, 0, 0);
            xOffset += renderWidth / (float)(numParticles);

            _healthParticles[_particleIndex].transform.position = spawnPosition;
            _healthParticles[_particleIndex].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

            GameobjectMoverComponent mover = _healthParticles[_particleIndex].GetComponent<GameobjectMoverComponent>();
            GameObjectColorComponent colorer = _healthParticles[_particleIndex].GetComponent<GameObjectColorComponent>();

            colorer.StartColoring(startColor, targetColor, time);
            mover.MoveWithArc_SingleAxis(endPosition, time, GameobjectMoverComponent.ArcAxis.AXIS_X, 1.0f, RecoveryParticleTargetReachedCallback);

            ++_particleIndex;
            if(_particleIndex >= _healthParticles.Count)
            {
                _particleIndex = 0;
            }
        }
    }

    void RecoveryParticleTargetReachedCallback(GameObject particle)
    {
        // A finished particle is parked far outside the view instead of being deactivated, so it
        // can be reused from the pool without re-enabling.
        particle.transform.position = new Vector3(-10000, -100000, -10000);
    }

    // Use this for initialization
    void Start()
    {
        _availableMoves = 4;
        // The UI camera must be set before the Init calls below, because they convert viewport
        // positions with it.
        _camera = CameraInstance_UI.Instance.GetCamera();
        _moveButtons = new List<GameObject>();

        InitBattleMenu();
        InitRangerHealthBars();
        InitEnemyHealthBars();

        // Until this pool exists, recovery particles are skipped.
        if(_healthParticleContainer != null)
        {
            _healthParticles = new List<GameObject>();

            Transform containerTransform = _healthParticleContainer.transform;
            for(int i=0; i < containerTransform.childCount; ++i)
            {
                _healthParticles.Add(containerTransform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Once at the maximum, further calls leave the count at 4.
    /// </summary>
    public void IncreaseMoveOptions()
    {
        _availableMoves++;
        _availableMoves = Mathf.Clamp(_availableMoves, 1, _maxNumMoves);
    }

    public void InitBattleMenu()
    {
        Utils.Instantiate("Prefabs/BattlePrefabs/UI/BattleMenuPrefab");
    }

    /// <summary>
    /// Lays out ranger bars left to right along the bottom edge, each one tenth of the view height.
    /// Tapping a bar calls PlayerChoosesRanger with its ranger. If there is more than one ranger, a
    /// combo button is placed in the next slot.
    /// </summary>
    public void InitRangerHealthBars()
    {
        if(_rangerUIPulsers == null)
        {
            _rangerUIPulsers = new List<GameObjectPulserComponent>();
        }

        Transform parentTransform = GameObject.Find("Holder_GeneratedObjects").transform;
        int numHealthBars = 0;

        // Without a BattleScene no bars are made, and the combo button is skipped as well.
        if (BattleScene.Instance != null)
        {
            numHealthBars = BattleScene.Instance._rangers.Count;
        }

        //calc decreasing ranger sizes
        Vector3 viewportPos = new Vector3(0.0f, 0.0f, 2.0f);
        // Viewport (0,0) is the bottom-left corner and (1,1) the top-right, both taken at depth 2.
        Vector3 topLeft = _camera.ViewportToWorldPoint(viewportPos);
        viewportPos = new Vector3(1.0f, 1.0f, 2.0f);
        Vector3 bottomRight = _camera.ViewportToWorldPoint(viewportPos);

        float screenHeight = bottomRight.y - topLeft.y;
        float healthBarHeight = screenHeight / 10.0f; //cheeky magic number!
        // For a view height of 2, each bar is 0.2 wide. The first centre sits 0.18 right of the
        // left edge and 0.1 above the bottom.
        Vector3 startPosition = new Vector3(topLeft.x + 0.9f * healthBarHeight, topLeft.y + 0.5f * healthBarHeight, topLeft.z);

        // Counting down places the last ranger leftmost.
        for (int i = numHealthBars - 1; i > -1; --i)
        {
            GameObject OBJ_HealthBar = Utils.Instantiate("Prefabs/BattlePrefabs/UI/hpBar_ranger");

            OBJ_HealthBar.transform.parent = parentTransform; // assign Camera for generated World canvases

            OBJ_HealthBar.transform.position = startPosition;
            OBJ_HealthBar.transform.localScale = new Vector3(healthBarHeight, healthBarHeight, healthBarHeight);

            hpBar_ranger hpBarScript = OBJ_HealthBar.GetComponent<hpBar_ranger>();
            hpBarScript.SetAssociatedCharacter(BattleScene.Instance._rangers[i]);

            TouchBasic tb = OBJ_HealthBar.GetComponent<TouchBasic>();
            tb.SetAssociatedCamera(_camera);
            // The ranger is passed along so the tap handler knows which one was chosen.
            tb.SetOnTouchBeganDelegate(BattleScene.Instance.PlayerChoosesRanger, BattleScene.Instance._rangers[i]);

            OBJ_HealthBar.name = "hpBar_ranger_" + BattleScene.Instance._rangers[i].name;
            OBJ_HealthBar.AddComponent<GameObjectPulserComponent>();
            _rangerUIPulsers.Add(OBJ_HealthBar.GetComponent<GameObjectPulserComponent>());

            _rangerHealthButtons.Add(OBJ_HealthBar);

            // After the loop, this position is the free slot just right of the last bar.
            startPosition.x += healthBarHeight;
        }

        if (numHealthBars > 1)
        {
            GameObject OBJ_ComboButton = Utils.Instantiate("Prefabs/BattlePrefabs/UI/ComboButton");
            OBJ_ComboButton.name = "ComboButton";

            OBJ_ComboButton.transform.parent = parentTransform; // assign Camera for generated World canvases

            OBJ_ComboButton.transform.position = startPosition;

            // The combo button is 80% of a bar's size.
            float comboButtonSize = 0.8f * healthBarHeight;
            OBJ_ComboButton.transform.localScale = new Vector3(comboButtonSize, comboButtonSize, comboButtonSize);

            ComboButton comboButton2 = OBJ_ComboButton.GetComponent<ComboButton>();
            comboButton2.SetAssociatedCamera(_camera);
        }
    }

    /// <summary>
    /// Lays out enemy bars leftwards from the bottom-right corner. The first _bossEnemies.Count
    /// entries of _totalEnemies are bosses at 1/10 of the view height. The rest are fodder at 1/12,
    /// and their bars are recorded for tutorial shaking.
    /// </summary>
    public void InitEnemyHealthBars()
    {
        Transform parentTransform = GameObject.Find("Holder_GeneratedObjects").transform;

        _fodderEnemies = new List<GameObject>();
        _fodderStartPositions = new List<Vector3>();

        int numHealthBars = 0;

        if (BattleScene.Instance != null)
        {
            numHealthBars = BattleScene.Instance._totalEnemies.Count;
        }

        //calc decreasing ranger sizes
        Vector3 viewportPos = new Vector3(0.0f, 0.0f, 2.0f);
        Vector3 topLeft = _camera.ViewportToWorldPoint(viewportPos);
        viewportPos = new Vector3(1.0f, 1.0f, 2.0f);
        Vector3 bottomRight = _camera.ViewportToWorldPoint(viewportPos);

        float screenHeight = bottomRight.y - topLeft.y;

        float healthBarHeight = screenHeight / 12.0f; //scale for the fodder is smaller
        float bossBarHeight = screenHeight / 10.0f; //cheeky magic number!
        // With no bosses every bar is fodder-sized. The boss-to-fodder transition below never
        // fires, because i never equals -1.
        if (BattleScene.Instance && BattleScene.Instance._bossEnemies.Count <= 0)
        {
        	bossBarHeight = healthBarHeight;
        }

        // For a view height of 2 with bosses, the first centre is 0.18 in from the right edge and
        // 0.104 above the bottom.
        Vector3 startPosition = new Vector3(bottomRight.x - 0.9f * bossBarHeight, topLeft.y + 0.52f * bossBarHeight, topLeft.z);
        float thisBarHeight = bossBarHeight;

        for (int i = 0; i < numHealthBars; ++i)
        {
            GameObject OBJ_HealthBar = Utils.Instantiate("Prefabs/BattlePrefabs/UI/hpBar_enemy");

            OBJ_HealthBar.transform.parent = parentTransform; // assign Camera for generated World canvases

            OBJ_HealthBar.transform.position = startPosition;
            if (i < BattleScene.Instance._bossEnemies.Count)
            {
                OBJ_HealthBar.transform.localScale = new Vector3(bossBarHeight, bossBarHeight, bossBarHeight);
            }
            else
            {
                OBJ_HealthBar.transform.localScale = new Vector3(healthBarHeight, healthBarHeight, healthBarHeight);
            }

            hpBar_enemy hpBarScript = OBJ_HealthBar.GetComponent<hpBar_enemy>();
            hpBarScript.SetAssociatedCharacter(BattleScene.Instance._totalEnemies[i]);

            TouchBasic tb = OBJ_HealthBar.GetComponent<TouchBasic>();
            tb.SetAssociatedCamera(_camera);
            tb.SetOnTouchBeganDelegate(BattleScene.Instance.ManualChooseEnemyToAttack, BattleScene.Instance._totalEnemies[i]);

            OBJ_HealthBar.name = "hpBar_enemy_" + BattleScene.Instance._totalEnemies[i].name;

            // Steps left by the width of the bar just placed.
            startPosition.x -= thisBarHeight;
            // Moves down and right by half the size difference. For bars centred on their
            // position, this lines up the bottom edges and makes the first fodder bar touch the
            // last boss bar.
            if(i == BattleScene.Instance._bossEnemies.Count - 1) //if that was the last boss, start fodder routine
            {
                thisBarHeight = healthBarHeight;
                startPosition.y -= 0.5f * (bossBarHeight - healthBarHeight);
                startPosition.x += 0.5f * (bossBarHeight - healthBarHeight);
            }
            if (i >= BattleScene.Instance._bossEnemies.Count)
            {
                _fodderEnemies.Add(OBJ_HealthBar);
                _fodderStartPositions.Add(OBJ_HealthBar.transform.position);
            }
        }
    }

    /// <summary>
    /// Spawns _availableMoves buttons, each passing its index to SetMove. The symbol and the
    /// viewport position at depth 5 depend on the battle kind. In megazord battles there are three
    /// variants chosen by the chosen ranger's name, and they differ only in the third and fourth
    /// symbol. The other kinds are combo and normal, each a 2×2 grid. An index above 3 matches no
    /// case and keeps position zero and an empty symbol.
    /// </summary>
    public void StartPickMoves()
    {
        Transform parentTransform = GameObject.Find("Holder_GeneratedObjects").transform;

        string materialPath;

        for (int i = 0; i < _availableMoves; ++i)
        {
            GameObject OBJ_MoveButton = Utils.Instantiate("Prefabs/BattlePrefabs/UI/SymbolButtonPrefab");

            OBJ_MoveButton.transform.parent = parentTransform;

            SymbolButton symbolButton = OBJ_MoveButton.GetComponent<SymbolButton>();
            symbolButton.SetAssociatedCamera(_camera);
            symbolButton.AddButtonCallback(SetMove, i);

            Vector3 position = Vector3.zero;
            string symbol = string.Empty;
            float distance = 5.0f;

            if (BattleScene.Instance.IsMegazordBattle())
            {
                if(BattleScene.Instance.GetChosenRanger().name == "megazord_ST")
                {
                    switch (i)
                    {
                        case 0:
                            position = new Vector3(0.25f, 0.65f, distance);
                            symbol = "megaKick";
                            break;
                        case 1:
                            position = new Vector3(0.75f, 0.65f, distance);
                            symbol = "megaShoulder";
                            break;
                        case 2:
                            position = new Vector3(0.25f, 0.35f, distance);
                            symbol = "megaSword";
                            break;
                        case 3:
                            position = new Vector3(0.75f, 0.35f, distance);
                            symbol = "megaDrill";
                            break;
                    }
                }
                else if (BattleScene.Instance.GetChosenRanger().name == "megazord_SR")
                {
                    switch (i)
                    {
                        case 0:
                            position = new Vector3(0.25f, 0.65f, distance);
                            symbol = "megaKick";
                            break;
                        case 1:
                            position = new Vector3(0.75f, 0.65f, distance);
                            symbol = "megaShoulder";
                            break;
                        case 2:
                            position = new Vector3(0.25f, 0.35f, distance);
                            symbol = "megaSword";
                            break;
                        case 3:
                            position = new Vector3(0.75f, 0.35f, distance);
                            symbol = "megaClaw";
                            break;
                    }
                }
                else
                {
                    switch (i)
                    {
                        case 0:
                            position = new Vector3(0.25f, 0.65f, distance);
                            symbol = "megaKick";
                            break;
                        case 1:
                            position = new Vector3(0.75f, 0.65f, distance);
                            symbol = "megaShoulder";
                            break;
                        case 2:
                            position = new Vector3(0.25f, 0.35f, distance);
                            symbol = "megaBlaster";
                            break;
                        case 3:
                            position = new Vector3(0.75f, 0.35f, distance);
                            symbol = "megaClaw";
                            break;
                    }
                }
            }
            else if (BattleScene.Instance.IsComboSelected())
            {
                switch (i)
                {
                    case 0:
                        position = new Vector3(-2.25f, 0.65f, distance);
                        symbol = "punch";
                        break;
                    case 1:
                        position = new Vector3(-2.75f, 0.65f, distance);
                        symbol = "kick";
                        break;
                    case 2:
                        position = new Vector3(0.5f, 0.65f, distance);
                        symbol = "blaster";
                        break;
                    case 3:
                        position = new Vector3(0.5f, 0.35f, distance);
                        symbol = "saber";
                        break;
                }
            }
            else
            {
                switch (i)
                {
                    case 0:
                        position = new Vector3(0.25f, 0.65f, distance);
                        symbol = "punch";
                        break;
                    case 1:
                        position = new Vector3(0.75f, 0.65f, distance);
                        symbol = "kick";
                        break;
                    case 2:
                        position = new Vector3(0.25f, 0.35f, distance);
                        symbol = "blaster";
                        break;
                    case 3:
                        position = new Vector3(0.75f, 0.35f, distance);
                        symbol = "saber";
                        break;
                }
            }

            // With one or two moves, every button is put on a single row at mid-height.
            if (_availableMoves < 3)
            {
                position.y = 0.5f;
            }

            // Depth 5 from the UI camera puts the buttons farther away than the bars, which sit at
            // depth 2.
            position = _camera.ViewportToWorldPoint(position);

            materialPath = "Materials/NewUI/MoveButtons/move_" + symbol;

            string backgroundMaterialPath = "Materials/NewUI/MoveButtons/button_";
            // Buttons 0 and 3 use the TL background, and buttons 1 and 2 use BL.
            if (i == 0 || i == 3)
            {
                backgroundMaterialPath += "TL";
            }
            else
            {
                backgroundMaterialPath += "BL";
            }

            symbolButton.Init(position, new Vector3(1.4f, 1.4f, 1.4f), Vector2.one);
            symbolButton.SetSymbolMaterial(materialPath);
            symbolButton.SetBackgroundMaterial(backgroundMaterialPath);

            // Tracked so EndPickMoves can destroy it.
            _moveButtons.Add(OBJ_MoveButton);
        }
    }

    /// <summary>
    /// Called with the button's index. It gives touch feedback and stores the index in
    /// RangerTurn._moveChoice.
    /// </summary>
    public void SetMove(int value)
    {
        AppController.Instance.TouchFeedback();
        RangerTurn.Instance._moveChoice = value;
    }

    public void EndPickMoves()
    {
        for (int i = 0; i < _moveButtons.Count; ++i)
        {
            Destroy(_moveButtons[i]);
        }

        // Clearing the list means a later StartPickMoves starts from an empty list.
        _moveButtons.Clear();
    }

    /// <summary>
    /// Ends any running combo effect first. It then picks a particle prefab by how many rangers sit
    /// between the two combo rangers in _rangers. It starts the effect in ranger 1's colour and
    /// places it midway between their health bars, 1.5 units lower in z.
    /// </summary>
    public void StartComboParticle()
    {
        EndComboParticles();

        Debug.Log("TODO - adapt combo particles to work with rangers who are seperated by large distances...");
        _col1 = BattleScene.Instance.GetComboRanger1().GetComponent<BattleCharacter>().GetColor();
        _col2 = BattleScene.Instance.GetComboRanger2().GetComponent<BattleCharacter>().GetColor();

        int ranger1Index = 0, ranger2Index = 0;
        for (int i = 0; i < BattleScene.Instance._rangers.Count; ++i)
        {
            if (BattleScene.Instance.GetComboRanger1() == BattleScene.Instance._rangers[i])
            {
                ranger1Index = i;
            }
            if (BattleScene.Instance.GetComboRanger2() == BattleScene.Instance._rangers[i])
            {
                ranger2Index = i;
            }
        }

        // Indices 1 and 3 give 1, so the "_seperator_1" prefab is used. Adjacent rangers give 0.
        // If both rangers are the same one (or neither is found, leaving both at 0), this gives
        // -1.
        int rangerIndex = Mathf.Abs(ranger1Index - ranger2Index) - 1;

        string particlePath = "Prefabs/BattlePrefabs/UI/ComboParticles_seperator_" + rangerIndex;
        GameObject OBJ_ComboParticle = Utils.Instantiate(particlePath);
        _comboParticleTransform = OBJ_ComboParticle.transform;
        _comboParticleSystem = OBJ_ComboParticle.GetComponent<ParticleSystem>();

        ParticleSystem.MainModule main = _comboParticleSystem.main;
        main.startColor = _col1;

        GameObject ranger1HealthButton = null;
        GameObject ranger2HealthButton = null;

        for (int i = 0; i < _rangerHealthButtons.Count; ++i)
        {
            GameObject associatedRanger = _rangerHealthButtons[i].GetComponent<hpBar>().GetAssociatedCharacter();
            if (associatedRanger == BattleScene.Instance.GetComboRanger1())
            {
                ranger1HealthButton = _rangerHealthButtons[i];
            }
            if (associatedRanger == BattleScene.Instance.GetComboRanger2())
            {
                ranger2HealthButton = _rangerHealthButtons[i];
            }
        }

        // In that case the effect stays at its spawn point. It is still registered, so Update
        // keeps swapping its colours.
        if (ranger1HealthButton == null || ranger2HealthButton == null)
        {
            Debug.LogError("Failed to identify healthbar button for combo ranger...");
            return;
        }

        Vector3 comboPosition = 0.5f * (ranger1HealthButton.transform.position + ranger2HealthButton.transform.position) + new Vector3(0, 0, -1.5f);
        _comboParticleTransform.position = comboPosition;
    }

    /// <summary>
    /// Stops emission and deletes the object 1.5 s later. Nulling the field stops Update's colour
    /// swapping and turns repeat calls into no-ops.
    /// </summary>
    public void EndComboParticles()
    {
        if (_comboParticleSystem == null)
            return;

        _comboParticleSystem.Stop();

        DeletionTimerComponent deleter = _comboParticleTransform.gameObject.AddComponent<DeletionTimerComponent>();
        deleter.StartCountdown(1.5f);

        _comboParticleSystem = null;
    }

    /// <summary>
    /// While a combo effect exists, the start colour flips between the two rangers' colours every
    /// frame, and Play is called each time.
    /// </summary>
    void Update()
    {
        if (_comboParticleSystem != null)
        {
            ParticleSystem.MainModule main = _comboParticleSystem.main;
            currentColor += 1;
            if (currentColor % 2 == 0)
            {
                main.startColor = _col1;
                _comboParticleSystem.Play();
            }
            else
            {
                main.startColor = _col2;
                _comboParticleSystem.Play();
            }
        }
    }

    /// <summary>
    /// Clears _stopMovingUI so new shake and pulse loops can run, and records the type for
    /// FadeInTutorialOverlay. Types other than these two do nothing.
    /// </summary>
    public void ShowTutorialOverlay(TutorialType tutorialType)
    {
        _stopMovingUI = false;
        _currentTutorialType = tutorialType;

        switch (tutorialType)
        {
            case TutorialType.TUT_TARGET_SELECT:
                StartCoroutine(ShakeGameObjects(_fodderEnemies, _fodderShakeMagnitude, _fodderShakeFrequency));
                // Started by name so the fade-out coroutines can cancel it with
                // StopCoroutine("FadeInTutorialOverlay").
                StartCoroutine("FadeInTutorialOverlay");
            break;
            case TutorialType.TUT_COMBO:
                StartCoroutine(FadeInComboTutorial());
            break;
        }
    }

    public void HideTutorialOverlay(TutorialType tutorialType)
    {
        switch (tutorialType)
        {
            case TutorialType.TUT_TARGET_SELECT:
                StartCoroutine(FadeOutTargetTutorial());
            break;
            case TutorialType.TUT_COMBO:
                StartCoroutine(FadeOutComboTutorial());
            break;
        }
    }

    /// <summary>
    /// Bobs objects upward only. The sine is clamped to 0..1, so each cycle is a hop followed by a
    /// rest. At 1.3 Hz the period is about 0.77 s, with hops up to 0.065 units. While shaking, z is
    /// moved to the overlay depth plus _overlayVisibleUIOffset.
    /// </summary>
    IEnumerator ShakeGameObjects(List<GameObject> objects, float magnitude, float frequency)
    {
        Vector3[] objectStartPositions = new Vector3[objects.Count];
        for(int i=0; i < objects.Count; ++i)
        {
            objectStartPositions[i] = objects[i].transform.position;
        }

        bool exitShakingLoop = false;
        float bounceTimer = 0.0f;
        while(!exitShakingLoop)
        {
            if(_stopMovingUI)
            {
                // Exits only in the negative half of the wave, where the clamped offset is already
                // 0, so nothing jumps before the restore.
                if(Mathf.Sin(bounceTimer * frequency * 2.0f * Mathf.PI) < 0)
                {
                    exitShakingLoop = true;
                }
            }

            bounceTimer += Time.deltaTime;

            for(int i=0; i < objects.Count; ++i)
            {
                objects[i].transform.position = new Vector3(objectStartPositions[i].x, objectStartPositions[i].y, _overlayPosition.z + _overlayVisibleUIOffset)
                    + new Vector3(0, magnitude * Mathf.Clamp(Mathf.Sin(bounceTimer * frequency * 2 * Mathf.PI), 0.0f, 1.0f), 0);
            }
            yield return null;
        }

        // Restores the full original positions, including z.
        for(int i=0; i < objects.Count; ++i)
        {
            objects[i].transform.position = objectStartPositions[i];
        }
    }

    /// <summary>
    /// Grows the x and y scale by up to magnitude with the same clamped-sine timing as
    /// ShakeGameObjects. z scale is held at 1 while pulsing, and the original scales are restored
    /// on exit.
    /// </summary>
    IEnumerator PulseGameObjects(List<GameObject> objects, float magnitude, float frequency)
    {
        Vector3[] objectStartScale = new Vector3[objects.Count];
        for (int i = 0; i < objects.Count; ++i)
        {
            objectStartScale[i] = objects[i].transform.localScale;
        }

        bool exitPulseLoop = false;
        float pulseTimer = 0f;
        while (!exitPulseLoop)
        {
            if (_stopMovingUI)
            {
                if (Mathf.Sin(pulseTimer * frequency * 2.0f * Mathf.PI) < 0)
                {
                    exitPulseLoop = true;
                }
            }

            pulseTimer += Time.deltaTime;

            for (int i = 0; i < objects.Count; ++i)
            {
                float size = 1f + magnitude * Mathf.Clamp(Mathf.Sin(pulseTimer * frequency * 2 * Mathf.PI), 0.0f, 1.0f);
                objects[i].transform.localScale = new Vector3(objectStartScale[i].x * size, objectStartScale[i].y * size, 1f);
            }
            yield return null;
        }

        for (int i = 0; i < objects.Count; ++i)
        {
            objects[i].transform.localScale = objectStartScale[i];
        }
    }

    /// <summary>
    /// Waits for the camera to settle and switches touch handling to COMBO_TUTORIAL. It waits for
    /// the overlay fade-in to finish before shaking and pulsing the combo button and playing the
    /// voice-over. A watcher then fades the tutorial out once a combo is selected.
    /// </summary>
    IEnumerator FadeInComboTutorial()
    {
        yield return StartCoroutine(WaitForCameraStopMoving());

        GameObject comboButton = GameObject.Find("ComboButton");
        if(comboButton == null) Debug.LogError("Can't find combo button");

        Debug.Log("Entering combo tutorial");
        TouchController.Instance.SetTouchState(TouchController.TouchState.COMBO_TUTORIAL);

        // Started by name so a fade-out can cancel it, and yielded so the shaking starts only
        // after the fade completes.
        yield return StartCoroutine("FadeInTutorialOverlay");

        List<GameObject> comboButtonList = new List<GameObject>();
        comboButtonList.Add(comboButton);

        StartCoroutine(ShakeGameObjects(comboButtonList, comboShakeMagnitude, comboShakeFrequency));
        StartCoroutine(PulseGameObjects(comboButtonList, scaleMagnitude, comboShakeFrequency));

        TutorialManager.Instance.PlayTutorialVO(TutorialType.TUT_COMBO);

        StartCoroutine(WaitForComboTutorialToEnd());
    }

    /// <summary>
    /// Polls once per frame until BattleScene reports a combo selection.
    /// </summary>
    IEnumerator WaitForComboTutorialToEnd()
    {
        while(!BattleScene.Instance.IsComboSelected())
        {
            yield return null;
        }

        StartCoroutine(FadeOutComboTutorial());
    }

    /// <summary>
    /// Restores IN_GAME touch handling and cancels any running fade-in before fading out.
    /// </summary>
    IEnumerator FadeOutComboTutorial()
    {
        TouchController.Instance.SetTouchState(TouchController.TouchState.IN_GAME);
        StopCoroutine("FadeInTutorialOverlay");

        yield return StartCoroutine(FadeOutTutorialOverlay());

        // Set only after the fade, so the shaken objects keep moving until the overlay is gone.
        _stopMovingUI = true;
    }

    IEnumerator FadeOutTargetTutorial()
    {
        StopCoroutine("FadeInTutorialOverlay");
        yield return StartCoroutine(FadeOutTutorialOverlay());
        _stopMovingUI = true;
    }

    /// <summary>
    /// Yields one frame at a time, comparing each frame's camera look-at target and position with
    /// the previous frame's. The loop ends as soon as either value equals its previous value.
    /// </summary>
    IEnumerator WaitForCameraStopMoving()
    {
        Vector3 cameraPrevLookAt = CameraController.Instance.GetCurrentLookAtTarget();
        Vector3 cameraPrevPosition = CameraController.Instance.GetCurrentPosition();

        Vector3 cameraLookAt = Vector3.zero;
        Vector3 cameraPosition = Vector3.zero;

        while(cameraLookAt != cameraPrevLookAt && cameraPosition != cameraPrevPosition)
        {
            cameraPrevLookAt = cameraLookAt;
            cameraPrevPosition = cameraPosition;

            cameraLookAt = CameraController.Instance.GetCurrentLookAtTarget();
            cameraPosition = CameraController.Instance.GetCurrentPosition();

            yield return null;
        }
    }

    /// <summary>
    /// Finds the overlay under BattleMenu on first use and caches its position for shaking. Creates
    /// the arrow and highlight once and puts them 0.02 and 0.01 lower in z than the overlay.
    /// Positions both for the current tutorial type, activates all three and fades to
    /// _fadeMaxAlpha.
    /// </summary>
    IEnumerator FadeInTutorialOverlay()
    {
        if(_tutorialOverlay == null)
        {
            GameObject battleMenu = BattleMenu.Instance.gameObject;
            _tutorialOverlay = battleMenu.transform.Find("TutorialOverlay").gameObject;

            _overlayPosition = _tutorialOverlay.transform.position;
        }

        if(_tutorialArrow == null)
        {
            _tutorialArrow = Utils.Instantiate("Prefabs/BattlePrefabs/TutorialArrow");
        }

        if(_tutorialHighlight == null)
        {
            _tutorialHighlight = Utils.Instantiate("Prefabs/BattlePrefabs/TutorialHighlight");
        }

        _tutorialArrow.transform.position = _tutorialOverlay.transform.position + new Vector3(0.0f, 0.0f, -0.02f);
        _tutorialHighlight.transform.position = _tutorialOverlay.transform.position + new Vector3(0.0f, 0.0f, -0.01f);

        Vector3 arrowPosition = Vector3.zero;
        Vector3 highlightPosition = Vector3.zero;

        // For target select, the highlight anchors at the bottom-right corner and is stretched
        // 7×3.
        if(_currentTutorialType == TutorialType.TUT_TARGET_SELECT)
        {
            arrowPosition = _camera.ViewportToWorldPoint(new Vector3(0.9f, 0.3f, 2.0f));
            highlightPosition = _camera.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, 2.0f));
            _tutorialHighlight.transform.localScale = new Vector3(7,3,1);
        }
        else //combo tutorial
        {
            arrowPosition = _camera.ViewportToWorldPoint(new Vector3(0.15f, 0.3f, 2.0f));
            highlightPosition = _camera.ViewportToWorldPoint(new Vector3(0.2f, 0.0f, 2.0f));
            // If the combo button is found, the arrow and highlight are aligned with it in x.
            // Otherwise they keep the viewport fallback.
            GameObject comboButton = GameObject.Find("ComboButton");
            if(comboButton != null)
            {
                highlightPosition.x = comboButton.transform.position.x;
                arrowPosition.x = comboButton.transform.position.x;
            }

            _tutorialHighlight.transform.localScale = new Vector3(1.5f, 2, 1);
        }

        // Only x and y come from the viewport point. z keeps the offset set above.
        arrowPosition.z = _tutorialArrow.transform.position.z;
        _tutorialArrow.transform.position = arrowPosition;

        highlightPosition.z = _tutorialHighlight.transform.position.z;
        _tutorialHighlight.transform.position = highlightPosition;

        _tutorialOverlay.SetActive(true);
        _tutorialArrow.SetActive(true);
        _tutorialHighlight.SetActive(true);

        _fadeTargetAlpha = _fadeMaxAlpha;
        yield return StartCoroutine(FadeOverlay());
    }

    /// <summary>
    /// The three objects are deactivated only after the alpha has reached 0.
    /// </summary>
    IEnumerator FadeOutTutorialOverlay()
    {
        _fadeTargetAlpha = 0.0f;
        yield return StartCoroutine(FadeOverlay());

        _tutorialOverlay.SetActive(false);
        _tutorialArrow.SetActive(false);
        _tutorialHighlight.SetActive(false);
    }

    /// <summary>
    /// Lerps the overlay alpha from its current value to _fadeTargetAlpha. The arrow and highlight
    /// get double that alpha clamped to 1, so they are fully opaque once the overlay passes 0.5. At
    /// 0.75 the overlay gives them 1.
    /// </summary>
    IEnumerator FadeOverlay()
    {
        float startAlpha = Utils.GetAlpha(_tutorialOverlay);

        float t = 0;
        while(t < 1)
        {
            t += _fadeSpeed;
            t = Mathf.Clamp(t, 0.0f, 1.0f);

            float alpha = Mathf.Lerp(startAlpha, _fadeTargetAlpha, t);

            Utils.SetAlpha(_tutorialOverlay, alpha);
            if(_tutorialArrow != null)
            {
                Utils.SetAlpha(_tutorialArrow, Mathf.Clamp(alpha*2.0f, 0,1), true);
            }
            if(_tutorialHighlight != null)
            {
                Utils.SetAlpha(_tutorialHighlight, Mathf.Clamp(alpha*2.0f, 0,1), true);
            }

            yield return null;
        }

        // Sets the target alpha exactly once the loop ends.
        Utils.SetAlpha(_tutorialOverlay, _fadeTargetAlpha);
    }

    public void PulseRangerUI()
    {
    }

    public void StopPulseRangerUI()
    {
    }
}
