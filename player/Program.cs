// The start: boots the game on the engine stand-in from its first scene and steps frames, the log going to standard output.
using System;
using System.Linq;
using LocalyticsUnity;
using PriveTec.Core;
using PriveTec.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int at = Array.IndexOf(args, "--frames");
        int menuFrames = at >= 0 && at + 1 < args.Length ? int.Parse(args[at + 1]) : 120;

        EngineHost.Reset();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[player] scene " + scene.name + " loaded at frame " + Time.frameCount);
        StartScenes.Register();
        EngineHost.Boot(typeof(GameLoader).Assembly, StartScenes.FirstScene);
        object[] services = { ServiceContainer.GetService<IRemoteConfig>(), ServiceContainer.GetService<IAppStoreHandler>(), ServiceContainer.GetService<ISwipeGateService>(), ServiceContainer.GetService<IDeepLinkSystem>() };
        Console.WriteLine("[player] services: " + string.Join(", ", services.Select(s => s == null ? "none" : s.GetType().Name)));

        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 60 * 60))
        {
            Console.WriteLine("[player] the main menu was not reached");
            return 1;
        }
        EngineHost.Step(menuFrames);

        foreach (ISlidingPanel panel in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<ISlidingPanel>().OrderBy(p => p.GetInitialPosition()))
        {
            PRSlidingPanel chapter = panel as PRSlidingPanel;
            string text = chapter == null ? "arena" : chapter.transform.Find("ChapterText").GetComponent<DynamicText>().text + (chapter.IsLocked() ? " (locked" + (chapter.IsPremium() ? ", " + chapter.GetPremiumIAPName() : "") + ")" : "");
            Console.WriteLine("[player] main menu panel: " + text);
        }
        Transform buttons = UnityEngine.Object.FindObjectOfType<MenuButtons>().transform;
        Console.WriteLine("[player] main menu buttons: " + string.Join(", ", Enumerable.Range(0, buttons.childCount).Select(i => buttons.GetChild(i).name)));
        Console.WriteLine("[player] main menu up for " + menuFrames + " frames, done at frame " + Time.frameCount);
        return 0;
    }
}
