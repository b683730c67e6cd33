/*
 * Builds a scrollable list of ranger challenge buttons from the arena data and starts the
 * challenge the player taps. Start reads the challenge list, and PopulateContentPanel creates one
 * button prefab per challenge. It fills each button's title, backgrounds, ranger and enemy
 * portraits, lock icon, score and stars through the Set helpers, then parents the button under
 * contentPanel. Each button's click runs a closure from MakeLaunchActionWithParam that holds the
 * challenge's title string ID, and LaunchChallenge checks the purchase lock again before starting.
 * Update counts frames and, on the fourth, switches off the layout components of the panel and of
 * each button's star and portrait grids.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using st;
using UnityEngine.Events;

public class amRangerChallengeMode : UIModule
{
    /// <summary>
    /// Per panel, so each opening of the menu counts its own frames and the layout freeze in
    /// Update runs once when it reaches frame 4.
    /// </summary>
    private int frames = 0;

    /// <summary>
    /// Parent of every challenge button; Update gets its LayoutGroup and ContentSizeFitter on frame
    /// 4, so both components must be present. Each button also receives it as scrollRect.
    /// </summary>
    public RectTransform contentPanel;
    List<ChallengeDetails> challengeList;

	// Use this for initialization
	void Start () 
    {
        // The list comes from ArenaData.Instance when Start runs, so the arena data must already
        // be loaded by then.
        challengeList = ArenaData.Instance._arenaDetails.RangerChallenges;
        PopulateContentPanel();
	}
	
    void PopulateContentPanel()
    {
        // An empty list creates no buttons, and Update then only switches off the panel's own
        // layout components.
        foreach (ChallengeDetails challenge in challengeList)
        {
            GameObject buttonGo = st.Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amChallengeButton");
            amChallengeButton button = buttonGo.GetComponent<amChallengeButton>();
           
            //Setup Title
            button.Title.text = Strings.Instance.GetString(challenge.uniqueTitleStringID);

            //Setup backgrounds
            SetBackgroundImages(button, challenge);

            //Set portraits
            SetRangerPortrait(button, challenge);
            SetEnemyPortrait(button, challenge);

            //Setup IAP image
            if (!AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"))
            {
                // Without the purchase, the lock icon follows the challenge's own flag. With the
                // purchase, the else branch hides it for every challenge.
                button.Lock.enabled = challenge.isLockedBehindIAP;
            }
            else
            {
                button.Lock.enabled = false;
            }     

            //Setup Score
            ChallengeScore score = ArenaSaveLoad.GetChallengeScore(challenge.uniqueTitleStringID);
            // The score is loaded by the same title string ID that the launch closure later passes
            // to LaunchChallenge.
            button.Score.text = score.highScore.ToString();
            SetStars(button, score.numStars);

            //Set the launch action
            button.scrollRect = contentPanel;
            // Any listener the prefab already carries is cleared, so a click runs only the launch
            // closure added next.
            button.button.onClick.RemoveAllListeners();
            button.button.onClick.AddListener(MakeLaunchActionWithParam(challenge.uniqueTitleStringID));   
            

            // Passing false keeps the prefab's local position and scale instead of preserving its
            // world placement under the new parent.
            buttonGo.transform.SetParent(contentPanel, false);
            button.wasInited = true;
        }
    }

    void Update()
    {
        frames++;
        if (frames == 4)
        {
            // By the fourth frame the layout components have placed the buttons and grids;
            // switching them off leaves those positions fixed.
            contentPanel.GetComponent<LayoutGroup>().enabled = false;
            contentPanel.GetComponent<ContentSizeFitter>().enabled = false;

            for (int i = 0; i < contentPanel.childCount; i++)
            {
                Transform buttonChild = contentPanel.GetChild(i);
                // This relies on the button prefab's hierarchy path
                // child/CentralPanel/Score/Stars. If any of these names differ, Find returns null
                // and the next line throws.
                Transform starGrid = buttonChild.Find("child").Find("CentralPanel").Find("Score").Find("Stars");
                starGrid.GetComponent<LayoutGroup>().enabled = false;
                //portrait array 1
                Transform portraitGrid1 = buttonChild.GetComponent<amChallengeButton>().MultiBattleEnemyPortrait_1Row;
                portraitGrid1.GetComponent<LayoutGroup>().enabled = false;
                //portrait array 2
                Transform portraitGrid2 = buttonChild.GetComponent<amChallengeButton>().MultiBattleEnemyPortrait_2Row;
                portraitGrid2.GetComponent<LayoutGroup>().enabled = false;

               
            }
        }
    }

    private void SetBackgroundImages(amChallengeButton button, ChallengeDetails challenge)
    {
        // Only the first battle's environment supplies the background, so every challenge needs at
        // least one battle or this indexing throws.
        string envPrefab = "Textures/CanvasUI/Arena/EnvironmentBacks/" + challenge.battles[0].envPrefabName;
        Sprite backImage = st.Utils.LoadSprite(envPrefab);
        if (backImage == null)
        {
            Debug.LogError("No menu back for this environment : " + envPrefab);
            // When the sprite is missing, the error is logged and the prefab's default background
            // images stay in place.
            return;
        }
        else
        {
            button.BackgroundLeft.sprite = backImage;
            button.BackgroundRight.sprite = backImage;
        }
    }

    private void SetRangerPortrait(amChallengeButton button, ChallengeDetails challenge)
    {
        // The ranger count comes from the last battle; for example, 3 rangers there loads
        // rangers_3.
        int numRangers = challenge.battles[challenge.battles.Count - 1].rangers.Count;
        string rangerImageURL = "Textures/CanvasUI/Arena/ChallengePortraits/rangers_" + numRangers;
        Sprite rangerImage = st.Utils.LoadSprite(rangerImageURL);
        if (rangerImage == null)
        {
            Debug.LogError("No ranger portrait image for : " + rangerImageURL);
            return;
        }
        else
        {
            button.rangerPortrait.sprite = rangerImage;
        }
    }

    private void SetEnemyPortrait(amChallengeButton button, ChallengeDetails challenge)
    {
        // The extra portraits are hidden first, so the single-battle path below turns on only the
        // ones that apply.
        button.EnemyPortrat2.gameObject.SetActive(false);
        button.EnemyPortrat3.gameObject.SetActive(false);
        button.VivexPortrait.gameObject.SetActive(false);
        // With more than one battle, the large portrait gives way to a strip of small per-battle
        // portraits. A single battle hides both strip grids instead.
        if (challenge.battles.Count > 1)
        {
            button.enemyPortrait.enabled = false;

            SetMultipleEnemyPortraits(button, challenge);
            return;
        }

        button.MultiBattleEnemyPortrait_1Row.gameObject.SetActive(false);
        button.MultiBattleEnemyPortrait_2Row.gameObject.SetActive(false);
        ChallengeBattleDetails battle = challenge.battles[0];
        SetBattleEnemyPortraits(button, battle);
    }

    private void SetBattleEnemyPortraits(amChallengeButton button, ChallengeBattleDetails battle)
    {
        // The image key is the last boss's name if there are bosses. Otherwise it is the first
        // enemy plus the enemy count, so two enemies named e give enemy_e_2. With neither, the
        // fallback key is used.
        string numEnemies = "NoEnemyInBattle";
        if (battle.bosses.Count > 0)
        {
            numEnemies = battle.bosses[battle.bosses.Count - 1];
        }
        else if (battle.enemies.Count > 0)
        {
            numEnemies = battle.enemies[0] + "_" + battle.enemies.Count;
        }
        string enemyImageURL = "Textures/CanvasUI/Arena/ChallengePortraits/enemy_" + numEnemies;
        Sprite enemyImage = st.Utils.LoadSprite(enemyImageURL);
        if (enemyImage == null)
        {
            Debug.LogError("No enemy portrait image for : " + enemyImageURL);
        }
        // The sprite is assigned even when loading failed, after the error has been logged.
        button.enemyPortrait.sprite = enemyImage;

        // Further bosses are shown counting back from the end. With bosses A, B and C, the main
        // portrait shows C, the second shows B and the third shows A.
        if (battle.bosses.Count > 1)
        {
            button.EnemyPortrat2.gameObject.SetActive(true);
            numEnemies = battle.bosses[battle.bosses.Count - 2];
            enemyImageURL = "Textures/CanvasUI/Arena/ChallengePortraits/enemy_" + numEnemies;
            Sprite enemyImage2 = st.Utils.LoadSprite(enemyImageURL);
            if (enemyImage2 == null)
            {
                Debug.LogError("No enemy portrait image for : " + enemyImageURL);
            }
            button.EnemyPortrat2.sprite = enemyImage2;
        }

        if (battle.bosses.Count > 2)
        {
            button.EnemyPortrat3.gameObject.SetActive(true);
            numEnemies = battle.bosses[battle.bosses.Count - 3];
            enemyImageURL = "Textures/CanvasUI/Arena/ChallengePortraits/enemy_" + numEnemies;
            Sprite enemyImage3 = st.Utils.LoadSprite(enemyImageURL);
            if (enemyImage3 == null)
            {
                Debug.LogError("No enemy portrait image for : " + enemyImageURL);
            }
            button.EnemyPortrat3.sprite = enemyImage3;
        }


        // When a battle has both bosses and enemies, the enemy group appears in the extra
        // portrait, using the same name-and-count key as the no-boss case.
        if ((battle.bosses.Count > 0) && (battle.enemies.Count > 0))
        {
            button.VivexPortrait.gameObject.SetActive(true);
            numEnemies = battle.enemies[0] + "_" + battle.enemies.Count;
            enemyImageURL = "Textures/CanvasUI/Arena/ChallengePortraits/enemy_" + numEnemies;
            Sprite enemyImage4 = st.Utils.LoadSprite(enemyImageURL);
            button.VivexPortrait.sprite = enemyImage4;
        }
    }

    private void SetMultipleEnemyPortraits(amChallengeButton button, ChallengeDetails challenge)
    {
        button.enemyPortrait.enabled = false;

        RectTransform contentHolder = button.MultiBattleEnemyPortrait_1Row;
        
        // Challenges with four or more battles use the second grid, and those with two or three
        // use the first.
        if (challenge.battles.Count > 3) { contentHolder = button.MultiBattleEnemyPortrait_2Row; }

        for (int i = 0; i < challenge.battles.Count; i++)
        {
            Sprite enemyImage = GetSmallBattleEnemyPortraits(challenge.battles[i]);

            // Round images are numbered from 1, so the first battle loads round_number_1.
            string battleRoundURL = "Textures/CanvasUI/Arena/ChallengeRounds/round_number_" + (i + 1);
            Sprite battleRoundImage = st.Utils.LoadSprite(battleRoundURL);

            GameObject portraitGo = st.Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amChallengePortrait");

            portraitGo.transform.SetParent(contentHolder, false);
            amChallengePortrait challengePortrait = portraitGo.GetComponent<amChallengePortrait>();
            challengePortrait.portraitImage.sprite = enemyImage;
            challengePortrait.roundImage.sprite = battleRoundImage;
        }
    }

    
    /// <summary>
    /// This follows the same key rule as SetBattleEnemyPortraits, except that the enemy case uses
    /// the first enemy's name without a count and loads from the Portraits folder.
    /// </summary>
    private Sprite GetSmallBattleEnemyPortraits(ChallengeBattleDetails battle)
    {
        string numEnemies = "NoEnemyInBattle";
        if (battle.bosses.Count > 0)
        {
            numEnemies = battle.bosses[battle.bosses.Count - 1];
        }
        else if (battle.enemies.Count > 0)
        {
            numEnemies = battle.enemies[0];
        }
        string enemyImageURL = "Textures/CanvasUI/Arena/Portraits/enemy_" + numEnemies;
        Sprite enemyImage = st.Utils.LoadSprite(enemyImageURL);
        if (enemyImage == null)
        {
            Debug.LogError("No enemy portrait image for : " + enemyImageURL);
        }

        return enemyImage;
    }

    /// <summary>
    /// A score of three or more sets all three stars to gold. A score of 1 or 2 sets the first one
    /// or two stars to silver. A score of zero or below leaves the prefab's star sprites unchanged.
    /// </summary>
    private void SetStars(amChallengeButton button, int score)
    {
        int stars = (int)score;
        if (stars >= 3)
        {
            Sprite starGoldSprite = st.Utils.LoadSprite("Textures/CanvasUI/Arena/starGold");
            button.Star1.sprite = starGoldSprite;
            button.Star2.sprite = starGoldSprite;
            button.Star3.sprite = starGoldSprite;
        }
        else
        {
            
            Sprite starSilverSprite = st.Utils.LoadSprite("Textures/CanvasUI/Arena/starSilver");
            
            if (stars >= 1)
            {
                button.Star1.sprite = starSilverSprite;
            }
            if (stars >= 2)
            {
                button.Star2.sprite = starSilverSprite;
            }
            
        }
    }

    public UnityAction MakeLaunchActionWithParam(string uniqueTitleStringID)
    {
        // Each call makes a new delegate holding its own ID, so every button launches its own
        // challenge and not the loop's last value.
        return delegate () { LaunchChallenge(uniqueTitleStringID); };
    }

    void LaunchChallenge(string challengeName)
    {
        // The purchase is checked at click time, so the outcome follows the current purchase state
        // rather than the lock icon drawn when the buttons were built.
        if (!AppController.Instance.HasPurchasedIAP("UnlockAllChaptes") && ArenaData.Instance.GetChallenge(challengeName).isLockedBehindIAP)
        {
            AppController.Instance.LaunchIapUpsellWindow("UnlockAllChaptes", "ArenaChallenge");
            return;
        }

        AppController.Instance.TouchFeedback(true);
        Debug.Log("Called LaunchChallenge() with param : " + challengeName);

    	ArenaManager.Instance.StartChallenge(challengeName, null);
    }

    public override void ExitPanel()
    {
        // The navigation event is sent before the base class closes the panel.
        PR_Analytics.Instance.NavigationEvent(PR_Analytics.Instance.GetLastNavLocation());
        base.ExitPanel();
    }
}
