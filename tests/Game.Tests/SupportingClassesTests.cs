/*
 * Tests four supporting pieces, stepping the engine host frame by frame and, where needed,
 * relaunching it. The first selects French while offline with only an English bundle saved. It
 * checks that text and the no-internet dialog start in French and that the initial bundle
 * coroutine then falls back to English, leaving the saved config as it was. The others check that
 * finishing the third battle persists the next chapter and tags an event, that the store tab's
 * button reflects ownership, and that a heavy hit dims a health bar's fill.
 */
using System.Collections.Generic;
using System.Linq;
using LocalyticsUnity;
using PriveTec.Localisation.Services;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The classes the screens and the battle rest on: the language fallback, chapter progress, the store tab and the health bar.
public class SupportingClassesTests : EngineTest
{
    [Fact]
    public void WithoutASavedBundleForFrenchTheLanguageFallsBackToEnglishAndTextFollows()
    {
        // Single throws unless exactly one supported locale has the FR identifier, so a change to
        // the locale list fails here first.
        LocalisationService.Instance.CurrentLocale = LocalisationService.Instance.SupportedLocales.Single(l => l.UniqueIdentifier == "FR");
        // Offline, so the handler goes by the saved local config alone.
        EngineHost.InternetReachability = NetworkReachability.NotReachable;
        // Only English is in the saved config, so French has no bundle to load.
        AssetBundleConfigSaveLoad.SaveData(new Dictionary<Locale, AssetBundleConfigData>
        {
            { Locale.EN, new AssetBundleConfigData(Locale.EN, "http://127.0.0.1/en", 3, 0xAB) }
        });
        GameObject ui = new GameObject("ui");
        Text credits = ui.AddComponent<Text>();
        ui.AddComponent<TranslateUIText>()._translationPairs = new List<TranslationPair> { new TranslationPair { stringID = "U_STR_CREDITS", textScript = credits } };
        NoInternet dialog = new GameObject("dialog").AddComponent<NoInternet>();
        dialog.panel = dialog.transform;
        dialog.noInternetMessageText = dialog.gameObject.AddComponent<Text>();
        GameObject bundles = new GameObject("bundles");
        bundles.AddComponent<AssetBundleConfigHandler>();
        AssetBundleHandler handler = bundles.AddComponent<AssetBundleHandler>();
        // One step runs the components' start-up; the asserts below pin French before any bundle
        // loading begins.
        EngineHost.Step();

        Assert.Equal(Locale.FR, LocalisationManager.Instance.GetCurrentLocale());
        Assert.Equal("Crédits", credits.text);
        Assert.Equal("Pas de connexion Internet", dialog.noInternetMessageText.text);

        // The step does not start the coroutine, so it is started by hand and given two frames to
        // reach the fallback.
        handler.StartCoroutine(handler.LoadInitialLocalisedAssetBundleCoroutine());
        EngineHost.Step(2);

        Assert.Equal(Locale.EN, LocalisationManager.Instance.GetCurrentLocale());
        Assert.Equal("Credits", credits.text);
        AssetBundleConfigData saved = AssetBundleConfigHandler.Instance.GetConfig(Locale.EN, ConfigLocation.LOCAL);
        // Reading the local config back and comparing all three fields at once shows the fallback
        // left the saved English entry unchanged.
        Assert.Equal(("http://127.0.0.1/en", 3, 0xABu), (saved.url, saved.versionNumber, saved.crc));
    }

    [Fact]
    public void WinningTheThirdBattleFinishesTheChapterUnlocksTheNextSavesAndReports()
    {
        GameData.Instance._currentChapter = 1;
        GameData.Instance._currentScene = (int)GlobalVariables.BattleSceneIndexs.thirdBattle;
        new GameObject("arena").AddComponent<ArenaManager>();
        BattleScene battle = new GameObject("battle").AddComponent<BattleScene>();
        battle._progress = new BattleProgress();
        // The turn ends with one ranger still live, and the asserts below expect that to count as
        // a win.
        battle._rangers_live.Add(new GameObject("red"));

        battle.TurnComplete();
        // Relaunching before reading means progress comes from the saved game, not from memory.
        Relaunch();

        AppProgress progress = SaveLoad.GetSavedGame().progress;
        Assert.True(progress.HasReachedEndOfChapter(1));
        // Chapter 2 is open at scene 0, but its end is not reached; unlocking opens only its
        // start.
        Assert.True(progress.HasReached(2, 0));
        Assert.False(progress.HasReachedEndOfChapter(2));
        Assert.Contains(Localytics.TaggedEvents, e => e.Name == "progress.chapter.reached" && e.Attributes["Chapter Name"] == "2");
    }

    /// <summary>
    /// Each call builds a new tab hierarchy and returns the label text and whether the purchase
    /// button is clickable after one step.
    /// </summary>
    static (string, bool) StoreTab()
    {
        GameObject tab = new GameObject("StoreTab");
        GameObject panel = new GameObject("StorePanel");
        panel.transform.SetParent(tab.transform);
        Button button = new GameObject("PurchaseButton").AddComponent<Button>();
        button.transform.SetParent(panel.transform);
        Text label = new GameObject("Text").AddComponent<Text>();
        label.transform.SetParent(button.transform);
        new GameObject("RestoreButton");
        tab.AddComponent<PC_StoreTab>();
        EngineHost.Step();
        return (label.text, button.interactable);
    }

    [Fact]
    public void TheStoreTabSellsTheUnlockUntilTheTestMarksItOwned()
    {
        Assert.Equal(("Buy now", true), StoreTab());
        UnityPurchasing.MarkOwnedForTest("UnlockAllChaptes");
        // The second call, after the product is marked owned, shows the tab reading ownership
        // rather than any state from the first call.
        Assert.Equal(("Purchased", false), StoreTab());
    }

    [Fact]
    public void AKilledCharactersHealthBarDims()
    {
        GameObject enemy = new GameObject("vivex");
        BattleCharacter character = enemy.AddComponent<BattleCharacter>();
        GameObject bar = new GameObject("hpBar");
        GameObject fill = new GameObject("healthBar");
        fill.transform.SetParent(bar.transform);
        fill.AddComponent<Renderer>();
        // The fill must be a child named healthBar with a Renderer, because that child's material
        // is what the assert reads.
        bar.AddComponent<hpBar>().SetAssociatedCharacter(enemy);
        EngineHost.Step();

        character.Hit(1000f);
        EngineHost.Step();

        Assert.Equal(0.2f, fill.GetComponent<Renderer>().material.color.a);
    }
}
