/*
 * Runs the end-of-battle results panel as a chain of coroutines. Start lays out the panel, stars,
 * ranger portraits and buttons, then FadeInCoroutine fades it in, plays a win or fail sound and
 * starts AwardStarsCoroutine. That coroutine reveals one star per run and restarts itself until
 * every won star shows, saves the score, then starts AwardXPCoroutine. AwardXPCoroutine feeds each
 * ranger's battle XP in steps, refreshing levels and bars. WaitForButtonPressCoroutine then waits
 * on the flag the button handlers set, and FadeOutCoroutine moves to the next scene, leaves the
 * arena or restarts. A press made during the XP feed makes the remaining XP land at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using st;
using System.Xml.Serialization;

public class EndScreenController3 : MonoBehaviour {

    public enum EndScreenButtonResult
    {
        END_SCREEN_BUTTON_REPLAY,
        END_SCREEN_BUTTON_CONTINUE,
        END_SCREEN_BUTTON_NONE
    }

    private GameObject _background;
    private List<GameObject> _stars;
    private int _starsWon;
    private int _starsDisplayed;
    private List<float> _xpToAdd;
    private List<int> _levels;
    private List<string> _rangers;
    private List<GameObject> _rangerPortraits;

    private EndScreenButtonResult _buttonResult = EndScreenButtonResult.END_SCREEN_BUTTON_NONE;
    private bool _buttonPressObtained;

    private Vector3 _fullXPSize;
    private Vector3 _fullXPPosOffset;
    private Vector3 _starStartingScale;

    private string _winAppearSFXPath = "Audio/BattleEndScreen/battle_end_screen_appear_win";
    private string _failAppearSFXPath = "Audio/BattleEndScreen/battle_end_screen_appear_fail";

    void Start()
    {
        // pin to center
        Vector3 v0 = CameraInstance_UI.Instance.GetCamera().ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 2.0f));
        Vector3 v1 = CameraInstance_UI.Instance.GetCamera().ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 2.0f));
        float height = v1.y - v0.y;
        transform.position = (v0 + v1) * 0.5f;
        Vector3 currentScale = transform.localScale;
        // The viewport corners are taken at depth 2, so the panel scales with screen height: 0.8
        // of the visible height in world units.
        transform.localScale = currentScale * height * 0.8f;

        _background = transform.Find("Background").gameObject;

        // Ranger1's bar as authored holds the full-bar scale and position that SetXP sizes every
        // bar from, so these must be read before InitRangerObjects.
        _fullXPSize = transform.Find("Ranger1").Find("LevelBar").transform.localScale;
        _fullXPPosOffset = transform.Find("Ranger1").Find("LevelBar").transform.localPosition;

        InitStarObjects();
        InitRangerObjects();

        SetXPToAdd();

        InitButtons();

        StartCoroutine("FadeInCoroutine");
    }

    private void InitButtons()
    {
        GameObject button = null;
        // Arena battles show Back instead of Next. Both set the CONTINUE result, and
        // FadeOutCoroutine chooses between leaving the arena and going to the next scene.
        if(ArenaManager.Instance.IsArenaTrainingBattle() || ArenaManager.Instance.IsArenaChallengeBattle())
        {
            transform.Find("NextButton").gameObject.SetActive(false);
            button = transform.Find("BackButton").gameObject;
        }
        else
        {
            transform.Find("BackButton").gameObject.SetActive(false);
            button = transform.Find("NextButton").gameObject;
        }
        TouchBasic continueButtonTouch = button.AddComponent<TouchBasic>();
        continueButtonTouch.SetAssociatedCamera(CameraInstance_UI.Instance.GetCamera());
        continueButtonTouch.SetOnTouchBeganDelegate(OnContinueButtonPressed);

        TouchBasic replayButtonTouch = transform.Find("RestartButton").gameObject.AddComponent<TouchBasic>();
        replayButtonTouch.SetAssociatedCamera(CameraInstance_UI.Instance.GetCamera());
        replayButtonTouch.SetOnTouchBeganDelegate(OnReplayButtonPressed);

        // If the progress data has not reached the next scene, the continue button is hidden and
        // the replay button is centred and resized, leaving replay as the only choice.
        bool hasCompletedScene = GameData.Instance.data.progress.HasReached(GameData.Instance._currentChapter, GameData.Instance._currentScene + 1);
        if(hasCompletedScene)
        {
            return;
        }

        GameObject trueButton = continueButtonTouch.gameObject;
        trueButton.SetActive(false);

        GameObject falseButton = replayButtonTouch.gameObject;
        Vector3 oldPos = falseButton.transform.localPosition;
        Vector3 newPos = new Vector3(0.0f, oldPos.y, oldPos.z);
        Vector3 oldScale = falseButton.transform.localScale;
        Vector3 newScale = new Vector3(0.11f, 0.15f, oldScale.z);
        falseButton.transform.localPosition = newPos;
        falseButton.transform.localScale = newScale;
    }

    private void InitStarObjects()
    {
        _starsWon = BattleScene.Instance._progress.GetNumStarsWon();
        _starsDisplayed = 0;
        _stars = new List<GameObject>();
        _stars.Add(transform.Find("Star1").gameObject);
        _stars.Add(transform.Find("Star2").gameObject);
        _stars.Add(transform.Find("Star3").gameObject);

        // Star1's scale is the rest scale each awarded star shrinks back to.
        _starStartingScale = _stars[0].transform.localScale;
    }

    private void InitRangerObjects()
    {
        _rangers = BattleScene.Instance._progress.GetRangers();
        _rangerPortraits = new List<GameObject>();
        // Portraits Ranger1, Ranger2… follow the order of GetRangers. Each gets a material named
        // after the ranger, its current level and a bar at its XP fraction before this battle's
        // XP.
        for (int i = 0; i < _rangers.Count; ++i)
        {
            _rangerPortraits.Add(transform.Find("Ranger" + (i+1)).gameObject);
            _rangerPortraits[i].GetComponent<Renderer>().material = Utils.LoadMaterial("Materials/NewUI/EndScreen/" + _rangers[i]);

            int currentLevel = GameData.Instance.data.rangerLevels.GetLevel(_rangers[i]);
            float xpT = GameData.Instance.data.rangerLevels.GetXpT(_rangers[i]);

            DynamicText level = _rangerPortraits[i].transform.Find("LevelText").GetComponent<DynamicText>();
            level.SetText("Level " + currentLevel.ToString());
            level.cam = CameraInstance_UI.Instance.GetCamera();

            SetXP(i, xpT);

        }

        Transform firstRanger = transform.Find("Ranger1");
        Transform secondRanger = transform.Find("Ranger2");

        // The spacing comes from the first two authored portraits, and the row is centred on the
        // panel. With 3 rangers and spacing s, dx starts at -1.5s + 0.5s = -s, giving -s, 0 and
        // +s.
        float rangerSpacing = Mathf.Abs(secondRanger.position.x - firstRanger.position.x);

        Vector3 pos = firstRanger.position;
        pos.x = transform.position.x;
        float dx = -1 * 0.5f * _rangers.Count * rangerSpacing + 0.5f * rangerSpacing;
        for (int i = 0; i < _rangers.Count; ++i)
        {
            _rangerPortraits[i].transform.position = pos + new Vector3(dx, 0, 0);
            dx += rangerSpacing;
        }

        // Hides the unused slots up to Ranger5.
        for(int i = _rangers.Count; i < 5; ++i)
        {
            GameObject inactiveRangerPortrait = transform.Find("Ranger" + (i+1)).gameObject;
            inactiveRangerPortrait.SetActive(false);
        }
    }

    private void SetXPToAdd()
    {
        _xpToAdd = new List<float>();
        _levels = new List<int>();
        for (int i = 0; i < _rangers.Count; ++i)
        {
            _xpToAdd.Add(0.0f);
            // A ranger's XP to add is the sum of its rangerMoves values over all attacks; a ranger
            // with no entry gets 0. _levels keeps the starting level so level-ups can be detected.
            if (BattleScene.Instance._progress.rangerMoves.ContainsKey(_rangers[i]))
            {
                float xp = 0;
                foreach (GlobalVariables.AttackID attack in BattleScene.Instance._progress.rangerMoves[_rangers[i]].Keys)
                {
                    xp += BattleScene.Instance._progress.rangerMoves[_rangers[i]][attack];
                }
                _xpToAdd[i] = xp;
            }
            _levels.Add(GameData.Instance.data.rangerLevels.GetLevel(_rangers[i]));
        }
    }

    private void SetAlpha(float fadeT)
    {
        gameObject.SetAlpha(fadeT, true);
        // The background fades with the panel but reaches only 0.6 alpha.
        _background.SetAlpha(fadeT * 0.6f);
    }

    private IEnumerator FadeInCoroutine()
    {
        float time = 0.0f;
        float fadeTime = 0.3f;
        // A 0.3-second fade; the clamp makes the last step land on exactly 1.
        while(time < fadeTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp(time / fadeTime, 0, 1);
            SetAlpha(t);
            yield return null;
        }

        yield return null;
        if(BattleScene.Instance._progress.IsWon())
        {
            EndOfBattleMusicManager.Instance.PlayLoopingSound_BattleEnd(_winAppearSFXPath);
        }
        else
        {
            EndOfBattleMusicManager.Instance.PlayLoopingSound_BattleEnd(_failAppearSFXPath);
        }
        StartCoroutine(AwardStarsCoroutine());
    }

    private IEnumerator AwardStarsCoroutine()
    {

        // Sent on every run, so once per revealed star, or once when no star was won.
        PR_Analytics.Instance.StarAwardedEvent();

        // Each run turns star _starsDisplayed silver and shrinks it from 1.1x to its rest scale
        // over 0.2 seconds.
        if (_starsWon > 0)
        {
            _stars[_starsDisplayed].GetComponent<Renderer>().material = Utils.LoadMaterial("Materials/NewUI/EndScreen/starSilver");
            _stars[_starsDisplayed].transform.localScale = _starStartingScale * 1.1f;

            EndOfBattleMusicManager.Instance.PlaySound_BattleEnd("Audio/BattleEndScreen/battle_end_screen_awardstar");

            float time = 0;
            float scaleTime = 0.2f;

            Vector3 startScale = _stars[_starsDisplayed].transform.localScale;
            Vector3 targetScale = _starStartingScale;

            while (time < scaleTime)
            {
                time += Time.deltaTime;
                float t = Mathf.Clamp(time / scaleTime, 0, 1);
                _stars[_starsDisplayed].transform.localScale = Vector3.Lerp(startScale, targetScale, t);
                yield return null;
            }

            _starsDisplayed++;
            // After the last won star, three stars turn all gold, then the score is saved and XP
            // begins. Otherwise a fresh run of this coroutine shows the next star.
            if(_starsDisplayed >= _starsWon)
            {
                if(_starsDisplayed == 3)
                {
                    for(int i = 0; i < 3; ++i)
                    {
                        _stars[i].GetComponent<Renderer>().material = Utils.LoadMaterial("Materials/NewUI/EndScreen/starGold");
                    }
                }
                GameData.Instance.data.scores.SetStars(_starsWon, GameData.Instance._currentChapter, GameData.Instance._currentScene);
                SaveLoad.Save();
                StartCoroutine(AwardXPCoroutine());
            }
            else
            {
                StartCoroutine(AwardStarsCoroutine());
            }
        }
        else{
            // With no stars won, XP starts directly and no star score is set or saved.
            StartCoroutine(AwardXPCoroutine());
        }
    }

    private IEnumerator AwardXPCoroutine()
    {
        bool hasXP = false;
        for (int i = 0; i < _xpToAdd.Count; ++i)
        {
            if (_xpToAdd[i] > 0)
            {
                hasXP = true;
                break;
            }
        }

        // The rising sound plays only if some ranger has XP to gain; it is stopped after the loop.
        if(hasXP)
        {
            AudioClip tickSound = Resources.Load<AudioClip>("Audio/BattleEndScreen/battle_end_screen_risingxp");
            gameObject.GetComponent<AudioSource>().PlayOneShot(tickSound);
        }

        // Each frame adds 0.05 XP to every ranger whose remainder is still positive, so 0.12 owed
        // takes three frames. The loop ends on the first frame where nobody is owed any.
        bool done = false;
        while (!done)
        {
            done = true;
            for (int i = 0; i < _xpToAdd.Count; ++i)
            {
                if (_xpToAdd[i] > 0)
                {
                    // After a button press, the whole remainder is added in one call, done stays
                    // true and the loop ends that frame.
                    if(_buttonPressObtained)
                    {
                        GameData.Instance.data.rangerLevels.AddXP(_rangers[i], _xpToAdd[i]);
                    }
                    else
                    {

                        GameData.Instance.data.rangerLevels.AddXP(_rangers[i], 0.05f);
                        _xpToAdd[i] -= 0.05f;
                        done = false;
                    }
                }
            }

            for (int i = 0; i < _rangers.Count; ++i)
            {
                int currentLevel = GameData.Instance.data.rangerLevels.GetLevel(_rangers[i]);
                float xpT = GameData.Instance.data.rangerLevels.GetXpT(_rangers[i]);

                DynamicText level = _rangerPortraits[i].transform.Find("LevelText").GetComponent<DynamicText>();
                level.SetText("Level " + currentLevel.ToString());

                SetXP(i, xpT);

                // Compared with the last recorded level, so the sound, analytics event and +1
                // prefab fire once per frame in which the level rises, then _levels catches up.
                if ( currentLevel > _levels[i])
                {
                    PR_Analytics.Instance.LevelUpEvent(_rangers[i], currentLevel);

                    EndOfBattleMusicManager.Instance.PlaySound_BattleEnd("Audio/BattleEndScreen/battle_end_screen_levelup");

                    GameObject obj = Utils.Instantiate("Prefabs/BattlePrefabs/EndScreen/PlusOnePrefab");
                    obj.transform.localPosition = _rangerPortraits[i].transform.position + new Vector3(0.3f, 0.3f, -0.2f);

                    _levels[i] = currentLevel;
                }
            }

            yield return null;
        }

        // turn off sound
        gameObject.GetComponent<AudioSource>().Stop();

        StartCoroutine(WaitForButtonPressCoroutine());
    }

    private IEnumerator WaitForButtonPressCoroutine()
    {
        // A press made during the XP feed has already set the flag, so fade-out starts as soon as
        // XP finishes.
        while (!_buttonPressObtained)
        {
            yield return null;
        }

        StartCoroutine(FadeOutCoroutine());
    }

    private IEnumerator FadeOutCoroutine()
    {
        switch(_buttonResult)
        {
            case EndScreenButtonResult.END_SCREEN_BUTTON_CONTINUE:
            {
                if(ArenaManager.Instance.IsArenaTrainingBattle() || ArenaManager.Instance.IsArenaChallengeBattle())
                {
                    ArenaManager.Instance.ExitArena();
                }
                else
                {
                    GameData.Instance.GoToNextScene();
                }
            }
            break;
            case EndScreenButtonResult.END_SCREEN_BUTTON_REPLAY:
            {
                // Replay restarts through ArenaManager only for arena training; any other battle,
                // arena challenge included, reloads the current scene by its name from the app
                // details.
                if(ArenaManager.Instance.IsArenaTrainingBattle())
                {
                    ArenaManager.Instance.RestartTraining();
                }
                else
                {
                    SceneManager.LoadScene(GameData.Instance._appDetails.chapters[GameData.Instance._currentChapter].scenes[GameData.Instance._currentScene].name);
                }
            }
            break;
        }

        yield return null;
    }

    private void SetXP(int index, float experienceT)
    {
        Transform levelBar = _rangerPortraits[index].transform.Find("LevelBar");

        // The bar stays anchored at its left edge. The width is the full width times the fraction,
        // and the centre shifts by half the lost width. With full width 2 at x 0 and fraction
        // 0.25, the width is 0.5 and x = 0 - 1 + 0.25 = -0.75, spanning -1 to -0.5.
        float dx = _fullXPSize.x * experienceT;
        float posX = _fullXPPosOffset.x - 0.5f * _fullXPSize.x + 0.5f * dx;            

        Vector3 levelBarSize = _fullXPSize;
        levelBarSize.x = dx;

        Vector3 levelBarPos = _fullXPPosOffset;
        levelBarPos.x = posX;
            
        levelBar.localScale = levelBarSize;

        levelBar.localPosition = levelBarPos;

    }

    private void OnContinueButtonPressed(GameObject button)
    {
        // The first press on either button wins; every later press is ignored.
        if(_buttonPressObtained)
        {
            return;
        }

        AppController.Instance.TouchFeedback(true);
        _buttonResult = EndScreenButtonResult.END_SCREEN_BUTTON_CONTINUE;
        _buttonPressObtained = true;
    }

    private void OnReplayButtonPressed(GameObject button)
    {
        if(_buttonPressObtained)
        {
            return;
        }

        AppController.Instance.TouchFeedback(true);
        _buttonResult = EndScreenButtonResult.END_SCREEN_BUTTON_REPLAY;
        _buttonPressObtained = true;
    }

}
