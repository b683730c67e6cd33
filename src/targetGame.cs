/*
 * Runs a timed tapping mini-game in which targets move around circles on screen and each tap
 * charges a particle effect on the attacking character's weapon. StartGame resets state from the
 * stored difficulty and derives the target count, target size, play area and whether targets start
 * hidden. It then spawns the targets along one, two or three circles, attaches charge particles to
 * the ranger's weapon, starts a per-frame coroutine and returns the round length. Each target
 * reports hits to OnTargetHit, which counts the hit, bursts particles, plays a sound chosen by
 * progress and reveals hidden targets or moves the tutorial hand. When time runs out, EndGame
 * turns hits over target count into a score, reports it, destroys everything spawned and flags the
 * turn as finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using st;

/// <summary>
/// Used as a scene component reached through Instance. All round state lives in the fields below,
/// and Reset clears it at the start and end of each round.
/// </summary>
public class targetGame : MonoBehaviour {
    /// <summary>
    /// Bounds of the round length in seconds. Reset lerps between them by difficulty, and
    /// Mathf.Lerp clamps its factor, so every round lasts between 3.0 and 4.5 seconds.
    /// </summary>
    public const float _minTime = 3.0f;
    public const float _maxTime = 4.5f;

    protected Camera _camera;
    protected Vector3 _bottomLeftBound;
    protected Vector3 _topRightBound;
    protected float _size;
    /// <summary>
    /// Target count for the current round. It is also the divisor for the score, the particle burst
    /// and the sound index, so it must be set before any target can be hit.
    /// </summary>
    protected int _numTargets;
    bool _isTutorial;
    private static targetGame _instance;

    /// <summary>
    /// Holds targets in spawn order, so a target's list index equals the _targetSpawnIndex it was
    /// created with.
    /// </summary>
    protected List<GameObject> _targetList = new List<GameObject>();
    /// <summary>
    /// A shuffled permutation of spawn indices. Its first entry is the target left visible in
    /// hidden rounds, and the entries after it give the reveal order.
    /// </summary>
    protected List<int> _targetOrder = new List<int>();
    protected float _difficulty = 0.5f;

    /// <summary>
    /// Speed on a circle is drawn from _minSpeed up to _minSpeed + difficulty * _maxSpeed, so
    /// _maxSpeed acts as a scale rather than a cap; at difficulty 0.4 the range is 1.5 to 2.5.
    /// </summary>
    protected const float _minSpeed = 1.5f;
    protected const float _maxSpeed = 2.5f;

    /// <summary>
    /// The target count is lerped between these and then shifted by up to _numTargetsVariation
    /// either way. For example, difficulty 0.6 gives round(11.6) = 12, and then 11, 12 or 13
    /// targets.
    /// </summary>
    const int _minNumTargets = 5;
    const int _maxNumTargets = 16;
    const int _numTargetsVariation = 1;

    /// <summary>
    /// Target scale shrinks from _maxSize toward _minSize as difficulty rises, plus or minus
    /// _sizeVariation. _size is also the jitter and spacing unit in the circle layouts.
    /// </summary>
    const float _minSize = 0.7f;
    const float _maxSize = 1.0f;
    const float _sizeVariation = 0.05f;

    private Transform _parentTransform;
    private GameObject _blasterCharge;
    private ParticleSystem _blasterChargeParticles;
    private GameObject _blasterCharge2;
    private ParticleSystem _blasterChargeParticles2;

    private float _totalTime = _maxTime;
    private string _targetPrefabPath = "Prefabs/BattlePrefabs/MiniGames/Target_Tap_2";
    private string _chargePrefabPath = "Prefabs/BattlePrefabs/MiniGames/TargetBlasterCharge";

    private bool _hasHiddenTargets;
    private int _numTargetsHit = 0;
    /// <summary>
    /// Hidden targets can only occur when difficulty is above this value.
    /// </summary>
    private float _hiddenTargetThreshold = 0.6f;
    /// <summary>
    /// Position in _targetOrder of the last revealed target. It starts at 0, the one target left
    /// visible at spawn.
    /// </summary>
    private int _nextRevealTarget = 0;
    /// <summary>
    /// Index in _targetList of the target showing the tutorial hand, or -1 before any has been
    /// chosen.
    /// </summary>
    private int _tutorialTargetIndex = -1;
    /// <summary>
    /// Incremented before each spawn, so the first target gets index 0.
    /// </summary>
    private int _targetSpawnIndex = -1;

    private string _moveName = "Blaster";

    /// <summary>
    /// Finds the component in the scene on first use and caches it. When none exists it logs and
    /// returns null, so callers receive null.
    /// </summary>
    public static targetGame Instance {
        get {
            if( _instance == null ) {
                _instance = FindObjectOfType<targetGame>();
            }
            if( _instance == null ) {
                Debug.Log( "No qteGame Script in scene! tried to get an Instance of it" );
            }

            return _instance;
        }
    }

    /// <summary>
    /// Clears per-round state and re-reads difficulty for the blaster game type. StartGame calls it
    /// first and EndGame calls it last. It does not destroy targets, which is why EndGame destroys
    /// them before calling it.
    /// </summary>
    public void Reset() {
        _targetList.Clear();
        _targetOrder.Clear();

        _targetSpawnIndex = -1;

        _difficulty = GameData.Instance.data.difficulty.GetCurrentDifficulty( DifficultySettings.diffGameType.gt_blaster );
        // Example: difficulty 0.5 gives a round of 3.75 seconds.
        _totalTime = Mathf.Lerp( _minTime, _maxTime, _difficulty );

        _numTargetsHit = 0;
        _nextRevealTarget = 0;
        _tutorialTargetIndex = -1;
        _targetSpawnIndex = -1;
    }

    /// <summary>
    /// Sets up and starts one round and returns its length in seconds. The steps must stay in this
    /// order: Reset runs first so difficulty is current, and _targetOrder is filled before
    /// GenerateTargets because InstantiateTarget reads its first entry. The charge particles are
    /// also created before the coroutine starts, because OnTargetHit uses them.
    /// </summary>
    public float StartGame( string moveNameStringID = "PR_STR_MOVE_BLASTER" ) {
        Reset();

        _moveName = Strings.Instance.GetString( moveNameStringID );
        // Passes -1 in the slot where EndGame later passes the achieved percentage.
        BattleScene.Instance.UpdateScoreDisplay( -1, (int)( _difficulty * 100.0f ), _moveName, new Color32( 255, 255, 0, 255 ) );

        // In a tutorial, PlayGameCoroutine also stops enforcing the time limit.
        _isTutorial = TutorialManager.Instance.PlayTutorial( TutorialType.TUT_TAP );

        _parentTransform = GameObject.Find( "Holder_GeneratedObjects" ).transform;
        _camera = CameraInstance_UI.Instance.GetCamera();
        CameraController.Instance.SetWobbleTarget( 0.0f, 0.0f );

        // Example: difficulty 0.5 gives 0.85, which the jitter then moves to somewhere between
        // 0.80 and 0.90.
        _size = Mathf.Lerp( _maxSize, _minSize, _difficulty );
        _size += UnityEngine.Random.Range( -_sizeVariation, _sizeVariation );

        _numTargets = Mathf.RoundToInt( Mathf.Lerp( _minNumTargets, _maxNumTargets, _difficulty ) );
        // Random.Range with int arguments excludes the upper bound, so the offset is -1, 0 or 1.
        _numTargets += UnityEngine.Random.Range( -_numTargetsVariation, _numTargetsVariation + 1 );

        // Defines the play area in world space at depth 3 in front of the UI camera: viewport x
        // runs from 0.05 (the value of _sizeVariation) to 0.95 and y from 0.15 to 0.85. All circle
        // centers and radii are fitted between these two corners.
        _bottomLeftBound = _camera.ViewportToWorldPoint( new Vector3( _sizeVariation, 0.15f, 3.0f ) );
        _topRightBound = _camera.ViewportToWorldPoint( new Vector3( 0.95f, 0.85f, 3.0f ) );

        _hasHiddenTargets = false;
        // Above the threshold, a hidden round is chosen with a chance roughly equal to difficulty;
        // at 0.8, Random.value must exceed 0.2. Hidden rounds then multiply the count by _minSize
        // (0.7), so 12 targets become round(8.4) = 8.
        if( _difficulty > _hiddenTargetThreshold ) {
            _hasHiddenTargets = UnityEngine.Random.value > ( 1.0f - _difficulty );

            if( _hasHiddenTargets ) {
                _numTargets = Mathf.RoundToInt( _minSize * _numTargets );
            }
        }

        // Builds the permutation 0..n-1 of spawn indices and shuffles it, so the initially visible
        // target and the reveal order are random.
        for( int i = 0; i < _numTargets; i++ ) {
            _targetOrder.Add( i );
        }
        Utils.Shuffle( ref _targetOrder );

        GenerateTargets();

        // The targets exist at this point, so the first tutorial hand can be shown.
        if( _isTutorial ) {
            ActivateNextTutorialHand();
        }

        // The ranger performing the move gets the first charge effect; in a combo, that is the
        // first partner.
        GameObject r = BattleScene.Instance._selectedRanger;
        if( BattleScene.Instance.IsComboSelected() ) {
            r = BattleScene.Instance.GetComboRanger1();
        }

        Transform blasterTransform = this.transform;
        r.SendMessage( "AnimateToBlasterPowerUp" );
        // Outside megazord battles, the charge sits on the "Tip" child of the blaster bone,
        // extended or normal depending on whether the next attack is two-handed. In megazord
        // battles it sits on the mega blaster bone when move choice is 2 and on the drill bone
        // otherwise.
        if( !BattleScene.Instance.IsMegazordBattle() ) {
            if( r.GetComponent<RangerAnimations>() != null && r.GetComponent<RangerAnimations>().IsNextBlasterAttackTwoHanded() ) {
                r.BroadcastMessage( "EnableBlasterExtended" );
                blasterTransform = r.GetComponent<BattleCharacter>().GetBoneGameobject(BattleCharacter.boneEnum.bone_blasterExtended).transform.Find( "Tip" );
            } else {
                r.BroadcastMessage( "EnableBlaster" );
                blasterTransform = r.GetComponent<BattleCharacter>().GetBoneGameobject(BattleCharacter.boneEnum.bone_blaster).transform.Find( "Tip" );
            }
        } else {
            if (RangerTurn.Instance._moveChoice == 2) {
                blasterTransform = r.GetComponent<BattleCharacter>().GetBoneGameobject(BattleCharacter.boneEnum.bone_megaBlaster).transform;
            } else {
                blasterTransform = r.GetComponent<BattleCharacter>().GetBoneGameobject(BattleCharacter.boneEnum.bone_megaDrill).transform;
            }
        }

        // Parents the charge effect to the weapon so it follows the animation; EndGame destroys
        // it.
        _blasterCharge = Utils.Instantiate( _chargePrefabPath );
        _blasterCharge.transform.position = blasterTransform.position;
        _blasterCharge.transform.rotation = blasterTransform.rotation;
        _blasterCharge.transform.parent = blasterTransform;
        _blasterChargeParticles = _blasterCharge.GetComponent<ParticleSystem>();
        var main = _blasterChargeParticles.main;
        main.startColor = r.GetComponent<BattleCharacter>().GetColor();

        // Megazord battles override the ranger color with fixed colors that match the primary
        // colors SetTargetColor gives the targets.
        if (BattleScene.Instance.IsMegazordBattle()) {
            if (RangerTurn.Instance._moveChoice == 2) {
                main.startColor = Color.black;
            } else {
                main.startColor = new Color(0.95f, 0.45f, 0.69f, 1.0f);
            }
        }
        

        // In a combo, the second ranger is passed the first ranger's two-handed state. Its own
        // blaster is then chosen the same way and gets a second charge effect.
        if( BattleScene.Instance.IsComboSelected() ) {
            bool isTwoHanded = r.GetComponent<RangerAnimations>().IsNextBlasterAttackTwoHanded();
            r = BattleScene.Instance.GetComboRanger2();
            r.SendMessage( "AnimateToBlasterPowerUp_AndSetTwoHanded", isTwoHanded );
            if( r.GetComponent<RangerAnimations>() != null && r.GetComponent<RangerAnimations>().IsNextBlasterAttackTwoHanded() ) {
                r.BroadcastMessage( "EnableBlasterExtended" );
                blasterTransform = r.GetComponent<BattleCharacter>().GetBoneGameobject(BattleCharacter.boneEnum.bone_blasterExtended).transform.Find( "Tip" );
            } else {
                r.BroadcastMessage( "EnableBlaster" );
                blasterTransform = r.GetComponent<BattleCharacter>().GetBoneGameobject(BattleCharacter.boneEnum.bone_blaster).transform.Find( "Tip" );
            }

            _blasterCharge2 = Utils.Instantiate( _chargePrefabPath );
            _blasterCharge2.transform.position = blasterTransform.position;
            _blasterCharge2.transform.rotation = blasterTransform.rotation;
            _blasterCharge2.transform.parent = blasterTransform;
            _blasterChargeParticles2 = _blasterCharge2.GetComponent<ParticleSystem>();
            main = _blasterChargeParticles2.main;
            main.startColor = r.GetComponent<BattleCharacter>().GetColor();
        }

        // The round continues in this coroutine after StartGame returns.
        StartCoroutine( PlayGameCoroutine() );

        return _totalTime;
    }

    /// <summary>
    /// Ends the round: destroys the targets, scores, reports, removes the charge effects and
    /// resets. The turn's finished flag is set last, after all of that is done.
    /// </summary>
    protected void EndGame() {
        for( int i = 0; i < _targetList.Count; i++ ) {
            Destroy( _targetList[i] );
        }

        _targetList.Clear();
        _targetOrder.Clear();

        // The score is the fraction of targets hit and is read before Reset clears the counters.
        // For example, 6 of 8 hits gives 0.75, displayed as 75.
        float achievedScore = (float)_numTargetsHit / (float)_numTargets;

        RangerTurn.Instance._achievedScore = achievedScore;
        PR_Analytics.Instance.MiniGameFinishedEvent( "tap", achievedScore, _difficulty );
        GameData.Instance.data.tutorials.UpdateScore( TutorialType.TUT_TAP, achievedScore );
        // The score is passed back into the stored difficulty, and the Reset below reads
        // difficulty again after this update.
        GameData.Instance.data.difficulty.UpdateDifficulty( achievedScore, DifficultySettings.diffGameType.gt_blaster );
        
        BattleScene.Instance.UpdateScoreDisplay( (int)( achievedScore * 100.0f ), (int)( _difficulty * 100.0f ), _moveName, new Color32( 255, 255, 0, 255 ) );

		// The second charge effect exists only in a combo, so it is destroyed only in that case.
		Destroy( _blasterCharge.gameObject );
        if (BattleScene.Instance.IsComboSelected()) {
            Destroy( _blasterCharge2.gameObject );
        }

        Reset();
        RangerTurn.Instance._powerUpMinigameFinished = true;
    }

    /// <summary>
    /// Adds up frame time until the round length has passed. In a tutorial it also keeps waiting
    /// until every target has been hit, so a tutorial round has no time limit.
    /// </summary>
    IEnumerator PlayGameCoroutine() {
        float time = 0.0f;
        while( time < _totalTime || ( _isTutorial && _numTargetsHit < _numTargets ) ) {
            time += Time.deltaTime;
            yield return null;
        }

        EndGame();
    }

    /// <summary>
    /// Hit callback that InstantiateTarget registers on every target.
    /// </summary>
    void OnTargetHit( GameObject target ) {
        _numTargetsHit++;

        var emission = _blasterChargeParticles.emission;
        // The burst size scales inversely with target count through integer division: 750 / 8 = 93
        // particles, so hitting every target emits about 750 in total. The continuous stream is
        // then switched on at 40 particles per second.
        _blasterChargeParticles.Emit( 750 / _numTargets );
        emission.rateOverTime = 40.0f;
        emission.enabled = true;
        _blasterChargeParticles.Play();

        if( BattleScene.Instance.IsComboSelected() ) {
            emission = _blasterChargeParticles2.emission;
            _blasterChargeParticles2.Emit( 750 / _numTargets );
            emission.rateOverTime = 40.0f;
            emission.enabled = true;
            _blasterChargeParticles2.Play();
        }

        // The last hit plays a dedicated sound, and earlier hits step through numbered sounds 1 to
        // 18. With 8 targets the step is 18 / 8 = 2, so the third hit plays number 6. With 17
        // targets the step clamps to 1, and the sound number equals the hit count.
        if( _numTargetsHit == _numTargets ) {
            SfxManager.Instance.PlaySound( "Audio/BattleSfx_UI/target_tap_max", null );
        } else {
            int numSounds = 18;
            int percentMin = Mathf.Clamp( numSounds / _numTargets, 1, 18 );
            int index = _numTargetsHit * percentMin;
            index = Mathf.Clamp( index, 1, numSounds );
            string sfx = "Audio/BattleSfx_UI/target_tap_" + index;
            SfxManager.Instance.PlaySound( sfx, null );
        }

        if( _hasHiddenTargets ) {
            RevealNextHiddenTarget();
        }

        // The hand moves on only when the tapped target was the one showing it; hits on other
        // targets leave the hand in place.
        if( _isTutorial ) {
            newTutorialHand hand = target.transform.Find( "TutorialHand" ).GetComponent<newTutorialHand>();
            if( !hand.IsHidden() ) {
                ActivateNextTutorialHand();
            }
        }
    }

    /// <summary>
    /// Advances two places in _targetOrder per hit and reveals those targets over 0.1 seconds.
    /// Position 0 is visible from the start, so the first hit reveals positions 1 and 2, the second
    /// hit 3 and 4, and so on. Positions past the end are counted but skipped, and destroyed
    /// targets are skipped by the null check.
    /// </summary>
    void RevealNextHiddenTarget() {
        int numRevealed = 2;
        for( int i = 0; i < numRevealed; i++ ) {
            _nextRevealTarget++;
            if( _nextRevealTarget < _targetOrder.Count ) {
                float revealTime = 0.1f;
                if( _targetList[_targetOrder[_nextRevealTarget]] != null ) {
                    _targetList[_targetOrder[_nextRevealTarget]].transform.Find( "RotatingTarget" ).SendMessage( "RevealTarget", revealTime );
                }
            }
        }
    }

    /// <summary>
    /// Picks a target for the tutorial hand: one that exists, has not been hit and, in hidden
    /// rounds, is visible. It scans from just after the current hand's target to the end, and only
    /// if nothing qualifies there does it scan from the start. Neither loop stops at its first
    /// match, so the chosen target is the last eligible one in the scanned range. If none
    /// qualifies, _tutorialTargetIndex is left unchanged and no hand is started.
    /// </summary>
    void ActivateNextTutorialHand() {
        int spawnStart = _tutorialTargetIndex + 1;
        int nextIndex = -1;

        for( int i = spawnStart; i < _targetList.Count; i++ ) {
            if( _targetList[i] == null ) continue;
            Target target = _targetList[i].GetComponent<Target>();

            if( target.WasHit() ) continue;
            if( _hasHiddenTargets ) {

                TargetColorAndRotation targetAnim = _targetList[i].transform.Find( "RotatingTarget" ).GetComponent<TargetColorAndRotation>();
                if( !targetAnim.IsVisible() ) continue;
            }

            nextIndex = i;
        }

        if( nextIndex == -1 ) {
            // This wrap-around scan includes the current hand's target if that target still
            // qualifies.
            for( int i = 0; i < spawnStart; i++ ) {
                if( _targetList[i] == null ) continue;
                Target target = _targetList[i].GetComponent<Target>();

                if( target.WasHit() ) continue;
                if( _hasHiddenTargets ) {
                    TargetColorAndRotation targetAnim = _targetList[i].transform.Find( "RotatingTarget" ).GetComponent<TargetColorAndRotation>();
                    if( !targetAnim.IsVisible() ) continue;
                }

                nextIndex = i;
            }
        }

        if( nextIndex != -1 ) {
            _tutorialTargetIndex = nextIndex;
            newTutorialHand hand = _targetList[nextIndex].transform.Find( "TutorialHand" ).GetComponent<newTutorialHand>();
            hand.StartPressAnimation( 0.3f, 0.5f );
        }
    }

    /// <summary>
    /// Chooses a layout from difficulty and one random draw. At difficulty 0.8, r &lt; 0.4 gives
    /// three circles, r from 0.4 to 0.8 gives two, and higher r gives one. At 0.6, r below 0.8
    /// gives two circles and anything above gives one. At 0.5 or lower, there is always a single
    /// circle.
    /// </summary>
    void GenerateTargets() {
        float r = UnityEngine.Random.value;
        if( _difficulty > 0.75f && r < 0.4f ) {
            GenThreeCircles();
        } else if( _difficulty > 0.5f && r < 0.8f ) {
            GenTwoCircles();
        } else {
            float minSpeed = _minSpeed;
            float maxSpeed = _minSpeed + ( _difficulty * _maxSpeed );
            float speed = UnityEngine.Random.Range( minSpeed, maxSpeed );
            // The single circle is centered near the middle of the play area, jittered by up to
            // _size on each axis. Its radius is the shortest distance from that center to an edge,
            // so the path stays inside the bounds.
            Vector3 center = ( _bottomLeftBound + _topRightBound ) / 2.0f;
            center.x += UnityEngine.Random.Range( -_size, _size );
            center.y += UnityEngine.Random.Range( -_size, _size );
            float right = Mathf.Min( center.x - _bottomLeftBound.x, _topRightBound.x - center.x );
            float top = Mathf.Min( center.y - _bottomLeftBound.y, _topRightBound.y - center.y );
            float radius = Mathf.Min( top, right );
            GenSingleCircle( _numTargets, center, radius, speed );
        }
    }

    enum ThreeCircleArrangements { HighMid, LowMid, Diagonal_TL, Diagonal_BL, Contained, NUM_OPTIONS };
    /// <summary>
    /// Splits the targets over three circles placed by one of five random arrangements, with each
    /// center jittered by up to a quarter of _size.
    /// </summary>
    void GenThreeCircles() {
        float minSpeed = _minSpeed;
        float maxSpeed = _minSpeed + ( _difficulty * _maxSpeed );
        float randomOffset = 0.25f * _size;

        float width = _topRightBound.x - _bottomLeftBound.x;
        float height = _topRightBound.y - _bottomLeftBound.y;
        Vector3 center = 0.5f * ( _topRightBound + _bottomLeftBound );

        int[] numPerCircle = new int[3];
        // Integer division happens before CeilToInt, so these counts round down. For example, 11
        // targets put 3 in the middle circle, (11 - 3) / 2 = 4 in the first and the remaining 4 in
        // the third, so the counts always add up to _numTargets.
        numPerCircle[1] = Mathf.CeilToInt( _numTargets / 3 );
        numPerCircle[0] = Mathf.CeilToInt( ( _numTargets - numPerCircle[1] ) / 2 );
        numPerCircle[2] = _numTargets - numPerCircle[0] - numPerCircle[1];

        Vector3[] circleCenters = new Vector3[3];
        ThreeCircleArrangements arrangement = (ThreeCircleArrangements)UnityEngine.Random.Range( 0, (int)ThreeCircleArrangements.NUM_OPTIONS );
        switch( arrangement ) {
            // HighMid places the outer circles at a quarter and three quarters of the width, a
            // quarter of the height below center, and the middle circle a quarter of the height
            // above center. LowMid mirrors this vertically.
            case ThreeCircleArrangements.HighMid:
            circleCenters[0] = new Vector3( _bottomLeftBound.x + ( 0.25f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                            center.y - ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            circleCenters[1] = new Vector3( center.x + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                            center.y + ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            circleCenters[2] = new Vector3( _bottomLeftBound.x + ( 0.75f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                            center.y - ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            break;
            case ThreeCircleArrangements.LowMid:
            circleCenters[0] = new Vector3( _bottomLeftBound.x + ( 0.25f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                            center.y + ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            circleCenters[1] = new Vector3( center.x + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                             center.y - ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            circleCenters[2] = new Vector3( _bottomLeftBound.x + ( 0.75f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                             center.y + ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            break;
            // The diagonal layouts put the middle circle at the center and the outer circles a
            // quarter of the height above and below it, in opposite directions for the two
            // variants.
            case ThreeCircleArrangements.Diagonal_TL:
            circleCenters[0] = new Vector3( _bottomLeftBound.x + ( 0.25f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                            center.y + ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            circleCenters[1] = new Vector3( center.x + UnityEngine.Random.Range( -randomOffset, randomOffset ), 
                                            center.y + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            circleCenters[2] = new Vector3( _bottomLeftBound.x + ( 0.75f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                             center.y - ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            break;
            case ThreeCircleArrangements.Diagonal_BL:
            circleCenters[0] = new Vector3( _bottomLeftBound.x + ( 0.25f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                            center.y - ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            circleCenters[1] = new Vector3( center.x + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                            center.y + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            circleCenters[2] = new Vector3( _bottomLeftBound.x + ( 0.75f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                            center.y + ( 0.25f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            break;
            // Contained stacks all three circles on the exact center. The loop below shrinks each
            // radius by _size times its index, producing concentric rings.
            case ThreeCircleArrangements.Contained:
            circleCenters[0] = center;
            circleCenters[1] = circleCenters[0];
            circleCenters[2] = circleCenters[1];
            break;
            // Reached only if the drawn value is not one of the five arrangements; Random.Range
            // with int bounds never returns NUM_OPTIONS.
            default:
            circleCenters[0] = center;
            circleCenters[1] = center;
            circleCenters[2] = center;
            Debug.LogError( "INVALID Target Circle arrangement called : " + arrangement );
            break;
        }
        // Each circle gets the largest radius that keeps it inside the bounds, its own speed, and
        // a direction chosen separately in GenSingleCircle. In the diagonal layouts, the middle
        // circle's radius is reduced by _size.
        for( int i = 0; i < 3; i++ ) {
            float right = Mathf.Min( circleCenters[i].x - _bottomLeftBound.x, _topRightBound.x - circleCenters[i].x );
            float top = Mathf.Min( circleCenters[i].y - _bottomLeftBound.y, _topRightBound.y - circleCenters[i].y );
            float radius = Mathf.Min( top, right );
            float speed = UnityEngine.Random.Range( minSpeed, maxSpeed );
            if( arrangement == ThreeCircleArrangements.Contained ) {
                radius -= _size * i;
            } else if( i == 1 && ( arrangement == ThreeCircleArrangements.Diagonal_TL || arrangement == ThreeCircleArrangements.Diagonal_BL ) ) {
                radius -= _size;
            }

            GenSingleCircle( numPerCircle[i], circleCenters[i], radius, speed );
        }
    }

    enum TwoCircleArrangements { Vertical, Horizontal, Diagonal_TL, Diagonal_BL, Contained, NUM_OPTIONS };
    /// <summary>
    /// Follows the same scheme as GenThreeCircles, with two circles and a larger jitter of half of
    /// _size.
    /// </summary>
    void GenTwoCircles() {
        float minSpeed = _minSpeed;
        float maxSpeed = _minSpeed + ( _difficulty * _maxSpeed );
        float randomOffset = 0.5f * _size;

        float width = _topRightBound.x - _bottomLeftBound.x;
        float height = _topRightBound.y - _bottomLeftBound.y;
        Vector3 center = 0.5f * ( _topRightBound + _bottomLeftBound );

        int[] numPerCircle = new int[2];
        // Integer division rounds down before CeilToInt, so 11 targets split into 5 and 6.
        numPerCircle[0] = Mathf.CeilToInt( _numTargets / 2 );
        numPerCircle[1] = _numTargets - numPerCircle[0];

        Vector3[] circleCenters = new Vector3[2];

        TwoCircleArrangements arrangement = (TwoCircleArrangements)UnityEngine.Random.Range( 0, (int)TwoCircleArrangements.NUM_OPTIONS );
        switch( arrangement ) {
            // Vertical and Horizontal place the circles 20% of the height or width on either side
            // of center, with up to _size of jitter across that axis.
            case TwoCircleArrangements.Vertical:
                circleCenters[0] = new Vector3( center.x                    + UnityEngine.Random.Range( -_size, _size ),
                                                center.y - ( height * 0.2f ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
                circleCenters[1] = new Vector3( center.x                    + UnityEngine.Random.Range( -_size, _size ),
                                                center.y + ( height * 0.2f ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            break;
            case TwoCircleArrangements.Horizontal:
                circleCenters[0] = new Vector3( center.x - ( width * 0.2f ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                                center.y                    + UnityEngine.Random.Range( -_size, _size ), center.z );
                circleCenters[1] = new Vector3( center.x + ( width * 0.2f ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                                center.y                    + UnityEngine.Random.Range( -_size, _size ), center.z );
            break;
            // The diagonal layouts place centers at 35% and 65% of the width and height, measured
            // from the bottom-left bound. Diagonal_TL pairs the two percentages the same way on
            // both axes, while Diagonal_BL crosses them.
            case TwoCircleArrangements.Diagonal_TL:
                circleCenters[0] = new Vector3( _bottomLeftBound.x + ( 0.35f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                                _bottomLeftBound.y + ( 0.35f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
                circleCenters[1] = new Vector3( _bottomLeftBound.x + ( 0.65f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                                _bottomLeftBound.y + ( 0.65f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            break;
            case TwoCircleArrangements.Diagonal_BL:
                circleCenters[0] = new Vector3( _bottomLeftBound.x + ( 0.35f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                                _bottomLeftBound.y + ( 0.65f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
                circleCenters[1] = new Vector3( _bottomLeftBound.x + ( 0.65f * width ) + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                                _bottomLeftBound.y + ( 0.35f * height ) + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
            break;
            // Contained gives both circles one jittered center. The loop reduces the second radius
            // by _size, so the rings are concentric.
            case TwoCircleArrangements.Contained:
                circleCenters[0] = new Vector3( center.x + UnityEngine.Random.Range( -randomOffset, randomOffset ),
                                                center.y + UnityEngine.Random.Range( -randomOffset, randomOffset ), center.z );
                circleCenters[1] = circleCenters[0];
            break;
            default:
                circleCenters[0] = center;
                circleCenters[1] = center;
                Debug.LogError( "INVALID Target Circle arrangement called : " + arrangement );
            break;
        }

        for( int i = 0; i < 2; i++ ) {
            float right = Mathf.Min( circleCenters[i].x - _bottomLeftBound.x, _topRightBound.x - circleCenters[i].x );
            float top = Mathf.Min( circleCenters[i].y - _bottomLeftBound.y, _topRightBound.y - circleCenters[i].y );
            float radius = Mathf.Min( top, right );
            float speed = UnityEngine.Random.Range( minSpeed, maxSpeed );
            if( arrangement == TwoCircleArrangements.Contained && i == 1 ) { 
                    radius -= _size;
            }

            GenSingleCircle( numPerCircle[i], circleCenters[i], radius, speed );
        }
    }

    /// <summary>
    /// Spawns numElements targets on one circle with a random direction and a random starting t,
    /// offsetting each successive target by i / numElements. Example with 4 targets and t = 0.3:
    /// 0.3, 0.55, 0.8 and 1.05. A count of 0 spawns nothing.
    /// </summary>
    void GenSingleCircle( int numElements, Vector3 center, float radius, float speed ) {
        float sign = ( UnityEngine.Random.value > 0.5f ) ? -1.0f : 1.0f;
        speed *= sign;

        float t = UnityEngine.Random.value;

        for( int i = 0; i < numElements; i++ ) {
            float dt = t + ( (float)i / (float)numElements );
            SpawnSingleCircleTarget( center, radius, dt, speed );
        }
    }

    /// <summary>
    /// Adds circular movement to a new target and appends it to _targetList, keeping each target's
    /// list position equal to its spawn index.
    /// </summary>
    void SpawnSingleCircleTarget( Vector3 center, float radius, float t, float speed) {
        GameObject target = InstantiateTarget();
        target.AddComponent<TargetMovement_Circle>();
        TargetMovement_Circle movement = target.GetComponent<TargetMovement_Circle>();
        movement.Init( center, radius, t, speed );
        _targetList.Add( target );
    }

    /// <summary>
    /// Creates one target from the prefab and prepares it. _targetSpawnIndex is incremented first
    /// because SetTargetColor and the hidden check both read it for this target.
    /// </summary>
    protected GameObject InstantiateTarget() {
        _targetSpawnIndex++;
        GameObject target = Utils.Instantiate( _targetPrefabPath );
        target.transform.parent = _parentTransform;
        SetTargetColor( target );
        Target targetScript = target.GetComponent<Target>();
        targetScript.SetAssociatedCamera( _camera );
        targetScript._maxScale = new Vector3( _size, _size, _size );
        targetScript._value = 1.0f;
        targetScript.SetHitDelegate( OnTargetHit );

        // In hidden rounds, every target except the one whose spawn index comes first in
        // _targetOrder is hidden immediately (time 0). RevealNextHiddenTarget shows the rest as
        // hits come in.
        if( _hasHiddenTargets ) {
            if( _targetSpawnIndex != _targetOrder[0] ) {
                float unfadeOutTime = 0.0f;
                target.transform.Find( "RotatingTarget" ).SendMessage( "HideTarget", unfadeOutTime );
            }
        }

        // Every hand starts hidden, and ActivateNextTutorialHand shows one at a time.
        newTutorialHand hand = target.transform.Find( "TutorialHand" ).GetComponent<newTutorialHand>();
        hand.HideTutorial();

        return target;
    }

    /// <summary>
    /// Colors a target and sets its symbol from a ranger. In a combo, even spawn indices use the
    /// first partner and odd ones the second, so colors alternate around the circles. Without a
    /// BattleCharacter the colors stay white. Megazord battles replace both colors and the color
    /// name with black or pink depending on move choice.
    /// </summary>
    protected void SetTargetColor( GameObject target ) {
        Color color = Color.white;
        Color color2 = Color.white;
        GameObject ranger = BattleScene.Instance.GetChosenRanger();
        if( BattleScene.Instance.IsComboSelected() ) {
            if( ( _targetSpawnIndex % 2 ) == 0 ) {
                ranger = BattleScene.Instance.GetComboRanger1();
            } else {
                ranger = BattleScene.Instance.GetComboRanger2();
            }
        }

        BattleCharacter character = ranger.GetComponent<BattleCharacter>();
        target.transform.Find( "RotatingTarget" ).Find( "Center" ).Find( "Symbol" ).GetComponent<Renderer>().material = GetSymbolMaterial( ranger.name );


        if( character ) {
            color = character.GetColor();
            color2 = character.GetSecondaryColor();
        }

        string colorName =  ranger.name;
        if (BattleScene.Instance.IsMegazordBattle()) {
            if (RangerTurn.Instance._moveChoice == 2) {
                color = Color.black;
                color2 = new Color(0.08f, 0.23f, 0.37f, 1.0f);
                colorName = "black";
            } else {
                color = new Color(0.95f, 0.45f, 0.69f, 1.0f);
                color2 = new Color(0.98f, 0.73f, 0.84f, 1.0f);
                colorName = "pink";
            }
        }

        TargetColorAndRotation targetAnim = target.transform.Find( "RotatingTarget" ).GetComponent<TargetColorAndRotation>();
        targetAnim.SetColor( color, color2, colorName );
    }

    /// <summary>
    /// Loads the symbol material from a path built from the ranger's object name.
    /// </summary>
    private Material GetSymbolMaterial( string name ) {
        string path = "Materials/NewUI/Symbols/" + name + "_attack_symbol";
        return Utils.LoadMaterial( path );
    }

}
