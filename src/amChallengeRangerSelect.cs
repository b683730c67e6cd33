/*
 * Lets the player pick a team for the current arena challenge before starting it. Start reads the
 * team size from the last battle and picks a Megazord or ranger roster. It then fills a roster
 * panel with clickable portraits and a team panel with that many blank slots. Picking a roster
 * portrait clones it into the team panel in place of a blank. Clicking the original or the clone
 * removes it and restores the blank. UpdateBlocking blocks unpicked portraits once the team is
 * full and tints the start button. OnStartChallenge passes the picked names, in pick order, to
 * ArenaManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using st;

public class amChallengeRangerSelect : UIModule
{
    [SerializeField]
    public Text _instructions;

    [SerializeField]
    public RectTransform _rangerPanel;

    [SerializeField]
    public RectTransform _playerTeamPanel;

    [SerializeField]
    public Button _startChallengeButton;

    /// <summary>
    /// Team size comes from the last battle: battles needing 1, 2 and 3 rangers give 3.
    /// </summary>
    private int _targetNumRangers;
    private bool _isMegazordChallenge;

    /// <summary>
    /// Roster names mapped to whether the character needs the purchase; a true value is ignored
    /// once that purchase is owned.
    /// </summary>
    Dictionary<string, bool> _rangerNamesAndIAPLocks = new Dictionary<string, bool>();

    /// <summary>
    /// Roster portraits, searched by character name in GetPortrait and scanned for blocking.
    /// </summary>
    List<amTrainingPortrait> _rangerPortraits = new List<amTrainingPortrait>();
    /// <summary>
    /// Clones in the team panel, in the order they were picked.
    /// </summary>
    List<amTrainingPortrait> _playerTeamPortraits = new List<amTrainingPortrait>();
    /// <summary>
    /// Blank slots still showing; each pick removes one and each removal adds one back.
    /// </summary>
    List<GameObject> _playerTeamSpaces = new List<GameObject>();

    //----------------------------------------------------------------

    void Start()
    {
        ChallengeDetails challenge = ArenaManager.Instance.GetCurrentChallengeDetails();

        _targetNumRangers = challenge.battles[challenge.battles.Count - 1].rangers.Count;
        // A case-sensitive substring test on the first battle's first ranger name, so both
        // "Megazord" and "megazord_ST" match.
        _isMegazordChallenge = challenge.battles[0].rangers[0].Contains("egazord");

        if (_isMegazordChallenge)
        {
            _instructions.text = "Select a Megazord";
        }
        else
        {
            if (_targetNumRangers == 1)
            {
                _instructions.text = "Select a Ranger";
            }
            else
            {
                _instructions.text = "Select " + _targetNumRangers + " Rangers";
            }
        }

        // The button starts with the disabled look, since no one is picked yet.
        DisableStartButton();
        FillNameAndIAPLockDictionaries(challenge);
        PopulatePanels();
    }

    //----------------------------------------------------------------

    void DisableStartButton()
    {
        if( _startChallengeButton == null )
        {
            Debug.LogError("Train button is null. Should be set in editor");
            return;
        }

        // Only the tint changes; the button stays clickable, which is why OnStartChallenge checks
        // the team size again.
        Color col = Color.gray;
        col.a = 0.75f;
        _startChallengeButton.image.color = col;
    }

    //----------------------------------------------------------------

    void EnableStartButton()
    {
        if (_startChallengeButton == null)
        {
            Debug.LogError("Train button is null. Should be set in editor");
            return;
        }

        _startChallengeButton.image.color = Color.white;
    }

    //----------------------------------------------------------------

    void FillNameAndIAPLockDictionaries(ChallengeDetails challenge)
    {
        // Dictionary.Add throws on a duplicate key, so this may run only once per panel, as it
        // does from Start.
        bool isMegazordChallenge = challenge.battles[0].rangers[0].Contains("egazord");

        if ( isMegazordChallenge )
        {
            _rangerNamesAndIAPLocks.Add("megazord_ST", false);
            _rangerNamesAndIAPLocks.Add("megazord_SR", true);
            _rangerNamesAndIAPLocks.Add("megazord_PR", true);
        }
        else
        {
            _rangerNamesAndIAPLocks.Add("red", false);
            _rangerNamesAndIAPLocks.Add("green", false);
            _rangerNamesAndIAPLocks.Add("pink", false);
            _rangerNamesAndIAPLocks.Add("blue", true);
            _rangerNamesAndIAPLocks.Add("black", true);
        }

    }

    //----------------------------------------------------------------

    void PopulatePanels()
    {
        //Ranger List
        foreach (var pair in _rangerNamesAndIAPLocks)
        {
            GameObject RangerPortrait = Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amTrainingPortraitButton");
            RangerPortrait.transform.SetParent(_rangerPanel, false);

            // Clears any listeners the prefab came with, so a click calls only the handler added
            // next.
            RangerPortrait.GetComponent<Button>().onClick.RemoveAllListeners();
            RangerPortrait.GetComponent<Button>().onClick.AddListener(MakePortraitClickWithParam(pair.Key));

            amTrainingPortrait RangerPanelPortrait = RangerPortrait.GetComponent<amTrainingPortrait>();
            RangerPanelPortrait._portrait.sprite = Utils.LoadSprite("Textures/CanvasUI/Arena/Portraits/ranger_" + pair.Key);

            // The lock shows only when the character is flagged and the purchase is not owned.
            if( pair.Value && !AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"))
            {
                RangerPanelPortrait.SetIsLockedBehindIAP(true);
            }

            RangerPanelPortrait._associatedCharacter = pair.Key;
            RangerPanelPortrait.SetActiveGlow(false);


            _rangerPortraits.Add(RangerPanelPortrait);
        }

        //Player Team Panel
        //Populate with shadow color portraits
        for (int i = 0; i < _targetNumRangers; ++i)
        {
            // One blank per team slot, so the team panel always holds _targetNumRangers items.
            AddPlayerTeamBlankSpace();
        }
    }

    //----------------------------------------------------------------

    void AddPlayerTeamBlankSpace()
    {
        GameObject emptyRangerSlot = Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amTrainingPortraitBlank");
        emptyRangerSlot.transform.SetParent(_playerTeamPanel, false);
        // Blanks go last, while picked clones are inserted first, so picks sit ahead of the empty
        // slots.
        emptyRangerSlot.transform.SetAsLastSibling();

        _playerTeamSpaces.Add(emptyRangerSlot);
    }


    //----------------------------------------------------------------

    void RemoveBlankPlayerTeamSpace()
    {
        // No-op when every slot is already filled.
        if (_playerTeamSpaces.Count <= 0)
            return;

        Destroy(_playerTeamSpaces[0]);
        _playerTeamSpaces.RemoveAt(0);
    }

    //----------------------------------------------------------------

    UnityAction MakePortraitClickWithParam(string param)
    {
        // Each portrait gets its own closure over its own name string.
        return () => OnPortraitSelected(param);
    }

    //----------------------------------------------------------------

    void OnPortraitSelected(string name)
    {
        AppController.Instance.TouchFeedback(true);

        amTrainingPortrait portrait = GetPortrait(name);

        // The lock check comes before the blocked check, so a locked portrait opens the upsell
        // even when the team is full.
        if (portrait.IsLockedBehindIAP() && !AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"))
        {
            AppController.Instance.LaunchIapUpsellWindow("UnlockAllChaptes", "ArenaChallenge");
            return;
        }

        if (portrait.IsBlocked())
            return;

        if (portrait.IsSelected())
        {
            //Hard Deselect and clear selected list
            portrait.SetSelected(false);

            // Removing by name destroys the team clone and puts a blank slot back.
            RemoveSelectedPortrait(name);

            UpdateBlocking();
        }
        else
        {
            // make a clone button on the player team list
            GameObject teamPortraitClone = Instantiate(portrait.gameObject) as GameObject;

            // The clone copies the roster portrait, including its glow and lock state.
            // RemoveSelectedPortrait later finds it by _associatedCharacter, so that value must
            // carry over to the clone.
            amTrainingPortrait teamPortraitCloneScript = teamPortraitClone.GetComponent<amTrainingPortrait>();

            teamPortraitClone.GetComponent<Button>().onClick.RemoveAllListeners();
            // The copied listener is replaced, so clicking the clone removes it from the team
            // instead of picking again.
            teamPortraitClone.GetComponent<Button>().onClick.AddListener(MakeTeamPortraitClickWithParam(name));

            // A blank is removed before the clone is added, keeping the slot count fixed.
            RemoveBlankPlayerTeamSpace();

            teamPortraitClone.transform.SetParent(_playerTeamPanel, false);

            teamPortraitClone.transform.SetAsFirstSibling();

            teamPortraitCloneScript.SetActiveGlow(true);

            _playerTeamPortraits.Add(teamPortraitCloneScript);
            portrait.SetSelected(true);

            UpdateBlocking();
        }
    }

    //----------------------------------------------------------------

    UnityAction MakeTeamPortraitClickWithParam(string param)
    {
        return () => OnTeamPortraitSelected(param);
    }

    //----------------------------------------------------------------

    void OnTeamPortraitSelected(string name)
    {
        // Finds the roster original by name and deselects it; unlike a roster click, there is no
        // touch feedback and no lock check.
        amTrainingPortrait portrait = GetPortrait(name);
        portrait.SetSelected(false);

        RemoveSelectedPortrait(name);
        UpdateBlocking();
    }

    //----------------------------------------------------------------

    void RemoveSelectedPortrait(string name)
    {
        foreach( amTrainingPortrait portrait in _playerTeamPortraits )
        {
            if( portrait._associatedCharacter == name )
            {
                // Returning right after removal stops the foreach before it touches the changed
                // list again.
                _playerTeamPortraits.Remove(portrait);

                Destroy(portrait.gameObject);

                // A blank replaces the removed clone, so the slot count stays at the team size.
                AddPlayerTeamBlankSpace();

                return;
            }
        }
    }

    //----------------------------------------------------------------

    void UpdateBlocking()
    {
        // With a team size of 3, two picks leave the button grey and everything unblocked. The
        // third pick turns it white and blocks the remaining unpicked roster portraits.
        if( _playerTeamPortraits.Count < _targetNumRangers )
        {
            DisableStartButton();
        }
        else
        {
            EnableStartButton();
        }

        //If we're at our target ranger thingies, then block all not selected portraits
        if ( _playerTeamPortraits.Count >= _targetNumRangers )
        {
            foreach (amTrainingPortrait portrait in _rangerPortraits)
            {
                if (!portrait.IsSelected())
                {
                    portrait.SetBlocked(true);
                }
            }
        }
        else // otherwise, reset blocking
        {
            // Below the target, every roster portrait is unblocked, including ones blocked
            // earlier.
            foreach( amTrainingPortrait portrait in _rangerPortraits )
            {
                portrait.SetBlocked(false);
            }
        }
    }

    //----------------------------------------------------------------

    void BlockPortrait(string name)
    {
        // Blocks every roster portrait with the given name, whether picked or not.
        foreach (amTrainingPortrait portrait in _rangerPortraits)
        {
            if(portrait._associatedCharacter == name)
            {
                portrait.SetBlocked(true);
            }
        }
    }

    //----------------------------------------------------------------

    void RemoveAnyPreviousBlocks()
    {
        // Clears blocks only on unpicked portraits; picked ones keep their state.
        foreach (amTrainingPortrait portrait in _rangerPortraits)
        {
            if(!portrait.IsSelected())
            {
                portrait.SetBlocked(false);
            }
        }
    }

    //----------------------------------------------------------------

    amTrainingPortrait GetPortrait(string name)
    {
        // Linear search of the roster; logs an error and returns null when no name matches.
        foreach(amTrainingPortrait portrait in _rangerPortraits )
        {
            if( portrait._associatedCharacter == name )
            {
                return portrait;
            }
        }

        Debug.LogError("No matching portrait found for : " + name);
        return null;
    }

    //----------------------------------------------------------------

    public void OnStartChallenge()
    {
        // Feedback plays even when the team is incomplete and the call then returns.
        AppController.Instance.TouchFeedback(true);

        // Required because the disabled look does not stop clicks.
        if ( _playerTeamPortraits.Count < _targetNumRangers )
        {
            return;
        }

        ChallengeChosenRangers rangers = new ChallengeChosenRangers();

        //Create Chosen Rangers
        foreach( amTrainingPortrait portrait in _playerTeamPortraits )
        {
            // Each picked character is sent to analytics, in pick order.
            PR_Analytics.Instance.ArenaRangerPickEvent(portrait._associatedCharacter, false);
            rangers.rangers.Add(portrait._associatedCharacter);
        }

        //Get Name
        ChallengeDetails currentChallenge = ArenaManager.Instance.GetCurrentChallengeDetails();

        // The challenge is started by its title string ID together with the picked team.
        ArenaManager.Instance.StartChallenge(currentChallenge.uniqueTitleStringID, rangers);
    }
}
