/*
 * Shows the end-of-challenge screen and animates the experience earned by the rangers who fought.
 * Start closes the challenge in ArenaManager and builds one portrait per ranger with its saved
 * level and bar. It then fills in the result: title, stars and score on a win, or rounds cleared
 * on a loss. Finally it starts AwardXPCoroutine, which feeds pending XP into the saved ranger
 * levels a small step per frame, redraws every bar and pops a marker when a level rises. The
 * restart and home buttons stop that coroutine and add any XP still owed in one go before leaving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using st;

public class ChallengeBattleEndDisplay : UIModule 
{
    [SerializeField]
    public Image _star1, _star2, _star3;

    [SerializeField]
    public Text _challengeName, _score, _rounds;

    [SerializeField] 
    public RectTransform _rangerPanelRect;

    private List<string> _rangers;
    private List<GameObject> _rangerPortraits;
    /// <summary>
    /// Pending XP per ranger, in the same index order as _rangers and _rangerPortraits. The
    /// coroutine counts each entry down until it is zero or below.
    /// </summary>
    private List<float> _xpToAdd = new List<float>(); 
    /// <summary>
    /// Last level shown for each ranger. Each frame it is compared with the saved level, so every
    /// level-up is announced once.
    /// </summary>
    List<int> _levels = new List<int>();

    private Vector3 _fullXPSize, _fullXPPosOffset;
    private Vector3 _starStartingScale;
    /// <summary>
    /// Width of a full level bar, read from the portrait prefab. SetXP scales every bar against it.
    /// </summary>
    private float _fullLevelBarWidth;
    /// <summary>
    /// Kept so both buttons can stop the exact enumerator that Start began.
    /// </summary>
    IEnumerator _xpCorooutine;

    //----------------------------------------------------------------

    public void OnRestartChallengePressed()
    {
        // Stopping first freezes _xpToAdd at what is still owed. If the coroutine kept running
        // after AddAnyRemainingXP, that remainder would be added a second time.
        StopCoroutine(_xpCorooutine);

        AddAnyRemainingXP();
        ArenaManager.Instance.RestartChallenge();
    }

    //----------------------------------------------------------------

    public void OnHomeButtonPressed()
    {
        // Same order as the restart path: freeze the animated XP, then add the remainder before
        // leaving.
        StopCoroutine(_xpCorooutine);

        AddAnyRemainingXP();
        ArenaManager.Instance.ExitArena();
    }

    //----------------------------------------------------------------

    void Start()
    {
        // Called before the stars and score are read, so both reflect the finished challenge.
        ArenaManager.Instance.EndChallenge();

        ChallengeDetails arenaChallenge = ArenaManager.Instance.GetCurrentChallengeDetails();

        InitRangerObjects();

        if (BattleScene.Instance._progress.IsWon())
        {
            _challengeName.text = Strings.Instance.GetString(arenaChallenge.uniqueTitleStringID);

            SetStars();

            _score.text = "score : " + ArenaManager.Instance.GetScore();
        }
        else
        {
            //Failed Level
            ChallengeBattleDetails arenaBattle = ArenaManager.Instance.GetCurrentBattleDetails();
            // Only rounds before the current one count as cleared: with roundNumber 3 and five
            // battles this shows "2 / 5 Rounds".
            _rounds.text = (arenaBattle.roundNumber-1) + " / " + arenaChallenge.battles.Count + " Rounds";
        }

        // Runs on both the win and the loss path, so XP is awarded either way.
        _xpCorooutine = AwardXPCoroutine();
        StartCoroutine(_xpCorooutine);
    }

    //----------------------------------------------------------------

    void SetStars()
    {
        // Three or more stars turns all three gold. Fewer turns the first one or two silver and
        // leaves the rest as the prefab drew them, so 0 stars changes nothing.
        int stars = ArenaManager.Instance.GetStars();

        if (stars >= 3)
        {
            Sprite sprite = Utils.LoadSprite("Textures/CanvasUI/Arena/starGold");
            _star1.sprite = sprite;
            _star2.sprite = sprite;
            _star3.sprite = sprite;
        }
        else
        {
            Sprite sprite = Utils.LoadSprite("Textures/CanvasUI/Arena/starSilver");
            if (stars >= 1) _star1.sprite = sprite;
            if (stars >= 2) _star2.sprite = sprite;
        }
    }

    //----------------------------------------------------------------

    void InitRangerObjects()
    {
        // Without a panel no portraits are built and SetXPToAdd is skipped, so _xpToAdd stays
        // empty.
        if( _rangerPanelRect == null ) return;

        _rangers = BattleScene.Instance._progress.GetRangers();

        _rangerPortraits = new List<GameObject>();

        for( int i = 0; i < _rangers.Count; i++)
        {
            GameObject RangerPortrait = Utils.Instantiate("Prefabs/CanvasUI/Arena/ChallengeEndRanger");
            RangerPortrait.transform.SetParent(_rangerPanelRect, false);

            //Portrait image
            RangerPortrait.transform.Find("Portrait").GetComponent<Image>().sprite = Utils.LoadSprite("Textures/CanvasUI/Arena/CompletedChallenge/" + _rangers[i]);

            //Level Bar Size
            _fullLevelBarWidth = RangerPortrait.transform.Find("Portrait").Find("LevelBar").GetComponent<RectTransform>().rect.width;

            //Level Text
            int rankerLevel = GameData.Instance.data.rangerLevels.GetLevel(_rangers[i]);
            // GetXpT's value is passed straight to SetXP as the fraction of the bar to fill.
            float rangerXP = GameData.Instance.data.rangerLevels.GetXpT(_rangers[i]);
            Text text = RangerPortrait.transform.Find("LevelText").GetComponent<Text>();
            text.text = "Level " + rankerLevel;

            _rangerPortraits.Add(RangerPortrait);

            // Called after the portrait is added, so index i already refers to it, and after
            // _fullLevelBarWidth has been read above.
            SetXP(i, rangerXP);
        }

        // Runs after the loop because it walks the full _rangers list to build the matching
        // pending-XP and level lists.
        SetXPToAdd();
    }

    //----------------------------------------------------------------

    void SetXP(int index, float experienceT)
    {
        RectTransform xpBarRect = _rangerPortraits[index].transform.Find("Portrait").Find("LevelBar").GetComponent<RectTransform>();

        Vector2 rectSize = xpBarRect.sizeDelta;
        // Width is the fill fraction times the full width: with width 200 and fraction 0.5 the bar
        // is 100 wide.
        rectSize.x = experienceT * _fullLevelBarWidth;
        Mathf.Clamp(rectSize.x, 0.0f, _fullLevelBarWidth);
        xpBarRect.sizeDelta = rectSize;

        Vector2 position = xpBarRect.transform.localPosition;
        // Moves the centre left by half the missing width. Fraction 0.5 with width 200 gives x =
        // -50, so a centre-pivoted bar's left edge stays at -100, where a full bar's left edge is.
        position.x = (_fullLevelBarWidth * -0.5f) * (1.0f - experienceT);
        xpBarRect.transform.localPosition = position;
    }

    //----------------------------------------------------------------

    void SetXPToAdd()
    {
        // Rangers missing from the dictionary keep 0, so the coroutine never adds to them.
        Dictionary<string, int> XPToAddDictionary = ArenaManager.Instance.GetXPToAdd();

        for (int i = 0; i < _rangers.Count; i++ )
        {
            _xpToAdd.Add(0);
            if (XPToAddDictionary.ContainsKey(_rangers[i]))
                _xpToAdd[i] = (float)XPToAddDictionary[_rangers[i]];

            // Starting levels are recorded in the same pass as the XP, so the two lists line up
            // with _rangers by index.
            _levels.Add(GameData.Instance.data.rangerLevels.GetLevel(_rangers[i]));
        }
    }

    //----------------------------------------------------------------

    IEnumerator AwardXPCoroutine()
    {
		// Short pause before the bars start filling.
		yield return new WaitForSeconds(0.4f);

        bool hasXP = false;
        // The rising sound plays once, and only when at least one ranger has XP to gain.
        for (int i = 0; i < _xpToAdd.Count; i++)
        {
            if (_xpToAdd[i] > 0)
            {
                hasXP = true;
                break;
            }
        }

        if( hasXP )
        {
            AudioClip clip = Resources.Load<AudioClip>("Audio/BattleEndScreen/battle_end_screen_risingxp");
            gameObject.GetComponent<AudioSource>().PlayOneShot(clip);
        }

        // Each pass of this loop is one frame. A ranger with 0.3 pending gains 0.05 per frame, so
        // it takes about six frames. The loop ends on the first pass in which no ranger had any XP
        // left, and that pass still redraws the bars.
        bool done = false;
        while (!done)
        {
            done = true;

            for (int i = 0; i < _xpToAdd.Count; i++ )
            {
                if( _xpToAdd[i] > 0 )
                {
                    GameData.Instance.data.rangerLevels.AddXP(_rangers[i], 0.05f);
                    _xpToAdd[i] -= 0.05f;
                    done = false;
                }
            }

            // Every portrait is redrawn from the saved level data, not from _xpToAdd, so the text
            // and bar show whatever GetLevel and GetXpT report after this frame's step.
            for (int i = 0; i < _rangers.Count; i++ )
            {
                int level = GameData.Instance.data.rangerLevels.GetLevel(_rangers[i]);
                float rangerXP = GameData.Instance.data.rangerLevels.GetXpT(_rangers[i]);

                Text text = _rangerPortraits[i].transform.Find("LevelText").GetComponent<Text>();
                text.text = "Level " + level;

                SetXP(i, rangerXP);

                // Updating _levels[i] last means each new level fires the analytics event, sound
                // and popup once. The popup is placed at a fixed world offset up and to the right
                // of the portrait.
                if( level > _levels[i] )
                {
                    PR_Analytics.Instance.LevelUpEvent(_rangers[i], level);

                    EndOfBattleMusicManager.Instance.PlaySound_BattleEnd("Audio/BattleEndScreen/battle_end_screen_levelup");

                    GameObject levelUp = UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/Arena/ChallengeEndLevelUp");
                    levelUp.transform.position = _rangerPortraits[i].transform.position + new Vector3(0.5f, 0.9f, 0);
                    _levels[i] = level;
                }
            }

            yield return null;
        }

        // Stops the rising sound once every ranger's pending XP is used up.
        gameObject.GetComponent<AudioSource>().Stop();
    }

    //----------------------------------------------------------------

    private void AddAnyRemainingXP()
    {
        // Stays empty when the ranger panel was missing and SetXPToAdd never ran.
        if( _xpToAdd.Count <= 0 )
        {
            return;
        }

        // Adds each ranger's whole remaining amount at once instead of in 0.05 steps.
        for (int i = 0; i < _xpToAdd.Count; i++ )
        {
            if( _xpToAdd[i] > 0 )
            {
                //Just Add Whole Amount Remaining. Don't need to bother with easing in when we've clicked to restart or exit.
                GameData.Instance.data.rangerLevels.AddXP( _rangers[i], _xpToAdd[i] );
            }
        }
    }
}
