/*
 * A team builder for training battles: the player picks rangers and enemies from two source
 * panels, copies of the picks fill a player team row and an enemy team row, and Train starts the
 * battle. Start greys out the Train button, fills two name-to-lock dictionaries, and
 * PopulatePanels creates one source portrait per name plus blank slots in each team row. A click
 * on a source portrait runs OnPortraitSelected, which checks the purchase lock and blocking, then
 * adds or removes a team copy and swaps it with a blank slot. A click on a team copy runs
 * OnTeamPortraitSelected. After every change, UpdateBlocking recomputes which source portraits may
 * be picked, from the current team lists, the battle type and the enemy cap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using st;
using System;

public class amTrainingMode : UIModule
{
    public RectTransform rangerPanel;
    public RectTransform enemyPanel;

    public RectTransform playerTeamPanel;
    public RectTransform enemyTeamPanel;

    /// <summary>
    /// This caps the enemy team's size and also sets how many enemy blank slots are created.
    /// </summary>
    private int _maxEnemiesInBattle = 6;

    /// <summary>
    /// The key is the character name, and the value tells whether that character needs the unlock
    /// purchase.
    /// </summary>
    private Dictionary<string, bool> _rangerNamesAndIAPLocks = new Dictionary<string, bool>();
    private Dictionary<string, bool> _enemyNamesAndIAPLocks = new Dictionary<string, bool>();
    /// <summary>
    /// These are the source portraits, one per name; GetPortrait and BlockPortrait search only
    /// these two lists.
    /// </summary>
    private List<amTrainingPortrait> _rangerPortraits = new List<amTrainingPortrait>();
    private List<amTrainingPortrait> _enemyPortraits = new List<amTrainingPortrait>();
    /// <summary>
    /// These are the copies in the team rows; their counts are the team sizes checked by
    /// UpdateBlocking and OnTrainSelected.
    /// </summary>
    private List<amTrainingPortrait> _playerTeamPortraits = new List<amTrainingPortrait>();
    private List<amTrainingPortrait> _enemyTeamPortraits = new List<amTrainingPortrait>();
    /// <summary>
    /// These are the blank placeholders, so each team row shows a mix of copies and blanks.
    /// </summary>
    private List<GameObject> _playerTeamSpaces = new List<GameObject>();
    private List<GameObject> _EnemyTeamSpaces = new List<GameObject>();

    

    public Button _trainButton;

    // Use this for initialization
    void Start () 
    {
        DisableTrainButton();

        FillNameAndIAPLockDictionaries();
        PopulatePanels();
    }

    private void DisableTrainButton()
    {
        if (_trainButton == null)
        {
            Debug.LogError("Train button is null. Should be set in editor");
            return;
        }

        // Only the colour changes, to grey at 75% alpha, and the button stays clickable. This is
        // why OnTrainSelected checks the team sizes itself.
        Color newTrainButtonColor = Color.gray;
        newTrainButtonColor.a = 0.75f;
        _trainButton.image.color = newTrainButtonColor;
    }

    private void EnableTrainButton()
    {
        if (_trainButton == null)
        {
            Debug.LogError("Train button is null. Should be set in editor");
            return;
        }

        _trainButton.image.color = Color.white;
    }

    private void FillNameAndIAPLockDictionaries()
    {
        // Dictionary.Add throws on a repeated key, so each name can appear only once.
        _rangerNamesAndIAPLocks.Add("red", false);
        _rangerNamesAndIAPLocks.Add("green", false);
        _rangerNamesAndIAPLocks.Add("pink", false);
        _rangerNamesAndIAPLocks.Add("blue", true);
        _rangerNamesAndIAPLocks.Add("black", true);
        _rangerNamesAndIAPLocks.Add("megazord_ST", true);
        _rangerNamesAndIAPLocks.Add("megazord_SR", true);
        _rangerNamesAndIAPLocks.Add("megazord_PR", true);

        _enemyNamesAndIAPLocks.Add("vivex", false);
        _enemyNamesAndIAPLocks.Add("vivizord", true);
        _enemyNamesAndIAPLocks.Add("iceage", true);
        _enemyNamesAndIAPLocks.Add("scrapper", true);
        _enemyNamesAndIAPLocks.Add("stingrage", true);
        _enemyNamesAndIAPLocks.Add("duplicon", true);
        _enemyNamesAndIAPLocks.Add("fury", false);
        _enemyNamesAndIAPLocks.Add("sledge", true);
    }

    private void PopulatePanels()
    {
        foreach (KeyValuePair<string, bool> rangerNameAndIAPLock in _rangerNamesAndIAPLocks)
        {
            GameObject rangerPortrait = st.Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amTrainingPortraitButton");
            rangerPortrait.transform.SetParent(rangerPanel, false);
            rangerPortrait.GetComponent<Button>().onClick.RemoveAllListeners();
            rangerPortrait.GetComponent<Button>().onClick.AddListener(MakePortraitClickWithParam(rangerNameAndIAPLock.Key));
            
            amTrainingPortrait rangerMadPortrait = rangerPortrait.GetComponent<amTrainingPortrait>();
            rangerMadPortrait._portrait.sprite = st.Utils.LoadSprite("Textures/CanvasUI/Arena/Portraits/ranger_" + rangerNameAndIAPLock.Key);
            // The lock overlay is turned on only for flagged names when the purchase is missing;
            // otherwise it keeps the false value set in Awake.
            if (rangerNameAndIAPLock.Value && !AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"))
            {
                rangerMadPortrait.SetIsLockedBehindIAP(true);
            }
            rangerMadPortrait._associatedCharacter = rangerNameAndIAPLock.Key;
            rangerMadPortrait.SetActiveGlow(false);
            _rangerPortraits.Add(rangerMadPortrait);
            
        }

        foreach(KeyValuePair<string, bool> enemyNameAndIAPLock in _enemyNamesAndIAPLocks)
        {
            GameObject enemyPortrait = st.Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amTrainingPortraitButton");
            enemyPortrait.transform.SetParent(enemyPanel, false);
            enemyPortrait.GetComponent<Button>().onClick.RemoveAllListeners();
            enemyPortrait.GetComponent<Button>().onClick.AddListener(MakePortraitClickWithParam(enemyNameAndIAPLock.Key));
            
            amTrainingPortrait enemyMadPortrait = enemyPortrait.GetComponent<amTrainingPortrait>();
            enemyMadPortrait._portrait.sprite = st.Utils.LoadSprite("Textures/CanvasUI/Arena/Portraits/enemy_" + enemyNameAndIAPLock.Key);
            if (enemyNameAndIAPLock.Value && !AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"))
            {
                enemyMadPortrait.SetIsLockedBehindIAP(true);
            }
            enemyMadPortrait._associatedCharacter = enemyNameAndIAPLock.Key;
            enemyMadPortrait.SetActiveGlow(false);
            _enemyPortraits.Add(enemyMadPortrait);
        }

        // The player row gets five blanks and the enemy row gets _maxEnemiesInBattle blanks.
        for (int i = 0; i < 5; ++i)
        {
            AddPlayerTeamBlankSpace();
        }
        for (int i = 0; i < _maxEnemiesInBattle; ++i)
        {
            AddEnemyTeamBlankSpace();
        }
        
        
    }

    private void AddPlayerTeamBlankSpace()
    {
        GameObject blankSpace = st.Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amTrainingPortraitBlank");
        blankSpace.transform.SetParent(playerTeamPanel, false);
        // Player blanks go to the end of the row and player copies are inserted at the front. The
        // enemy row does the reverse, with blanks at the front and copies at the end.
        blankSpace.transform.SetAsLastSibling();
        _playerTeamSpaces.Add(blankSpace);
    }

    private void AddEnemyTeamBlankSpace()
    {
        GameObject blankSpace = st.Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amTrainingPortraitBlank");
        blankSpace.transform.SetParent(enemyTeamPanel, false);
        blankSpace.transform.SetAsFirstSibling();
        _EnemyTeamSpaces.Add(blankSpace);
    }

    private void RemoveBlankPlayerTeamSpace()
    {
        if (_playerTeamSpaces.Count == 0)
        {
            return;
        }

        // The oldest blank in the list is removed, and it is also removed from the tracking list
        // so the counts stay matched.
        Destroy(_playerTeamSpaces[0]);
        _playerTeamSpaces.RemoveAt(0);
    }

    private void RemoveBlankEnemyTeamSpace()
    {
        if (_EnemyTeamSpaces.Count == 0)
        {
            return;
        }

        Destroy(_EnemyTeamSpaces[0]);
        _EnemyTeamSpaces.RemoveAt(0);
    }

    private UnityAction MakePortraitClickWithParam(string param)
    {
        return delegate () { OnPortraitSelected(param); };
    }

    private void OnPortraitSelected(string name)
    {
        AppController.Instance.TouchFeedback(true);

        amTrainingPortrait selectedPortrait = GetPortrait(name);

        // Checks run in this order: purchase lock, then blocking, then deselect, then a full team
        // for the vivex-like portraits.
        if(selectedPortrait.IsLockedBehindIAP() && !AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"))
        {
            AppController.Instance.LaunchIapUpsellWindow("UnlockAllChaptes", "ArenaTraining");
            return;
        }

        if (selectedPortrait.IsBlocked())
        {
            PlayCharacterRestrictionVO(name);
            return;
        }

        // A second click on a selected portrait removes its copy, except for vivex-like portraits,
        // which can be added again. When the enemy team is full, a click on one of those removes a
        // copy instead.
        if (selectedPortrait.IsSelected() && !IsVivexLikePortrait(selectedPortrait))
        {
            selectedPortrait.SetSelected(false);

            RemoveSelectedPortrait(name);

            UpdateBlocking();

            return;
        }
        else if (selectedPortrait.IsSelected() && IsVivexLikePortrait(selectedPortrait) && (_enemyTeamPortraits.Count >= _maxEnemiesInBattle))
        {
            OnTeamPortraitSelected(name);
            return;
        }

        // The copy's own Awake resets its flags, and its click is rewired so that clicking it
        // removes this character from the team.
        GameObject newPortraitGameObject = Instantiate(selectedPortrait.gameObject);
        amTrainingPortrait newPortraitScript = newPortraitGameObject.GetComponent<amTrainingPortrait>();
        newPortraitGameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        newPortraitGameObject.GetComponent<Button>().onClick.AddListener(MakeTeamPortraitClickWithParam(name));
        // Names in this list join the player team; every other name joins the enemy team.
        if (name == "red" || name == "green" || name == "blue" || name == "black" || name == "pink" || 
            name == "megazord_ST" || name == "megazord_PR" || name == "megazord_SR")
        {
            RemoveBlankPlayerTeamSpace();
            newPortraitGameObject.transform.SetParent(playerTeamPanel, false);
            newPortraitGameObject.transform.SetAsFirstSibling();
            newPortraitScript.SetActiveGlow(true);
            _playerTeamPortraits.Add(newPortraitScript);
        }
        else
        {
            RemoveBlankEnemyTeamSpace();
            newPortraitGameObject.transform.SetParent(enemyTeamPanel, false);
            newPortraitGameObject.transform.SetAsLastSibling();
            newPortraitScript.SetActiveGlow(false);
            _enemyTeamPortraits.Add(newPortraitScript);
        
          
        }
        
        selectedPortrait.SetSelected(true);

        UpdateBlocking();
        
    }

    /// <summary>
    /// Plays the voice line explaining why a blocked portrait can't be picked, choosing it by
    /// battle type, the clicked name and whether the player team or a vivex-like enemy is present.
    /// If no case matches, control falls through to the full-team check, which may play nothing.
    /// </summary>
    private void PlayCharacterRestrictionVO(string name)
    {
        if (IsMegazordBattle())
        {
            string vo = "Audio/Arena/PR_VO_arena_trainingRestriction_";
            if (name == "red" || name == "green" || name == "blue" || name == "black" || name == "pink")
            {
                if (_playerTeamPortraits.Count > 0)
                {
                    VOManager.Instance.PlayVO(vo + "1_alt");
                    return;
                }
                else
                {
                    foreach (amTrainingPortrait portrait in _enemyTeamPortraits)
                    {
                        if (IsVivexLikePortrait(portrait))
                        {
                            VOManager.Instance.PlayVO(vo + "3_alt");
                            return;
                        }
                    }
                }
            }
            if (name == "megazord_ST" || name == "megazord_PR" || name == "megazord_SR")
            {
                if (_playerTeamPortraits.Count > 0)
                {
                    VOManager.Instance.PlayVO(vo + "8");
                    return;
                }
            }
            if (name == "vivex")
            {
                if (_playerTeamPortraits.Count > 0)
                {
                    VOManager.Instance.PlayVO(vo + "5");
                    return;
                }
                else
                {
                    foreach (amTrainingPortrait portrait in _enemyTeamPortraits)
                    {
                        if (IsVivexLikePortrait(portrait))
                        {
                            VOManager.Instance.PlayVO(vo + "4");
                            return;
                        }
                    }
                }
            }
        }
        else
        {
            string vo = "Audio/Arena/PR_VO_arena_trainingRestriction_";
            if (name == "megazord_ST" || name == "megazord_PR" || name == "megazord_SR")
            {
                if (_playerTeamPortraits.Count > 0)
                {
                    VOManager.Instance.PlayVO(vo + "1");
                    return;
                }
                else
                {
                    foreach (amTrainingPortrait portrait in _enemyTeamPortraits)
                    {
                        if (IsVivexLikePortrait(portrait))
                        {
                            VOManager.Instance.PlayVO(vo + "2");
                            return;
                        }
                    }
                }
            }
            if (name == "vivizord")
            {
                if (_playerTeamPortraits.Count > 0)
                {
                    // One of two lines is chosen at random, with about even odds.
                    if (UnityEngine.Random.value > 0.5f)
                    {
                        VOManager.Instance.PlayVO(vo += "3");
                        return;
                    }
                    else
                    {
                        VOManager.Instance.PlayVO(vo += "6");
                        return;
                    }
                }
                else
                {
                    foreach (amTrainingPortrait portrait in _enemyTeamPortraits)
                    {
                        if (IsVivexLikePortrait(portrait))
                        {
                            VOManager.Instance.PlayVO(vo + "4");
                            return;
                        }
                    }
                }
            }
            
        }

        if( _enemyTeamPortraits.Count >= _maxEnemiesInBattle)
        {
            if (UnityEngine.Random.value > 0.5f)
            {
                VOManager.Instance.PlayVO("Audio/Arena/PR_VO_arena_trainingRestriction_" + "7");
                return;
            }
            else
            {
                VOManager.Instance.PlayVO("Audio/Arena/PR_VO_arena_trainingRestriction_" + "8");
                return;
            }
        }
    }

    /// <summary>
    /// Vivex-like characters can be added more than once and are sent to the battle as enemies
    /// instead of bosses.
    /// </summary>
    private bool IsVivexLikePortrait(amTrainingPortrait portrait)
    {
        return portrait._associatedCharacter == "vivex" || portrait._associatedCharacter == "vivizord";
    }

    private UnityAction MakeTeamPortraitClickWithParam(string param)
    {
        return delegate () { OnTeamPortraitSelected(param); };
    }

    private void OnTeamPortraitSelected(string name)
    {
        amTrainingPortrait selectedPortrait = GetPortrait(name);
        if (name == "vivex" || name == "vivizord")
        {
            // The count includes both vivex-like names and is taken before the removal. With two
            // copies on the team, the count is 2 and the source stays selected; removing the last
            // one gives a count of 1, which deselects it.
            int numVivex = 0;
            foreach (amTrainingPortrait portrait in _enemyTeamPortraits)
            {
                if (portrait._associatedCharacter == "vivex" || portrait._associatedCharacter == "vivizord")
                {
                    ++numVivex;
                }
            }
            if (numVivex <= 1)
            {
               selectedPortrait.SetSelected(false);
            }
        }
        else
        {
            selectedPortrait.SetSelected(false);
        }

        RemoveSelectedPortrait(name);

        UpdateBlocking();
    }

    /// <summary>
    /// Removes the first team copy with this name and puts a blank slot in its place.
    /// </summary>
    private void RemoveSelectedPortrait(string name)
    {
        foreach (amTrainingPortrait portrait in _playerTeamPortraits)
        {
            if (portrait._associatedCharacter == name)
            {
                // The method returns right after removing, so the foreach never continues over the
                // changed list and only one copy goes per call.
                _playerTeamPortraits.Remove(portrait);
                Destroy(portrait.gameObject);
                AddPlayerTeamBlankSpace();
                return;
            }
        }
        foreach (amTrainingPortrait portrait in _enemyTeamPortraits)
        {
            if (portrait._associatedCharacter == name)
            {
                _enemyTeamPortraits.Remove(portrait);
                Destroy(portrait.gameObject);
                AddEnemyTeamBlankSpace();
                return;
            }
        }
    }

    private void UpdateBlocking()
    {
        // The Train button is greyed out until both teams have at least one member.
        if (_enemyTeamPortraits.Count == 0 || _playerTeamPortraits.Count == 0)
        {
            DisableTrainButton();
        }
        else
        {
            EnableTrainButton();
        }

        // Enemy portraits are unblocked only while the team is under the cap; at the cap, the last
        // loop blocks those not selected.
        if (_enemyTeamPortraits.Count < _maxEnemiesInBattle)
        {
            foreach (amTrainingPortrait portrait in _enemyPortraits)
            {
                portrait.SetBlocked(false);
            }
        }
        
       

        // Ranger-side blocks are lifted too; the team-type blocks below put back any that apply.
        foreach (amTrainingPortrait portrait in _rangerPortraits)
        {
            portrait.SetBlocked(false);
        }

        // A ranger battle blocks all megazords and vivizord. A megazord battle blocks the five
        // rangers and vivex, and also the other megazords, so only one megazord can be on the
        // team.
        if (IsRangerBattle())
        {
            BlockPortrait("megazord_ST");
            BlockPortrait("megazord_SR");
            BlockPortrait("megazord_PR");
            BlockPortrait("vivizord");
        }
        else if (IsMegazordBattle())
        {
            BlockPortrait("red");
            BlockPortrait("green");
            BlockPortrait("blue");
            BlockPortrait("pink");
            BlockPortrait("black");
            BlockPortrait("vivex");

            foreach (amTrainingPortrait portrait in _playerTeamPortraits)
            {
                string name = portrait._associatedCharacter;
                if (name == "megazord_ST") { BlockPortrait("megazord_SR"); BlockPortrait("megazord_PR"); }
                if (name == "megazord_SR") { BlockPortrait("megazord_ST"); BlockPortrait("megazord_PR"); }
                if (name == "megazord_PR") { BlockPortrait("megazord_ST"); BlockPortrait("megazord_SR"); }
            }
        }
        else
        {
            // This branch runs when the teams hold neither type, such as only non-vivex bosses or
            // nothing at all.
            RemoveAnyPreviousBlocks();
        }

        // This runs after the earlier unblocking, so a full enemy team always ends with its
        // unselected enemy portraits blocked. Selected ones stay clickable so they can be removed.
        if (_enemyTeamPortraits.Count >= _maxEnemiesInBattle)
        {
            foreach (amTrainingPortrait portrait in _enemyPortraits)
            {
                if (!portrait.IsSelected())
                {
                    portrait.SetBlocked(true);
                }
            }
        }

    }

    /// <summary>
    /// A battle counts as a ranger battle if any coloured ranger is on the player team or vivex is
    /// on the enemy team.
    /// </summary>
    private bool IsRangerBattle()
    {
        foreach (amTrainingPortrait portrait in _playerTeamPortraits)
        {
            if (portrait._associatedCharacter == "red" || portrait._associatedCharacter == "green" ||
                portrait._associatedCharacter == "blue" || portrait._associatedCharacter == "pink" ||
                portrait._associatedCharacter == "black")
            {
                return true;
            }
        }

        foreach (amTrainingPortrait portrait in _enemyTeamPortraits)
        {
            if (portrait._associatedCharacter == "vivex")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A battle counts as a megazord battle if any megazord is on the player team or vivizord is on
    /// the enemy team.
    /// </summary>
    private bool IsMegazordBattle()
    {
        foreach (amTrainingPortrait portrait in _playerTeamPortraits)
        {
            if (portrait._associatedCharacter == "megazord_ST" || portrait._associatedCharacter == "megazord_SR" ||
                portrait._associatedCharacter == "megazord_PR")
            {
                return true;
            }
        }

        foreach (amTrainingPortrait portrait in _enemyTeamPortraits)
        {
            if (portrait._associatedCharacter == "vivizord")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Both source lists are searched, so a name that isn't present changes nothing.
    /// </summary>
    private void BlockPortrait(string name)
    {
        foreach (amTrainingPortrait portrait in _rangerPortraits)
        {
            if (portrait._associatedCharacter == name)
            {
                portrait.SetBlocked(true);
            }
        }

        foreach (amTrainingPortrait portrait in _enemyPortraits)
        {
            if (portrait._associatedCharacter == name)
            {
                portrait.SetBlocked(true);
            }
        }
    }

    /// <summary>
    /// Selected source portraits are skipped, so only unselected portraits lose their block.
    /// </summary>
    private void RemoveAnyPreviousBlocks()
    {
        foreach (amTrainingPortrait portrait in _rangerPortraits)
        {
            if (!portrait.IsSelected())
            {
                portrait.SetBlocked(false);
            }
        }

        foreach (amTrainingPortrait portrait in _enemyPortraits)
        {
            if (!portrait.IsSelected())
            {
                portrait.SetBlocked(false);
            }
        }
    }

    private amTrainingPortrait GetPortrait(string name)
    {
        foreach (amTrainingPortrait portrait in _rangerPortraits)
        {
            if (portrait._associatedCharacter == name)
            {
                return portrait;
            }
        }
        foreach (amTrainingPortrait portrait in _enemyPortraits)
        {
            if (portrait._associatedCharacter == name)
            {
                return portrait;
            }
        }

        // An unknown name logs an error and returns null.
        Debug.LogError("No matching portrait found for : " + name);
        return null;
    }

    public void OnTrainSelected()
    {
        AppController.Instance.TouchFeedback(true);

        if (_playerTeamPortraits.Count <= 0)
        {
            VOManager.Instance.PlayVO("Audio/Arena/PR_VO_arena_trainingRestriction_"+"10");
            return;
        }

        if (_enemyTeamPortraits.Count <= 0)
        {
            VOManager.Instance.PlayVO("Audio/Arena/PR_VO_arena_trainingRestriction_"+"11");
            return;
        }

        

        TrainingDetails details = new TrainingDetails();

        foreach (amTrainingPortrait portrait in _playerTeamPortraits)
        {
            PR_Analytics.Instance.ArenaRangerPickEvent(portrait._associatedCharacter, true);
            details.rangers.Add(portrait._associatedCharacter);
        }

        foreach (amTrainingPortrait portrait in _enemyTeamPortraits)
        {
            
            PR_Analytics.Instance.TrainingEnemyPickEvent(portrait._associatedCharacter);
            // Vivex-like picks go to details.enemies and all other enemy picks go to
            // details.bosses.
            if (IsVivexLikePortrait(portrait))
            {
                details.enemies.Add(portrait._associatedCharacter);
            }
            else
            {
                details.bosses.Add(portrait._associatedCharacter);
            }
        }
        
        ArenaManager.Instance.StartTraining(details);
    }

    public override void ExitPanel()
    {
        // The navigation event is sent before the base class closes the panel.
        PR_Analytics.Instance.NavigationEvent(PR_Analytics.Instance.GetLastNavLocation());
        base.ExitPanel();
    }
}
