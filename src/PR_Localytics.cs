/*
 * Sends gameplay, navigation, purchase and advert analytics to Localytics through one lazily
 * created shared instance. Public event methods build string attribute dictionaries and hand them
 * to SendLocalyticsEvent or SendLocalyticsScreen. On first use, those two methods run
 * InitLocalyticsSettings, which pushes saved progress counters, the install-store attribute and
 * custom dimensions. Several events also keep running counters in PlayerPrefs and copy each new
 * count to an application-scope profile attribute. Every tag, attribute or dimension call is
 * followed at once by Localytics.Upload. Attack and training move names come from GetMoveName,
 * which reads the current BattleScene, so its callers check that a battle scene exists first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;


using LocalyticsUnity;
#pragma warning disable 0618
/// <summary>
/// Plain class rather than a MonoBehaviour, so the Instance getter creates it with new on first
/// access and keeps that one object for the rest of the session.
/// </summary>
public class PR_Localytics
{
    static PR_Localytics _instance = null;

    /// <summary>
    /// Stays false until InitLocalyticsSettings reaches its last line. Only the two Send methods
    /// check it, so the profile and dimension setters called directly, such as
    /// SetPricingPayloadDimension, do not trigger setup.
    /// </summary>
    bool _hasBeenInited = false;
    /// <summary>
    /// Slot numbers of the custom dimensions this class writes: purchase type (Free or
    /// IAP_Unlocked) in slot 0, the base64 pricing payload in 17 and the language in 18.
    /// </summary>
    int _purchaseTypeDimensionID = 0;
    int _pricingPayloadDimensionID = 17;
    int _languageDimensionID = 18;

    /// <summary>
    /// Values written to the organization-scope install attribute, one for each store build.
    /// </summary>
    int _orgLevelAppID_Apple = 0;
    int _orgLevelAppID_GoolglePlay = 1;
    int _orgLevelAppID_Amazon = 2;

    string _orgLevelAttributeName = "com.renbetec.installed";

    public static PR_Localytics Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PR_Localytics();
            }
            return _instance;
        }
    }

    #region INIT

    /// <summary>
    /// Rebuilds the profile from local state before the first event of a session is tagged. It
    /// reads the unlock purchase and the four PlayerPrefs counters, each 0 when unset, so a
    /// returning player's profile matches their saved progress.
    /// </summary>
    void InitLocalyticsSettings()
    {
        string purhcaseType = "Free";
        if (AppController.Instance.HasPurchasedIAP("UnlockAllChaptes"))
        {
            purhcaseType = "IAP_Unlocked";
        }

        SetLocalyticsProfile("NumberOfChaptersFinished", PlayerPrefs.GetInt("NumberOfChaptersFinished", 0));
        SetLocalyticsProfile("NumberOfScenesFinished", PlayerPrefs.GetInt("NumberOfScenesFinished", 0));
        SetLocalyticsProfile("NumberOfBattesWon", PlayerPrefs.GetInt("NumberOfBattesWon", 0));
        SetLocalyticsProfile("NumberOfChallengesStarted", PlayerPrefs.GetInt("NumberOfChallengesStarted", 0));

        int usingStoreId = _orgLevelAppID_Apple;//this value is overwritten when amazon or android are in use

        // The Google Play value replaces the Apple value, and a bundle identifier containing the
        // lowercase substring amazon then switches it to the Amazon value. For example, an
        // identifier ending in .amazon stores 2.
        usingStoreId = _orgLevelAppID_GoolglePlay;
        string bundleId = Application.identifier.ToString();
        if (bundleId.Contains("amazon")) { usingStoreId = _orgLevelAppID_Amazon; }

        SetLocalyticsProfile_OrgLevel(_orgLevelAttributeName, usingStoreId);

        SetLocalyticsCustomDimension(_purchaseTypeDimensionID, purhcaseType);
        // The language dimension is always written as en here.
        SetLocalyticsCustomDimension(_languageDimensionID, "en");
      
        // Set only after every call above has returned, so if any of them throws, the next event
        // runs the whole setup again.
        _hasBeenInited = true;
    }

    /// <summary>
    /// Organization scope shares the attribute across the organization's apps, unlike the
    /// application-scope setter below.
    /// </summary>
    void SetLocalyticsProfile_OrgLevel(string attributeName, long attributeValue)
    {
        Localytics.SetProfileAttribute(attributeName, attributeValue, Localytics.ProfileScope.Organization);
        Localytics.Upload();
    }

    void SetLocalyticsProfile(string attributeName, long attributeValue) 
    {
        Localytics.SetProfileAttribute(attributeName, attributeValue, Localytics.ProfileScope.Application);
        Localytics.Upload();
    }

    void SetLocalyticsCustomDimension(int customDimensionID, string value) 
    {
        Localytics.SetCustomDimension(customDimensionID, value);
        Localytics.Upload();
    }

    /// <summary>
    /// customerValueIncrease goes to Localytics as customer value. Purchase success passes 400,
    /// failed purchases, restores and advert views pass 1, and the other events pass the default 0.
    /// </summary>
    void SendLocalyticsEvent(string eventName, Dictionary<string,string> attributes = null, long customerValueIncrease = 0)
    {
        if (!_hasBeenInited) { InitLocalyticsSettings(); }
        Localytics.TagEvent(eventName, attributes, customerValueIncrease);
        Localytics.Upload();
    }

    void SendLocalyticsScreen(string place) 
    {
        if (!_hasBeenInited) { InitLocalyticsSettings(); }
        Localytics.TagScreen(place);
        Localytics.Upload();
    }

    #endregion

    #region Navigation

    public void NavigationEvent(string place)
    {
        SendLocalyticsScreen(place);
    }

    public void BookshelfShown()
    {
        SendLocalyticsEvent("crosssell.bookshelf.shown");
    }

    #endregion

    #region IAP 
    
    /// <summary>
    /// Each purchase event carries the SKU as its only attribute, so reports can split attempts by
    /// product.
    /// </summary>
    public void PuchaseAttemptStarted(string sku)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("sku", sku);
        SendLocalyticsEvent("upsell.purchase.buy_button_pressed", attributes);
    }

    public void PuchaseAttemptCouldNotStart()
    {
        SendLocalyticsEvent("upsell.purchase.could_not_start");
    }

    public void PuchaseAttemptCancelled(string sku)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("sku", sku);
        SendLocalyticsEvent("upsell.purchase.cancelled", attributes);
    }

    /// <summary>
    /// Tags the success with customer value 400 and switches the purchase-type dimension to
    /// IAP_Unlocked. It then sends a second event timing the gap from the saved DateInitialized
    /// string to now, or an error event when that key was never saved.
    /// </summary>
    public void PuchaseAttemptSucceeded(string sku)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("sku", sku);
        SendLocalyticsEvent("upsell.purchase.succeeded", attributes, 400);

        SetLocalyticsCustomDimension(_purchaseTypeDimensionID, "IAP_Unlocked");

        if (PlayerPrefs.HasKey("DateInitialized"))
        {
            // Convert.ToDateTime parses with the current culture and throws FormatException on a
            // string it cannot read, which stops the timing event from being sent.
            System.DateTime previousDate = System.Convert.ToDateTime(PlayerPrefs.GetString("DateInitialized"));
            float daysSinceInstall = GetDaysSince(previousDate);
            float minutesSinceInstall = GetMinutesSince(previousDate);

            Dictionary<string, string> attributes1 = new Dictionary<string, string>();
            attributes1.Add("sku", sku);
            attributes1.Add("minutes since install", minutesSinceInstall.ToString());
            attributes1.Add("days since install", daysSinceInstall.ToString());
            // Worked case: 1.3 days gives 5.2 quarters, ceiling 6 and floor 5, so the bucket reads
            // "1.5 - 1.25".
            attributes1.Add("quarter days since install", SegmentIntToString_quarterIncrements(daysSinceInstall));

            SendLocalyticsEvent("upsell.purchase.time_since_install_before_purchase", attributes1);
        }
        else 
        {
            SendLocalyticsEvent("upsell.purchase.error.no_install_time_set_before_purchase_succeed");
        }
    }

    /// <summary>
    /// Wraps the payload as the value of key "0" in a one-field JSON object, then stores the UTF-8
    /// bytes base64-encoded in dimension 17. For example, payload abc becomes { "0" : "abc" }
    /// before encoding.
    /// </summary>
    public void SetPricingPayloadDimension(string payload)
    {
        string jsonString = "{ \"0\" : \"" + payload + "\" }";
        Debug.Log("&&&& " + jsonString);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(jsonString);

        SetLocalyticsCustomDimension(_pricingPayloadDimensionID, System.Convert.ToBase64String(bytes));
    }

    /// <summary>
    /// Returns the quarter-day interval around the value, written upper bound first. An exact
    /// multiple such as 2.25 gives "2.25 - 2.25".
    /// </summary>
    string SegmentIntToString_quarterIncrements(float valueIn)
    {
        float valueRoundedUp = Mathf.Ceil(valueIn * 4) /4;
        float valueRoundedDown = Mathf.Floor(valueIn * 4 ) / 4;
        return valueRoundedUp.ToString() + " - " + valueRoundedDown.ToString();
    }

    /// <summary>
    /// Uses local DateTime.Now and returns fractional days, so 36 hours gives 1.5.
    /// </summary>
    float GetDaysSince(System.DateTime previousTime)
    {
        return (float)System.DateTime.Now.Subtract(previousTime).TotalDays;
    }

    float GetMinutesSince(System.DateTime previousTime)
    {
        return (float)System.DateTime.Now.Subtract(previousTime).TotalMinutes;
    }


    public void PuchaseAttemptFailed(string sku, string failReason)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("sku", sku);
        attributes.Add("reason", failReason);
        SendLocalyticsEvent("upsell.purchase.failed", attributes,1);
    }

    public void PuchaseAttemptRestore(string result) 
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("result", result);
        SendLocalyticsEvent("upsell.purchase.restore", attributes,1);
    }
    #endregion

    #region Advert stuff

    public void AdvertNotShownSoCanShowMessageEvent(string advertZone)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Zone", advertZone);
        SendLocalyticsEvent("messaging.advert_not_shown", attributes);
    }
    /// <summary>
    /// Counts every advert shown across sessions in PlayerPrefs and sends the new running total, so
    /// the first advert ever shown reports Advert num 1.
    /// </summary>
    public void AdvertShownEvent(string advertZone)
    {
        int advertShownSoFarNum = PlayerPrefs.GetInt("advert.shown.num", 0);
        advertShownSoFarNum += 1;
        PlayerPrefs.SetInt("advert.shown.num", advertShownSoFarNum);

        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Zone", advertZone);
        attributes.Add("Advert num", advertShownSoFarNum.ToString());
        SendLocalyticsEvent("advert.shown", attributes,1);
    }


    /// <summary>
    /// The source screen is read from AppController.UpsellPathForAnalytics at call time rather than
    /// passed in.
    /// </summary>
    public void UpsellShownEvent(string actionTaken)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        string upsellSource = AppController.Instance.UpsellPathForAnalytics;
        attributes.Add("Shown From", upsellSource);
        attributes.Add("Action Taken On Screen", actionTaken);
        SendLocalyticsEvent("upsell.upsellwindowshown", attributes);
    }

    /// <summary>
    /// Both branches send the same attributes; the event name tells gates shown before a purchase
    /// apart from all other gates.
    /// </summary>
    public void ParenGateEvent(bool wasPassed, int attemptsTaken, bool wasForIAP)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Was Passed", wasPassed.ToString());
        attributes.Add("Attempts Made", attemptsTaken.ToString());
        if (wasForIAP)
        {
            SendLocalyticsEvent("parentgate.shown_iap", attributes);
        }
        else
        {
            SendLocalyticsEvent("parentgate.shown", attributes);
        }
    }

    #endregion

    #region Vanity events

    /// <summary>
    /// Score and difficulty are scaled by 10 and rounded to whole numbers, so a score of 0.73 is
    /// sent as 7. The minigame name becomes part of the event name.
    /// </summary>
    public void MiniGameFinishedEvent(string minigameName, float score, float difficulty)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        int x10ScoreRange = Mathf.RoundToInt(score * 10);
        attributes.Add("Score", x10ScoreRange.ToString());

        int x10DiffScale = Mathf.RoundToInt(difficulty * 10);
        attributes.Add("Difficulty", x10DiffScale.ToString());

        SendLocalyticsEvent("Minigames_" + minigameName, attributes);
    }

    public void LevelUpEvent(string rangerName, int level)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Ranger Name", rangerName);
        attributes.Add("Level", level.ToString());
        SendLocalyticsEvent("vanity.level.up", attributes);
    }

    public void StarAwardedEvent()
    {
        SendLocalyticsEvent("vanity.star.awarded");
    }

    /// <summary>
    /// Battles are named chapterN_sceneM, so chapter 2 scene 3 gives chapter2_scene3. The score is
    /// bucketed to tenths by SegmentIntToString_0to1.
    /// </summary>
    public void BattleWonEvent(float score, int starsWon, int chapter, int scene)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        string battleName = "chapter" + chapter + "_scene" + scene;
        attributes.Add("Battle Name", battleName);
        attributes.Add("Score", SegmentIntToString_0to1(score));
        attributes.Add("Stars Won", starsWon.ToString());
        SendLocalyticsEvent("vanity.battle.won", attributes);

        // Uses the same key that InitLocalyticsSettings reads, so the profile value carries over
        // between sessions. Each call adds one, so winning the same battle again counts again.
        int numberOfBattesWon = PlayerPrefs.GetInt("NumberOfBattesWon", 0);
        numberOfBattesWon += 1;
        PlayerPrefs.SetInt("NumberOfBattesWon", numberOfBattesWon);
        SetLocalyticsProfile("NumberOfBattesWon", numberOfBattesWon);
    }

    public void BattleLostEvent(int chapter, int scene)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        string battleName = "chapter" + chapter + "_scene" + scene;
        attributes.Add("Battle Name", battleName);
        SendLocalyticsEvent("vanity.battle.lost", attributes);
    }

    public void SceneReachedEvent(int chapter, int scene)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        string sceneName = "chapter" + chapter + "_scene" + scene;
        attributes.Add("Scene Name", sceneName);
        SendLocalyticsEvent("progress.scene.reached", attributes);

        int numberOfScenesFinished = PlayerPrefs.GetInt("NumberOfScenesFinished", 0);
        numberOfScenesFinished += 1;
        PlayerPrefs.SetInt("NumberOfScenesFinished", numberOfScenesFinished);
        SetLocalyticsProfile("NumberOfScenesFinished", numberOfScenesFinished);

        // Scene 0 counts as entering a chapter, so chapter 3 scene 0 sends both progress events
        // and raises both counters.
        if (scene == 0) { ChapterReachedEvent(chapter); }
    }

    /// <summary>
    /// Reached only from SceneReachedEvent. It adds one to the NumberOfChaptersFinished counter
    /// every time a chapter's scene 0 is reported.
    /// </summary>
    void ChapterReachedEvent(int chapter)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Chapter Name", chapter.ToString());
        SendLocalyticsEvent("progress.chapter.reached", attributes);

        int numberOfChaptersFinished = PlayerPrefs.GetInt("NumberOfChaptersFinished", 0);
        numberOfChaptersFinished += 1;
        PlayerPrefs.SetInt("NumberOfChaptersFinished", numberOfChaptersFinished);
        SetLocalyticsProfile("NumberOfChaptersFinished", numberOfChaptersFinished);
    }

    public void EnemyKOEvent(string enemyName)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Enemy Name", enemyName);
        SendLocalyticsEvent("vanity.enemy.ko", attributes);
    }

    public void RangerKOEvent(string rangerName)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Ranger Name", rangerName);
        SendLocalyticsEvent("vanity.ranger.ko", attributes);
    }

    public void AttackEvent(int moveType)
    {
        // Returns without sending when no battle scene exists, because GetMoveName and the ranger
        // lookups below read BattleScene.Instance.
        if (BattleScene.Instance == null) { return; }
  
        string moveName = GetMoveName(moveType);

        // With a combo selected, an extra combo event is sent, and the combo name also replaces
        // moveName in the regular attack event below. Move type 0 gives ComboSaber; any other type
        // gives ComboBlaster.
        if (BattleScene.Instance.IsComboSelected())
        {
            Dictionary<string, string> attributes1 = new Dictionary<string, string>();
            attributes1.Add("Ranger 1 Name", BattleScene.Instance.GetComboRanger1().name);
            attributes1.Add("Ranger 2 Name", BattleScene.Instance.GetComboRanger2().name);
            moveName = "ComboBlaster";
            if(moveType == 0) {
                moveName = "ComboSaber";
            }
            attributes1.Add("Move Used", moveName);
            SendLocalyticsEvent("vanity.ranger.comboattack", attributes1);
        }

        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Ranger Name", BattleScene.Instance.GetChosenRanger().name);
        attributes.Add("Move Used", moveName);
        SendLocalyticsEvent("vanity.ranger.attack", attributes);
    }

    public void ChallengeStartedEvent(string challengeName)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Challenge Name", challengeName);
        SendLocalyticsEvent("progress.challenge.started", attributes);

        int numberOfChallengesStarted = PlayerPrefs.GetInt("NumberOfChallengesStarted", 0);
        numberOfChallengesStarted += 1;
        PlayerPrefs.SetInt("NumberOfChallengesStarted", numberOfChallengesStarted);
        SetLocalyticsProfile("NumberOfChallengesStarted", numberOfChallengesStarted);
    }

    public void ChallengeFailedEvent(string challengeName, int roundNumber)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Challenge Name", challengeName);
        attributes.Add("Round Number", roundNumber.ToString());
        SendLocalyticsEvent("progress.challenge.failed", attributes);
    }

    public void ChallengeRoundCompletedEvent(string challengeName, float score, int starsWon, int roundNumber)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Challenge Name", challengeName);
        attributes.Add("Score", SegmentIntToString_0to1(score));
        attributes.Add("Stars Won", starsWon.ToString());
        attributes.Add("Round Number", roundNumber.ToString());
        SendLocalyticsEvent("progress.challenge.completed", attributes);
    }

    public void TrainingStartedEvent()
    {
        SendLocalyticsEvent("progress.training.started");
    }

    public void TrainingMoveEvent(int moveType)
    {
        if (BattleScene.Instance == null) { return; }

        string moveName;
        // In combo mode the name comes from ComboMoveEvent, which also sends its own
        // STAnalyticsEvent; otherwise GetMoveName maps the type.
        if (BattleScene.Instance.IsComboSelected())
        {
            moveName = ComboMoveEvent(moveType);
        }
        else 
        {
            moveName = GetMoveName(moveType);
        }
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Ranger Name", BattleScene.Instance.GetChosenRanger().name);
        attributes.Add("Move Used", moveName.ToString());
        SendLocalyticsEvent("vanity.training.move", attributes);
    }

    public void ArenaRangerPickEvent(string rangerName, bool isTraining)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Ranger Name", rangerName);
        string challTrain = isTraining ? "Training" : "Challenge";
        attributes.Add("Mode", challTrain);
        SendLocalyticsEvent("vanity.ranger.pick", attributes);
    }

    public void TrainingEnemyPickEvent(string enemyName)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("Enemy Name",enemyName);
        SendLocalyticsEvent("vanity.training.enemypick", attributes);
    }

    #endregion

    /// <summary>
    /// Tenth-wide bucket, upper bound first: a score of 0.73 gives 7.3, ceiling 8 and floor 7, so
    /// the bucket reads "0.8 - 0.7".
    /// </summary>
    string SegmentIntToString_0to1(float valueIn)
    {
        float valueRoundedUp = Mathf.Ceil(valueIn * 10) / 10;
        float valueRoundedDown = Mathf.Floor(valueIn * 10) / 10;
        return valueRoundedUp.ToString() + " - " + valueRoundedDown.ToString();
    }

    /// <summary>
    /// Sends a separate STAnalyticsEvent through a second analytics API and returns the combo move
    /// name, ComboSaber for type 0 and ComboBlaster otherwise. It returns an empty string when
    /// there is no battle scene.
    /// </summary>
    string ComboMoveEvent(int moveType)
    {
        if (BattleScene.Instance == null) { return string.Empty; }

        STAnalyticsEvent e = new STAnalyticsEvent("PowerRangers.TrainingComboAttackUsed");
        e.Add("ranger_1", BattleScene.Instance.GetComboRanger1().name);
        e.Add("ranger_2", BattleScene.Instance.GetComboRanger2().name);

        string moveUsedName = "ComboBlaster";
        if (moveType == 0) { moveUsedName = "ComboSaber"; }

        e.Add("moveUsed", moveUsedName);
        e.Send();

        return moveUsedName;
    }

    /// <summary>
    /// Maps 0 to 3 to punch, kick, blaster and saber. Any other value returns NoNameSaved at once,
    /// before BattleScene is read, but for 0 to 3 BattleScene.Instance must be non-null.
    /// </summary>
    string GetMoveName(int moveType)
    {
        string moveName = "NoNameSaved";

        switch (moveType)
        {
            case 0:
                moveName = "punch";
                break;
            case 1:
                moveName = "kick";
                break;
            case 2:
                moveName = "blaster";
                break;
            case 3:
                moveName = "saber";
                break;
            default:
                return moveName;
        }

        // In megazord battles the same slots become megazord moves. Slots 2 and 3 also depend on
        // the chosen ranger's object name: slot 2 gives megaBlaster only for megazord_PR and
        // megaSaber for any other name.
        if (BattleScene.Instance.IsMegazordBattle())
        {
            //if its a megazord set the megezord name
            //megaKick, megaShoulder, megaBlaster/Saber, megaDrill/megaClaw
            if (moveType == 0) { moveName = "megaKick"; }
            else if (moveType == 1) { moveName = "megaShoulder"; }
            else if (moveType == 2)
            {
                if (BattleScene.Instance.GetChosenRanger().name == "megazord_PR")
                { moveName = "megaBlaster"; }
                else { moveName = "megaSaber"; }
            }
            else if (moveType == 3)
            {
                if (BattleScene.Instance.GetChosenRanger().name == "megazord_ST")
                { moveName = "megaDrill"; }
                else { moveName = "megaClaw"; }
            }
        }
        return moveName;
    }
}
#pragma warning restore 0618
