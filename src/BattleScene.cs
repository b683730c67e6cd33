/*
 * Runs one battle: it holds the rangers and enemies taking part, alternates ranger and enemy
 * turns, and decides the battle's end. Rangers and enemies are registered first, then StartGame
 * creates the progress record and starts the first turn. Each turn script (such as
 * EnemyTurn_Normal) reads the shared selected ranger and enemy and calls TurnComplete when done,
 * which either starts the next turn or runs the win or loss path. In combo mode the selected
 * ranger is replaced by a marker object placed between two neighbouring live rangers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using System;

/// <summary>
/// script to manage the flow of control within a single battle scene
/// </summary>
public class BattleScene : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance on first access through FindObjectOfType; while no BattleScene exists,
    /// Instance returns null and searches again on the next call.
    /// </summary>
    static BattleScene _instance = null;
    /// <summary>
    /// Read by EnemyTurn_Normal to lengthen camera moves and pick different camera offsets.
    /// </summary>
    private bool _isMegazordBattle;

    public AudioMixer _audioMixer;
    /// <summary>
    /// Set in HitEnemy to the position of the most recently killed enemy; WaitForEnemiesLastWords
    /// aims the camera there.
    /// </summary>
    private Vector3 _targetEndViewPosition; // position to transition camera to once we kill a boss

    /// <summary>
    /// Null until StartGame; CheckForMidVOTrigger reads totalMoves from it at every turn start, so
    /// no turn may start before StartGame builds it.
    /// </summary>
    [HideInInspector]
    public BattleProgress _progress; // holds the data and fuctions for the player's stats, as well as achievments within the game
    /// <summary>
    /// Ranger turns since the last enemy turn; with the threshold of 1 in StartNewTurn, turns
    /// strictly alternate ranger, enemy, ranger, and Start sets 0 so a ranger goes first.
    /// </summary>
    private int _turnsSinceEnemyAttack;

    /// <summary>
    /// In combo mode this holds the combo marker object rather than a ranger, and StartEnemyTurn
    /// overwrites it with the ranger being attacked.
    /// </summary>
    [HideInInspector]
    public GameObject _selectedRanger;

    [HideInInspector]
    public GameObject _selectedEnemy;

    /// <summary>
    /// Both flags last for the whole battle and are cleared in TurnComplete when it ends; this
    /// class only ever clears the availability flag, so its true value comes through
    /// SetComboAvailable.
    /// </summary>
    private bool _wasComboUsed;
    private bool _wasComboAvailable;

    private GameObject _trainingScoreDisplay;

    private bool _isComboSelected;
    private GameObject _comboRanger1;
    private GameObject _comboRanger2;
    private GameObject _comboObject;
    /// <summary>
    /// Keeps the mid-battle voice line to one play per battle.
    /// </summary>
    private bool _midVOPlayed;

    /// <summary>
    /// Gates ManualChooseEnemyToAttack; taps on enemies are ignored while false.
    /// </summary>
    private bool _canSelectNewTarget;
    /// <summary>
    /// Set by AutoChooseEnemyToAttack and cleared at the start of every TurnComplete.
    /// </summary>
    public bool _displayTargetEnemy;
    /// <summary>
    /// Enemy turns since the last special attack; TriggerSpecialEnemyAttack resets it to 0.
    /// </summary>
    private int _enemyTurnsSinceSpecialAttack;

    /// <summary>
    /// Names in registration order, parallel by index to _rangers; GetChosenRangerName depends on
    /// the two lists staying aligned.
    /// </summary>
    [HideInInspector]
    public List<string> _rangerOrder = new List<string>();

    [HideInInspector]
    public List<GameObject> _rangers = new List<GameObject>();

    /// <summary>
    /// Same order as _rangers with dead rangers removed; neighbours in this list are what combo
    /// pairs are built from.
    /// </summary>
    [HideInInspector]
    public List<GameObject> _rangers_live = new List<GameObject>(); // alive

    [HideInInspector]
    public List<GameObject> _bossEnemies = new List<GameObject>();

    [HideInInspector]
    public List<GameObject> _foderEnemies = new List<GameObject>();

    /// <summary>
    /// Bosses are inserted at the front and no entry is removed on death, so
    /// WaitForEnemiesLastWords checks every enemy that took part.
    /// </summary>
    [HideInInspector]
    public List<GameObject> _totalEnemies = new List<GameObject>();

    /// <summary>
    /// Gets the instance - finds it in the scene if necessary.
    /// </summary>
    /// <value>The instance.</value>
    public static BattleScene Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleScene>();
            }
            return _instance;
        }
    }

    public void SetMegazordBattle(bool isMegazordBattle)
    {
        _isMegazordBattle = isMegazordBattle;
    }

    public bool IsMegazordBattle()
    {
        return _isMegazordBattle;
    }

    public AudioMixerGroup GetAudioMixerGroup(string groupName)
    {
        // FindMatchingGroups can return more than one group, so the loop keeps only a group whose
        // name equals groupName exactly.
        AudioMixerGroup[] mixerGroups = _audioMixer.FindMatchingGroups(groupName);
        foreach (AudioMixerGroup group in mixerGroups)
        {
            if (group.name == groupName)
            {
                return group;
            }
        }

        // Null means no exact match; callers receive null after the error is logged.
        Debug.LogError("FAILED TO GET AUDIO MIXER GROUP! : " + groupName);
        return null;
    }

    public bool BossIsOnlyEnemyLeft()
    {
        // True only with no fodder left and exactly one boss remaining.
        return _foderEnemies.Count == 0 && _bossEnemies.Count == 1;
    }
    
    public GameObject GetChosenRanger()
    {
        return _selectedRanger;
    }

    public GameObject GetChosenEnemy()
    {
        return _selectedEnemy;
    }

    /// <summary>
    /// In combo mode a tap on a pair member pivots the pair around that ranger. Example with live
    /// [A,B,C,D] and pair (B,C): tapping C swaps to (C,B), gives index1=2 and index2=1, so the
    /// partner becomes D; tapping B gives index1=1 and index2=2, so the partner becomes A. When no
    /// neighbour exists on the far side, as with pair (C,D) and a tap on D, the pair simply becomes
    /// (D,C).
    /// </summary>
    private void SetChosenRanger(GameObject ranger)
    {
        if (_isComboSelected)
        {
            if (ranger != null)
            {
                if (ranger == _comboRanger1 || ranger == _comboRanger2)
                {
                    if (ranger == _comboRanger2)
                    {
                        _comboRanger2 = _comboRanger1;
                        _comboRanger1 = ranger;
                    }

                    // Both indices stay 0 if a combo ranger is no longer in the live list.
                    int index1 = 0;
                    int index2 = 0;
                    for (int i = 0;i < _rangers_live.Count;i++)
                    {
                        if (_comboRanger1 == _rangers_live[i])
                        {
                            index1 = i;
                        }
                        if (_comboRanger2 == _rangers_live[i])
                        {
                            index2 = i;
                        }
                    }

                    if (index2 < index1 && index1 + 1 < _rangers_live.Count)
                    {
                        _comboRanger2 = _rangers_live[index1 + 1];
                    }
                    else if (index2 > index1 && index1 > 0)
                    {
                        _comboRanger2 = _rangers_live[index1 - 1];
                    }

                    ComboPairChanged();
                }
                else
                {
                    // A tapped ranger outside the current pair starts a new pair that includes it.
                    CreateComboPair(ranger);
                }
            }
            else
            {
                // A null ranger, as sent by ResetRanger, makes CreateComboPair pick a random live
                // ranger.
                CreateComboPair(ranger);
            }

            // Selection always points at the marker object while combo is on, whichever branch ran
            // above.
            _selectedRanger = _comboObject;
        }
        else
        {
            _selectedRanger = ranger;
        }
    }

    /// <summary>
    /// Pairs a ranger with one list neighbour. Index 0 can only pair upward, because the random
    /// check also needs index &gt; 0; the last index is forced downward; any other index goes
    /// either way with even odds. A ranger not found in the list is treated as index 0.
    /// </summary>
    private void CreateComboPair(GameObject includedRanger = null)
    {
        // A pair needs at least two live rangers; with fewer the previous pair and marker are left
        // as they were.
        if (_rangers_live.Count <= 1)
        {
            return;
        }

        if (includedRanger == null)
        {
            includedRanger = _rangers_live[UnityEngine.Random.Range(0, _rangers_live.Count)];
        }

        int index = 0;
        for (int i = 0;i < _rangers_live.Count;i++)
        {
            if (includedRanger == _rangers_live[i])
            {
                index = i;
                break;
            }
        }


        bool decreasing = UnityEngine.Random.value > 0.5f && index > 0;
        if (index >= _rangers_live.Count - 1)
        {
            decreasing = true;
        }
        if (decreasing)
        {
            _comboRanger1 = _rangers_live[index];
            _comboRanger2 = _rangers_live[index - 1];
        }
        else
        {
            _comboRanger1 = _rangers_live[index];
            _comboRanger2 = _rangers_live[index + 1];
        }
        ComboPairChanged();
    }

    /// <summary>
    /// Replaces any previous marker with a fresh one at the midpoint of the pair, so both combo
    /// rangers must be set before this is called.
    /// </summary>
    public void ComboPairChanged()
    {
        Destroy(_comboObject);
        _comboObject = st.Utils.Instantiate("Prefabs/BattlePrefabs/Characters/rangers/ComboPoint");
        Vector3 comboPosition = 0.5f * (_comboRanger1.transform.position +
                   _comboRanger2.transform.position); //midpoint between the two rangers
        _comboObject.transform.position = comboPosition;
        BattleUI.Instance.StartComboParticle();
    }

    /// <summary>
    /// Toggles combo mode only during the ranger turn's ChooseRanger or ChooseMove states and only
    /// with two or more live rangers.
    /// </summary>
    public void SwitchComboState()
    {
        if (!RangerTurn.Instance.IsActive())
        {
            return;
        }

        if (RangerTurn.Instance._state != RangerTurn.State.ChooseRanger &&
            RangerTurn.Instance._state != RangerTurn.State.ChooseMove)
        {
            return;
        }

        if (_rangers_live.Count <= 1)
        {
            return;
        }

        AppController.Instance.TouchFeedback();
        BattleUI.Instance.EndComboParticles();
        // The flag flips before SetChosenRanger, which branches on it: switching on builds a pair
        // around the current selection, and switching off selects the pair's first ranger.
        _isComboSelected = !_isComboSelected;

        if (_isComboSelected)
        {
            SetComboUsed(true); // for progress
            SetChosenRanger(_selectedRanger);
        }
        else
        {
            SetChosenRanger(_comboRanger1);
        }

        // In ChooseMove the ranger turn is told the chosen ranger changed so its move options can
        // follow.
        if (RangerTurn.Instance._state == RangerTurn.State.ChooseMove)
        {
            RangerTurn.Instance.SwitchChosenRangers();
        }
    }

    public bool IsComboSelected()
    {
        return _isComboSelected;
    }

    /// <summary>
    /// With combo on, this builds a pair around a random live ranger; with combo off it clears the
    /// selection.
    /// </summary>
    public void ResetRanger()
    {
        SetChosenRanger(null);
    }

    /// <summary>
    /// Players the chooses ranger. - called from FingerTap in RangerTurn if a ranger is clicked on or moving
    /// </summary>
    /// <param name="ranger">Ranger.</param>
    public void PlayerChoosesRanger(GameObject ranger)
    {
        // Objects without a BattleCharacter, and dead characters, are ignored.
        BattleCharacter script = ranger.GetComponent<BattleCharacter>();
        if (script == null)
        {
            return;
        }
        if (script.IsDead())
        {
            return;
        }

        if (RangerTurn.Instance._state == RangerTurn.State.ChooseRanger)
        {
            AppController.Instance.TouchFeedback();
            SetChosenRanger(ranger);
        }

        if (RangerTurn.Instance._state == RangerTurn.State.ChooseMove)
        {
            // In combo mode GetChosenRanger returns the marker, so a tap on a pair member passes
            // this check and reorders the pair.
            if (ranger == GetChosenRanger())
            {
                return;
            }

            AppController.Instance.TouchFeedback();
            SetChosenRanger(ranger);

            RangerTurn.Instance.SwitchChosenRangers();
        }
    }

    /// <summary>
    /// Get a ranger GameObject using its name - not best for efficiency, but convenient
    /// </summary>
    /// <returns>The ranger.</returns>
    /// <param name="rangerName">Ranger name.</param>
    public GameObject GetRanger(string rangerName)
    {
        // Returns the first ranger whose name matches, in registration order.
        for (int i = 0; i < _rangers.Count; i++)
        {
            if (_rangers[i].name == rangerName)
            {
                return _rangers[i];
            }
        }
        Debug.LogError("Failed to find ranger in BattleScene.GetRanger!" + rangerName);
        return null;
    }

    public string GetChosenRangerName()
    {
        // The combo marker is not in _rangers, so IndexOf gives -1 and the name falls back to
        // index 0 with an error logged.
        int index = _rangers.IndexOf(GetChosenRanger());
        if (index < 0 || index >= _rangerOrder.Count)
        {
            index = 0;
            Debug.LogError("invalid Ranger searched for int BattleScene.GetChosenRangerName() ");
        }
        return GetRangerName(index);
    }

    public string GetRangerName(int index)
    {
        // The List indexer throws ArgumentOutOfRangeException for an index outside _rangerOrder.
        return _rangerOrder[index];
    }

    public string GetChosenEnemyName()
    {
        return GetChosenEnemy().name;
    }

    void Start()
    {
        _turnsSinceEnemyAttack = 0;
        // Only arena battles create a score display here; the training display is created again by
        // UpdateScoreDisplay if it is missing.
        if (ArenaManager.Instance.IsArenaChallengeBattle())
        {
            UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/ArenaScoreDisplay");
            
            // pr_analytics
            PR_Analytics.Instance.ChallengeStartedEvent(
                ArenaManager.Instance.GetCurrentChallengeDetails().uniqueTitleStringID);
        }
        else if (ArenaManager.Instance.IsArenaTrainingBattle())
        {
            //PR_Analytics
            PR_Analytics.Instance.TrainingStartedEvent();
            _trainingScoreDisplay = UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/TrainingScoreDisplay");
        }
    }

    /// <summary>
    /// registers ranger for use in battle. 
    /// </summary>
    /// <param name="ranger">Ranger.</param>
    public void RegisterRanger(GameObject ranger)
    {
        // Registration order decides combo neighbours and the index used for name lookup.
        _rangers.Add(ranger);
        _rangers_live.Add(ranger); // alive
        _rangerOrder.Add(ranger.name);
    }

    // register the enemy within the numer of targets
    public void RegisterEnemy_Fodder(GameObject enemy)
    {
        _foderEnemies.Add(enemy);
        _totalEnemies.Add(enemy);
    }

    public void RegisterEnemy_Boss(GameObject boss)
    {
        _bossEnemies.Add(boss);
        // With one boss, the boss is always first in _totalEnemies.
        _totalEnemies.Insert(0, boss); // total enemies used for End VO, so put that first
        // Only one boss is expected; TriggerSpecialEnemyAttack always uses _bossEnemies[0].
        if (_bossEnemies.Count > 1)
        {
            Debug.LogError("More than 1 boss enemy in battle - undefined behaviour...");
        }
    }

    /// <summary>
    /// convenience function, called from battle start and end to reset the shield states of all rangers
    /// </summary>
    public void ResetRangerShields()
    {
        for (int i = 0; i < _rangers.Count; i++)
        {
            _rangers[i].SendMessage("ResetShield");
        }
    }

    /// <summary>
    /// kick of the logic to begin a battle
    /// </summary>
    public void StartGame()
    {
        // A new progress record per battle, with every registered ranger added before the first
        // turn begins.
        _progress = new BattleProgress();
        foreach (var ranger in _rangers)
        {
            _progress.RegisterRanger(ranger.name);
        }

        StartNewTurn(); // kick off the loop for this battle!
        // The intro voice line starts a second later, while the first ranger turn is already
        // running.
        StartCoroutine(DelayedStartIntroVO());

        if (ArenaManager.Instance.IsArenaChallengeBattle())
        {
            var go = UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/FadingUIText");
            go.GetComponent<MessageBox>().SetMessageText(ArenaManager.Instance.GetIntroText());
        }
    }
    
    private IEnumerator DelayedStartIntroVO()
    {
        yield return new WaitForSeconds(1f);
        VOManager.Instance.PlayIntroVO();
    }
    
    public void HitAllRangersSpecial()
    {
        // HitRanger removes dead rangers from _rangers_live, so iterating over a copy avoids
        // changing the list being looped over.
        GameObject[] copy = new GameObject[_rangers_live.Count];
        for (int i = 0; i < _rangers_live.Count; i++)
        {
            copy[i] = _rangers_live[i];
        }
            
        for (int i = 0; i < copy.Length; i++)
        {
            float damage = GlobalVariables.CalculateSpecialAttackDamage(copy[i]); 
            HitRanger(copy[i], damage, true);
        }
    }

    public void HitRanger(GameObject ranger, float damage, bool isSpecialHit = false)
    {
        BattleCharacter script = ranger.GetComponent<BattleCharacter>();
        ApplyDamage(script, damage, isSpecialHit);

        // Dead rangers leave the live list but stay in _rangers and _rangerOrder.
        if (script.IsDead())
        {
            _rangers_live.Remove(ranger);
        }
    }

    public void HitEnemy(GameObject enemy, float damage)
    {
        BattleCharacter script = enemy.GetComponent<BattleCharacter>();
        ApplyDamage(script, damage);

        if (script.IsDead())
        {
            // Each kill overwrites this, so the end camera frames the last enemy to die.
            _targetEndViewPosition = enemy.transform.position;
            // Removing from both lists is harmless, since List.Remove does nothing when the item
            // is absent.
            _foderEnemies.Remove(enemy);
            _bossEnemies.Remove(enemy);
        }
    }

    private void ApplyDamage(BattleCharacter character, float damage, bool isSpecialHit = false)
    {
        character.Hit(damage, isSpecialHit);
    }

    /// <summary>
    /// called at the end of an enemy or ranger turn - called within TurnComplte() in EnemyTurn_Normal, EnemyTurn_Special, RangerTurn
    /// this is what is executed once a turn is concluded
    /// used for FSM control loop
    /// </summary>
    public void TurnComplete()
    {
        _displayTargetEnemy = false;

        // The battle ends when no ranger is alive or no enemy is left; otherwise the next turn
        // starts.
        if (_rangers_live.Count <= 0 || (_bossEnemies.Count <= 0 && _foderEnemies.Count <= 0))
        {
            GameData.Instance.data.difficulty.FightEndReduction();
            if (WasComboAvailable())
            {
                GameData.Instance.data.tutorials.UpdateBattlesSinceCombo(WasComboUsed());
            }
            SetComboUsed(false);
            SetComboAvailable(false);
        
            // If both sides are wiped out together, no ranger is alive, so this counts as a loss.
            _progress.rangersWon = (_rangers_live.Count > 0);

            if (ArenaManager.Instance.IsArenaChallengeBattle())
            {
                if (_progress.rangersWon)
                {
                    // pr_analytics
                    PR_Analytics.Instance.ChallengeRoundCompletedEvent(ArenaManager.Instance.GetCurrentChallengeDetails().uniqueTitleStringID,
                        _progress.averageScore, _progress.GetNumStarsWon(), ArenaManager.Instance.GetCurrentBattleDetails().roundNumber);

                    StartCoroutine(WaitForEnemiesLastWords());
                }
                else 
                {
                    // pr_analytics
                    PR_Analytics.Instance.ChallengeFailedEvent(ArenaManager.Instance.GetCurrentChallengeDetails().uniqueTitleStringID,
                        ArenaManager.Instance.GetCurrentBattleDetails().roundNumber);

                    VOManager.Instance.PlayBattleLostVO();
                    EndOfBattleMusicManager.Instance.PlayLoopingOutroSfx(false);
                    CameraController.Instance.TransitionToEndView(2f);
                    UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/ChallengeLostDisplay");
                }
                // Arena battles return here, so story progress is never updated or saved for them.
                return;
            }
                
            int currentChapter = GameData.Instance._currentChapter;
            int currentScene = GameData.Instance._currentScene;
            if (_progress.rangersWon)
            {
                // pr_analytics
                PR_Analytics.Instance.BattleWonEvent(_progress.averageScore, _progress.GetNumStarsWon(),
                    currentChapter, currentScene);

                StartCoroutine(WaitForEnemiesLastWords());

                // Story progress is advanced and saved only on a win; a loss changes no saved
                // progress here.
                GameData.Instance._isCurrentBattleCompleted = true;

                // update gamedata progess
                GameData.Instance.data.progress.SetNextSceneReached(currentChapter,currentScene);
                GameData.Instance.data.progress.SetNextBattleInChapterReached(currentChapter, currentScene);

                if (GameData.Instance.data.progress.HasReachedEndOfChapter(currentChapter))
                {
                    GameData.Instance.data.progress.SetNextChapterReached(currentChapter); // increment chapters
                }
                SaveLoad.Save(); 
            }
            else
            {
                // pr_analytics
                PR_Analytics.Instance.BattleLostEvent(currentChapter, currentScene);

                VOManager.Instance.PlayBattleLostVO();
                EndOfBattleMusicManager.Instance.PlayLoopingOutroSfx(false);
                CameraController.Instance.TransitionToEndView(2f);
                st.Utils.Instantiate("Prefabs/BattlePrefabs/UI/EndScreen3");
            }
        }
        else
        {
            StartNewTurn();
        }
    }

    /// <summary>
    /// Polls once per frame until every enemy that took part reports its death effect triggered,
    /// then plays the outro and either shows the arena result, starts the next arena battle, or
    /// opens the story end screen.
    /// </summary>
    public IEnumerator WaitForEnemiesLastWords()
    {
        CameraController.Instance.TransitionToDeadBossView(1.5f, _targetEndViewPosition);

        bool waitingOnLastWords = true;
        while (waitingOnLastWords)
        {
            waitingOnLastWords = false;
            foreach (var enemy in _totalEnemies)
            {
                if (!enemy.GetComponent<BattleCharacter>().HasDeathEffectBeenTriggered())
                {
                    waitingOnLastWords = true;
                }
            }
            yield return null;
        }

        VOManager.Instance.PlayOutroVO();
        EndOfBattleMusicManager.Instance.PlayLoopingOutroSfx(true);
        
        if (ArenaManager.Instance.IsArenaChallengeBattle())
        {
            if (ArenaManager.Instance.IsLastBattleInChallenge())
            {
                UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/ChallengeWonDisplay");
            }
            else
            {
                ArenaManager.Instance.StartNextBattle();
            }
        }
        else
        {
            st.Utils.Instantiate("Prefabs/BattlePrefabs/UI/EndScreen3");
        }
    }

    public GameObject GetComboRanger1()
    {
        return _comboRanger1;
    }

    public GameObject GetComboRanger2()
    {
        return _comboRanger2;
    }

    /// <summary>
    /// Clears the pair and the combo flag at every turn start; the marker object itself is left in
    /// place.
    /// </summary>
    private void ResetCombo()
    {
        _isComboSelected = false;
        _comboRanger1 = null;
        _comboRanger2 = null;
    }

    // dev function to ensure next action is useful
    private void SpawnComboRanger()
    {
        if (_rangers_live.Count <= 1)
        {
            return;
        }

        _comboRanger1 = null;
        _comboRanger2 = null;
        int rand1 = UnityEngine.Random.Range(0, _rangers_live.Count);

        if (rand1 > 0)
        {
            float dist = Vector3.Distance(_rangers_live[rand1].transform.position, _rangers_live[rand1 - 1].transform.position);

            if (dist < 3f)
            {
                _comboRanger1 = _rangers_live[rand1];
                _comboRanger2 = _rangers_live[rand1 - 1];
            }
        }
        else if (rand1 < _rangers_live.Count - 1)
        {
            float dist = Vector3.Distance(_rangers_live[rand1].transform.position, _rangers_live[rand1 + 1].transform.position);

            if (dist < 3f)
            {
                _comboRanger1 = _rangers_live[rand1];
                _comboRanger2 = _rangers_live[rand1 + 1];
            }
        }

        if (_comboRanger1 == null)
        {
            return;
        }

        Destroy(_comboObject);
        _comboObject = st.Utils.Instantiate("Prefabs/BattlePrefabs/Characters/rangers/ComboPoint");
        Vector3 comboPosition = 0.5f * (_comboRanger1.transform.position +
                   _comboRanger2.transform.position); //midpoint between the two rangers
        _comboObject.transform.position = comboPosition;
        BattleUI.Instance.StartComboParticle();
    }

    // control who goes next
    private void StartNewTurn()
    {
        // The mid voice line is checked and combo cleared before the next side acts, on every
        // turn.
        CheckForMidVOTrigger();
        ResetCombo();
        if (_turnsSinceEnemyAttack < 1)
        {
            StartRangerTurn();
            _turnsSinceEnemyAttack++;
        }
        else
        {
            StartEnemyTurn();
            // Move options grow once per enemy turn, that is once per full ranger-and-enemy round.
            BattleUI.Instance.IncreaseMoveOptions();
            _turnsSinceEnemyAttack = 0;
        }
    }

    /// <summary>
    /// Plays once, after at least 3 moves, when a whole class of enemy is gone. Example: with 3
    /// fodder and no boss, one kill leaves 2, and 2 &gt; 3 - 1 is false, so it plays; with a boss
    /// alive it needs every fodder dead.
    /// </summary>
    private void CheckForMidVOTrigger()
    {
        if (_midVOPlayed)
        {
            return;
        }
        if (_progress.totalMoves < 3)
        {
            return;
        }

        if (_bossEnemies.Count > 0 && _foderEnemies.Count > 0)
        {
            return;
        }

        if (_bossEnemies.Count == 0)
        {
            if (_foderEnemies.Count > _totalEnemies.Count - 1)
            {
                return;
            }
        }
        
        _midVOPlayed = true;
        VOManager.Instance.PlayMidVO();
    }

    /**
     * STATES
     */

    /**
     * Player Ranger Turn
     */
    private void StartRangerTurn()
    {
        // Clearing the enemy lets AutoChooseEnemyToAttack pick afresh unless the player taps a
        // target first.
        _selectedEnemy = null;
        RangerTurn.Instance.StartTurn();
    }

    public void EnableManualEnemyTargetSelection()
    {
        _canSelectNewTarget = true;
    }

    public void DisableManualEnemyTargetSelection()
    {
        _canSelectNewTarget = false;
    }

    public void ManualChooseEnemyToAttack(GameObject enemy)
    {
        // A tap counts only while selection is enabled, on a living enemy other than the current
        // target.
        bool isNewValidChoice = _canSelectNewTarget &&
                             (enemy.GetComponent<BattleCharacter>().IsDead() == false) && 
                             (_selectedEnemy != enemy);

        if (ArenaManager.Instance.IsArenaChallengeBattle() || 
            ArenaManager.Instance.IsArenaTrainingBattle())
        {
            bool isBossEnemy = _bossEnemies.Contains(enemy);
            bool isFodderEnemy = _foderEnemies.Contains(enemy);
            bool isFodderLeft = _foderEnemies.Count > 0;

            // In arena battles fodder can always be targeted and the boss only once no fodder
            // remain; in story battles only fodder can be tapped.
            isNewValidChoice = isNewValidChoice && 
                               ((isBossEnemy && !isFodderLeft) || isFodderEnemy);
        }
        else
        {
            isNewValidChoice &= _foderEnemies.Contains(enemy);
        }

        if (isNewValidChoice)
        {
            AppController.Instance.TouchFeedback();
            SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/select_target");
            _selectedEnemy = enemy;
        }
    }

    /// <summary>
    /// A target already chosen by tap is kept. With no fodder left, a random boss is chosen;
    /// otherwise the fodder nearest the selected ranger, which in combo mode is the marker at the
    /// pair's midpoint.
    /// </summary>
    public void AutoChooseEnemyToAttack()
    {
        if (_selectedEnemy != null)
        {
            return;
        }

        if (_foderEnemies.Count <= 0)
        {
            _selectedEnemy = _bossEnemies[UnityEngine.Random.Range(0, _bossEnemies.Count)];
            if (ArenaManager.Instance.IsArenaChallengeBattle() ||
                ArenaManager.Instance.IsArenaTrainingBattle())
            {
                _displayTargetEnemy = true;
            }
            return;
        }

        float minDist = 100000f;
        int enemyIndex = 0;
        for (int i = 0; i < _foderEnemies.Count; i++)
        {
            float dist = Vector3.Distance(_selectedRanger.transform.position, _foderEnemies[i].transform.position);
            if (dist < minDist)
            {
                minDist = dist;
                enemyIndex = i;
            }
        }
        _selectedEnemy = _foderEnemies[enemyIndex];
        // The target marker is shown only when more than one enemy remains.
        if (_bossEnemies.Count + _foderEnemies.Count > 1)
        {
            _displayTargetEnemy = true;
        }
    }

    /*
     * Enemy Attack Turn
     * Choose a ranger to target, then choose which enemy attacks and whether it is a special attack
     */
    private void StartEnemyTurn()
    {
        // If the previous ranger target is still alive it is kept 70% of the time; a combo marker
        // is never in _rangers_live, so after a combo turn a random live ranger is always picked.
        if (_selectedRanger && UnityEngine.Random.value < 0.7f && _rangers_live.Contains(_selectedRanger))
        {
            // 70% chance of keeping same target
        }
        else
        {
            _selectedRanger = _rangers_live[UnityEngine.Random.Range(0, _rangers_live.Count)];  // pick ranger to target
        }

        // A special attack is forced once the counter reaches 3. It is reset to 0 and then
        // incremented to 1, so the next forced special comes after two more enemy turns.
        if (_bossEnemies.Count > 0 && _enemyTurnsSinceSpecialAttack >= 3f)
        {
            TriggerSpecialEnemyAttack();
            _enemyTurnsSinceSpecialAttack++;
            return;
        }

        if (_bossEnemies.Count > 0)
        {
            // The boss attacks whenever no fodder remain, and otherwise on about 30% of enemy
            // turns.
            if (_foderEnemies.Count <= 0 || (_foderEnemies.Count > 0 && UnityEngine.Random.value < 0.30f))
            {
                // boss attack
                _selectedEnemy = _bossEnemies[UnityEngine.Random.Range(0, _bossEnemies.Count)];

                // 30% chance of a special attack instead of a normal one
                if (UnityEngine.Random.value > 0.3f || _enemyTurnsSinceSpecialAttack <= 1)
                {
                    EnemyTurn_Normal.Instance._chosenMove = this.gameObject;
                    EnemyTurn_Normal.Instance.StartTurn();
                }
                else
                {
                    TriggerSpecialEnemyAttack();
                }
                _enemyTurnsSinceSpecialAttack++;
                return;
            }
        }

        // basic attack
        _selectedEnemy = _foderEnemies[UnityEngine.Random.Range(0, _foderEnemies.Count)];  // pick enemy to attack
        EnemyTurn_Normal.Instance._chosenMove = this.gameObject;
        EnemyTurn_Normal.Instance.StartTurn();
        _enemyTurnsSinceSpecialAttack++;
    }
    private void TriggerSpecialEnemyAttack()
    {
        // Specials always come from the first registered boss, whichever boss was picked above.
        _selectedEnemy = _bossEnemies[0];
        EnemyTurn_Special.Instance._chosenMove = this.gameObject;
        EnemyTurn_Special.Instance.StartTurn();
        _enemyTurnsSinceSpecialAttack = 0;
    }

    /// <summary>
    /// Get/Set
    /// </summary>
    public bool WasComboUsed()
    {
        return _wasComboUsed;
    }

    public void SetComboUsed(bool wasUsed)
    {
        _wasComboUsed = wasUsed;
    }

    public bool WasComboAvailable()
    {
        return _wasComboAvailable;
    }

    public void SetComboAvailable(bool wasAvailable)
    {
        _wasComboAvailable = wasAvailable;
    }

    /// <summary>
    /// Only training battles update the score display, and it is recreated if it no longer exists.
    /// </summary>
    public void UpdateScoreDisplay(int score, int difficulty, string minigameType, Color32 color)
    {
        if (ArenaManager.Instance.IsArenaTrainingBattle())
        {
            if (_trainingScoreDisplay == null)
            {
                _trainingScoreDisplay = UIManager.Instance.InstantiateUIModule(
                    "Prefabs/CanvasUI/Arena/TrainingScoreDisplay");
            }
            _trainingScoreDisplay.gameObject.transform.GetComponent<TrainingScoreDisplay>().
                    UpdatePanels(score, difficulty, minigameType, color);
        }
    }
}
