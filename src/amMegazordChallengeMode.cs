/*
 * Builds the scrolling list of Megazord challenges and launches one when its button is clicked.
 * Start takes the challenge list from ArenaData, and PopulateContentPanel creates one
 * amChallengeButton per challenge. Each button gets its title, environment backgrounds, a shared
 * Megazord portrait and enemy portraits. A single battle shows one enemy group; several battles
 * show small per-round portraits in one row, or two rows past three battles. Each button also gets
 * its lock, saved high score, stars and the content rect it needs for visibility checks. On the
 * panel's fourth frame Update turns off the layout components, freezing the positions the layouts
 * computed before the buttons start hiding their contents on their fifth frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using st;

public class amMegazordChallengeMode : UIModule
{
    /// <summary>
    /// Per panel, so each open of this panel counts its own frames and the layout
    /// switch-off below fires once when it reaches frame 4.
    /// </summary>
    int frames = 0;

    [SerializeField]
    public RectTransform contentPanel;

    List<ChallengeDetails> challengeList;

    //----------------------------------------------------------------

    void Start()
    {
        // The list is used as ArenaData holds it; one button is built per entry, in list order.
        challengeList = ArenaData.Instance._arenaDetails.MegazordChallenges;


        PopulateContentPanel();
    }

    //----------------------------------------------------------------

    void PopulateContentPanel()
    {
        foreach(ChallengeDetails challenge in challengeList)
        {
            GameObject go = Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amChallengeButton");
            amChallengeButton button = go.GetComponent<amChallengeButton>();
            button.Title.text = Strings.Instance.GetString(challenge.uniqueTitleStringID);

            //Set background images
            SetBackgroundImages(button, challenge);

            //Set Ranger portrait
            SetRangerPortrait(button, challenge);

            //Set Enemy Portrait
            SetEnemyPortrait(button, challenge);

            //Set IAP Lock
            if ( !AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"))
            {
                // The lock follows the challenge's own flag unless the purchase is owned, in which
                // case it is always hidden.
                button.Lock.enabled = challenge.isLockedBehindIAP;
            }
            else
            {
                button.Lock.enabled = false;
            }

            //Set Score
            ChallengeScore score = ArenaSaveLoad.GetChallengeScore(challenge.uniqueTitleStringID);
            button.Score.text = score.highScore.ToString();

            //Set Stars
            SetStars(button, score.numStars);

            //Set ScrollRect
            button.scrollRect = contentPanel;

            button.button.onClick.RemoveAllListeners();
            // The closure captures this challenge's ID, so each button launches its own challenge.
            button.button.onClick.AddListener(MakeLaunchActionWithParam(challenge.uniqueTitleStringID));

            // Parenting with worldPositionStays false keeps the prefab's local layout values under
            // the content panel.
            go.transform.SetParent(contentPanel, false);

            // Set last, after scrollRect is assigned, because the button's Update reads scrollRect
            // only once this flag is true.
            button.wasInited = true;
        }
    }

    //----------------------------------------------------------------

	void Update ()
    {
        frames++;
        // Equality means this block runs on exactly one frame.
        if (frames == 4)
        {
            // Disables the list's layout and size fitter after the layouts have had frames to run,
            // so entries keep their positions from then on.
            contentPanel.GetComponent<LayoutGroup>().enabled = false;
            contentPanel.GetComponent<ContentSizeFitter>().enabled = false;

            for(int i = 0; i < contentPanel.childCount; i++)
            {
                Transform child = contentPanel.GetChild(i);

                //Disable star grid layout
                Transform starHolder = child.Find("child").Find("CentralPanel").Find("Score").Find("Stars");
                // Every child must have the child/CentralPanel/Score/Stars path, or Find returns
                // null here.
                starHolder.GetComponent<LayoutGroup>().enabled = false;

                //Disable MultiBattleEnemyPortrait_1Row grid layout
                Transform MultiBattleEnemyPortrait_1Row = child.GetComponent<amChallengeButton>().MultiBattleEnemyPortrait_1Row;
                MultiBattleEnemyPortrait_1Row.GetComponent<LayoutGroup>().enabled = false;

                //Disable MultiBattleEnemyPortrait_2Row grid layout
                Transform MultiBattleEnemyPortrait_2Row = child.GetComponent<amChallengeButton>().MultiBattleEnemyPortrait_2Row;
                MultiBattleEnemyPortrait_2Row.GetComponent<LayoutGroup>().enabled = false;

            }

        }
    }

    //----------------------------------------------------------------

    void SetBackgroundImages(amChallengeButton button, ChallengeDetails challenge)
    {
        // The background is chosen from the first battle's environment only.
        string battleThumbName = "Textures/CanvasUI/Arena/EnvironmentBacks/" + challenge.battles[0].envPrefabName;

        Sprite sprite = Utils.LoadSprite(battleThumbName);

        if( sprite == null )
        {
            Debug.LogError("No menu back for this environment : " + battleThumbName);
            // On a missing sprite both backgrounds keep what the prefab drew.
            return;
        }

        button.BackgroundLeft.sprite = sprite;
        button.BackgroundRight.sprite = sprite;
    }

    //----------------------------------------------------------------

    void SetRangerPortrait(amChallengeButton button, ChallengeDetails challenge)
    {
        // Every challenge in this mode uses the same Megazord portrait.
        string portraitName = "Textures/CanvasUI/Arena/ChallengePortraits/megazord";

        Sprite sprite = Utils.LoadSprite(portraitName);

        if (sprite == null)
        {
            Debug.LogError("No ranger portrait image for : " + portraitName);
            return;
        }

        button.rangerPortrait.sprite = sprite;
    }

    //----------------------------------------------------------------

    void SetEnemyPortrait(amChallengeButton button, ChallengeDetails challenge)
    {
        //set them to false at first and turn them on as needed
        button.EnemyPortrat2.gameObject.SetActive(false);
        // The extra boss and group slots start hidden, and the single-battle path turns on only
        // the ones it fills.
        button.EnemyPortrat3.gameObject.SetActive(false);
        button.VivexPortrait.gameObject.SetActive(false);

        //Multi Images
        if( challenge.battles.Count > 1 )
        {
            // Several battles switch to the per-round portrait panels and hide the single large
            // portrait.
            button.enemyPortrait.enabled = false;
            SetMultipleEnemyPortraits(button, challenge);
            return;
        }

        //If 1 battle, then no need for a multi battle panel
        button.MultiBattleEnemyPortrait_1Row.gameObject.SetActive(false);
        button.MultiBattleEnemyPortrait_2Row.gameObject.SetActive(false);

        //Single Image
        ChallengeBattleDetails battle = challenge.battles[0];
        SetBattleEnemyPortraits(button, battle);
    }

    //----------------------------------------------------------------

    void SetBattleEnemyPortraits( amChallengeButton button, ChallengeBattleDetails battle )
    {
        //get the boss and enemy names and counts
        string name = "NoEnemyInBattle";
        // The last boss wins over enemies. Without bosses, the first enemy name plus the enemy
        // count is used, so three "grunt" entries give "enemy_grunt_3". An empty battle uses
        // "NoEnemyInBattle".
        if (battle.bosses.Count > 0)
        {
            name = battle.bosses[battle.bosses.Count - 1];
        }
        else if (battle.enemies.Count > 0)
        {
            name = battle.enemies[0] + "_" + battle.enemies.Count;
        }

        //set their images
        string battleThumbName = "Textures/CanvasUI/Arena/ChallengePortraits/enemy_" + name;

        Sprite sprite = Utils.LoadSprite(battleThumbName);

        if (sprite == null)
        {
            Debug.LogError("No enemy portrait image for : " + battleThumbName);
        }

        button.enemyPortrait.sprite = sprite;

        //add the extra bosses
        if (battle.bosses.Count > 1)
        {
            // With bosses [A, B, C], the main portrait shows C, this slot B and the third slot A.
            button.EnemyPortrat2.gameObject.SetActive(true);
            //get the boss and enemy names and counts
            name = battle.bosses[battle.bosses.Count - 2];

            //set their images
            battleThumbName = "Textures/CanvasUI/Arena/ChallengePortraits/enemy_" + name;

            Sprite bosssprite = Utils.LoadSprite(battleThumbName);

            if (bosssprite == null)
            {
                Debug.LogError("No enemy portrait image for : " + battleThumbName);
            }

            button.EnemyPortrat2.sprite = bosssprite;
        }

        if (battle.bosses.Count > 2)
        {
            button.EnemyPortrat3.gameObject.SetActive(true);
            //get the boss and enemy names and counts
            name = battle.bosses[battle.bosses.Count - 3];

            //set their images
            battleThumbName = "Textures/CanvasUI/Arena/ChallengePortraits/enemy_" + name;
            Sprite bossespritething = Utils.LoadSprite(battleThumbName);

            if (bossespritething == null)
            {
                Debug.LogError("No enemy portrait image for : " + battleThumbName);
            }

            button.EnemyPortrat3.sprite = bossespritething;
        }

        // When a battle has both bosses and enemies, the enemy group is shown in an extra slot
        // using the same name-and-count form.
        if (battle.bosses.Count > 0 && battle.enemies.Count > 0)
        {
            button.VivexPortrait.gameObject.SetActive(true);
            //get the boss and enemy names and counts
            name = battle.enemies[0] + "_" + battle.enemies.Count;

            //set their images
            battleThumbName = "Textures/CanvasUI/Arena/ChallengePortraits/enemy_" + name;

            Sprite enemiesprite = Utils.LoadSprite(battleThumbName);

            button.VivexPortrait.sprite = enemiesprite;
        }
    }

    //----------------------------------------------------------------

    void SetMultipleEnemyPortraits( amChallengeButton button, ChallengeDetails challenge )
    {
        button.enemyPortrait.enabled = false;

        RectTransform parentTransform = button.MultiBattleEnemyPortrait_1Row;
        // Up to three battles use the one-row panel; four or more use the two-row panel.
        if (challenge.battles.Count > 3)
        {
            parentTransform = button.MultiBattleEnemyPortrait_2Row;
        }



        for ( int i = 0; i < challenge.battles.Count; ++i )
        {
            Sprite enemySprite = GetSmallBattleEnemyPortraits(challenge.battles[i]);
            // Round images are numbered from 1, one per battle in order.
            string imageName = "Textures/CanvasUI/Arena/ChallengeRounds/round_number_" + (i+1);

            Sprite roundImage = Utils.LoadSprite(imageName);


            GameObject go = Utils.Instantiate("Prefabs/CanvasUI/Arena/Menu/amChallengePortrait");

            go.transform.SetParent(parentTransform, false);

            amChallengePortrait script = go.GetComponent<amChallengePortrait>();

            script.portraitImage.sprite = enemySprite;
            script.roundImage.sprite = roundImage;


        }

    }
    //----------------------------------------------------------------

    Sprite GetSmallBattleEnemyPortraits( ChallengeBattleDetails battle )
    {
        //get the boss and enemy names and counts
        string name = "NoEnemyInBattle";
        // Same choice as the large portrait, but enemies are named without their count and loaded
        // from the Portraits folder.
        if (battle.bosses.Count > 0)
        {
            name = battle.bosses[battle.bosses.Count - 1];
        }
        else if (battle.enemies.Count > 0)
        {
            name = battle.enemies[0];
        }

        //set their images
        //Small Portraits
        string battleThumbName = "Textures/CanvasUI/Arena/Portraits/enemy_" + name;

        Sprite sprite = Utils.LoadSprite(battleThumbName);

        if (sprite == null)
        {
            Debug.LogError("No enemy portrait image for : " + battleThumbName);
        }

        return sprite;

    }
    //----------------------------------------------------------------

    void SetStars(amChallengeButton button, int score)
    {
        int stars = score;

        // Three or more stars turns all three gold. Fewer turns the first one or two silver and
        // leaves the rest as the prefab drew them.
        if (stars >= 3)
        {
            Sprite sprite = st.Utils.LoadSprite("Textures/CanvasUI/Arena/starGold");
            button.Star1.sprite = sprite;
            button.Star2.sprite = sprite;
            button.Star3.sprite = sprite;
        }
        else
        {
            Sprite sprite = st.Utils.LoadSprite("Textures/CanvasUI/Arena/starSilver");
            if (stars >= 1) button.Star1.sprite = sprite;
            if (stars >= 2) button.Star2.sprite = sprite;
        }
    }

    //----------------------------------------------------------------

    public UnityAction MakeLaunchActionWithParam(string uniqueTitleStringID)
    {
        // Returns a click handler bound to one challenge ID.
        return () => LaunchChallenge(uniqueTitleStringID);
    }

    //----------------------------------------------------------------

    void LaunchChallenge(string challengeName)
    {
        // Checked again at click time, so a locked challenge opens the upsell instead of starting.
        if (!AppController.Instance.HasPurchasedIAP("UnlockAllChaptes") &&
            ArenaData.Instance.GetChallenge(challengeName).isLockedBehindIAP)
        {
            AppController.Instance.LaunchIapUpsellWindow("UnlockAllChaptes", "ArenaChallenge");
            return;
        }

        AppController.Instance.TouchFeedback(true);
        Debug.Log("Called LaunchChallenge() with param : " + challengeName);

        // Passes null for the team, since this mode has no ranger selection step.
        ArenaManager.Instance.StartChallenge(challengeName, null);
    }

    //--------------------------------------------------------------------------

    public override void ExitPanel()
    {
        // Records the navigation event before the base class closes the panel.
        PR_Analytics.Instance.NavigationEvent(PR_Analytics.Instance.GetLastNavLocation());
        base.ExitPanel();
    }
}
