// The start: boots the game on the engine stand-in from its first scene, the log going to standard output, then plays
// the input steps it is given, as a finger, a key or the phone's OS would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LocalyticsUnity;
using PriveTec.Core;
using PriveTec.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game through EngineHost from the command line. urlsPrinted is the only state kept
/// between calls, and Frames advances it.
/// </summary>
public static class Program
{
    /// <summary>
    /// How many entries of EngineHost.OpenedUrls have already been echoed, so each opened URL is
    /// printed once, in the order it was opened.
    /// </summary>
    static int urlsPrinted;

    /// <summary>
    /// Returns 0 when every step ran. It returns 1 as soon as the main menu or an awaited scene
    /// isn't reached, a tap or swipe target or a message receiver isn't found, or a step is
    /// unknown.
    /// </summary>
    public static int Main(string[] args)
    {
        List<string> steps = new List<string>();
        string data = null, scene = null, language = null;
        int menuFrames = 120;
        // Each flag takes its values from the following arguments by advancing i. Every other
        // argument becomes a step, so flags and steps can be mixed, and a script's steps are
        // appended where --script stands.
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--frames": menuFrames = int.Parse(args[++i]); break;
                case "--data": data = Path.GetFullPath(args[++i]); break;
                case "--scene": scene = args[++i]; break;
                // --campaign consumes the next three arguments, in order, as AddCampaign's three
                // parameters.
                case "--campaign": Swrve.SwrveSDK.AddCampaign(args[++i], args[++i], args[++i]); break;
                case "--lang": language = args[++i]; break;
                // --inbox reads the campaign type name first, then the number, and skips both with
                // i += 2. For example, --inbox TYPE 5 adds one campaign of type TYPE with 5.
                case "--inbox": InboxCampaign.InboxCampaigns.Add(new InboxCampaign(int.Parse(args[i + 2]), (InboxCampaign.InboxCampaignType)Enum.Parse(typeof(InboxCampaign.InboxCampaignType), args[i + 1]))); i += 2; break;
                // Lines whose first non-blank character is # are dropped. The rest are split into
                // tokens where a quoted run counts as one token with its quotes trimmed, so the
                // line tap "Play Now" 2 gives tap, Play Now and 2.
                case "--script": steps.AddRange(File.ReadAllLines(args[++i]).Where(l => !l.TrimStart().StartsWith("#")).SelectMany(l => Regex.Matches(l, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')))); break;
                default: steps.Add(args[i]); break;
            }
        }

        // Reset receives the full data path, or null without --data, before scenes are registered
        // and the game boots.
        EngineHost.Reset(data);
        // This handler is hooked up before Boot, so scene loads during booting are logged with
        // their frame number too.
        SceneManager.sceneLoaded += (loaded, mode) => Console.WriteLine("[player] scene " + loaded.name + " loaded at frame " + Time.frameCount);
        StartScenes.Register();
        // The game's assembly is located through GameLoader's type and booted at
        // StartScenes.FirstScene.
        EngineHost.Boot(typeof(GameLoader).Assembly, StartScenes.FirstScene);
        // The profile-lookup server the installed-apps poller asks, at the address the remote config names.
        string lookupUrl;
        // When the key is missing, TryGetValue leaves lookupUrl null and Start still receives it.
        // The using declaration stops the server when Main returns, early returns included.
        ServiceContainer.GetService<IRemoteConfig>().TryGetValue(LocalyticsProperties.EndpointURLID, out lookupUrl);
        using ProfileLookup.ProfileLookupServer lookup = ProfileLookup.ProfileLookupServer.Start(lookupUrl);
        if (language != null)
        {
            // The console's command; the language is saved for the next run.
            PriveTec.UI.ConsoleView.ExecuteCommand("set_lang", language);
        }
        // Each of the four services is printed by its type name, or as none where the container
        // returns null.
        object[] services = { ServiceContainer.GetService<IRemoteConfig>(), ServiceContainer.GetService<IAppStoreHandler>(), ServiceContainer.GetService<ISwipeGateService>(), ServiceContainer.GetService<IDeepLinkSystem>() };
        Console.WriteLine("[player] services: " + string.Join(", ", services.Select(s => s == null ? "none" : s.GetType().Name)));

        // With --scene the named scene is loaded directly and given two frames. Otherwise the boot
        // has up to 3600 frames to reach MainMenu.
        if (scene != null)
        {
            SceneManager.LoadScene(scene);
            Frames(2);
        }
        else if (!Until(() => SceneManager.GetActiveScene().name == "MainMenu", 60 * 60))
        {
            Console.WriteLine("[player] the main menu was not reached");
            return 1;
        }
        // Without steps the run just idles for menuFrames frames, which is 120 unless --frames is
        // given.
        if (steps.Count == 0)
        {
            Frames(menuFrames);
        }
        else
        {
            // The menu fades in before it takes touches.
            Frames(70);
        }

        for (int i = 0; i < steps.Count; i++)
        {
            string step = steps[i];
            // The echo shows the step and as many following tokens as Arity gives. For tap that is
            // the name only; an optional count is not shown.
            Console.WriteLine("[player] > " + step + (Arity(step) > 0 ? " " + string.Join(" ", steps.Skip(i + 1).Take(Arity(step))) : ""));
            switch (step)
            {
                case "tap":
                    string tapped = steps[++i];
                    int count;
                    // The next token counts as the tap count only if it parses as an integer. So
                    // tap Play 3 taps three times, while tap Play wait 5 taps once and leaves wait
                    // as the next step.
                    if (i + 1 < steps.Count && int.TryParse(steps[i + 1], out count))
                    {
                        i++;
                    }
                    else
                    {
                        count = 1;
                    }
                    if (!Tap(tapped, count)) return 1;
                    break;
                case "swipe":
                    // swipe NAME DX DY drags one finger from the named object by the pixel offset,
                    // then skips the three tokens.
                    if (!Swipe(steps[i + 1], float.Parse(steps[i + 2]), float.Parse(steps[i + 3]))) return 1;
                    i += 3;
                    break;
                case "swipe2":
                    // Two fingers start at 45% and 55% of the width on the middle row (864 and
                    // 1056 on a 1920-wide screen) and move by the same offset.
                    Drag(new[] { new Vector2(Screen.width * 0.45f, Screen.height * 0.5f), new Vector2(Screen.width * 0.55f, Screen.height * 0.5f) }, new Vector2(float.Parse(steps[i + 1]), float.Parse(steps[i + 2])));
                    i += 2;
                    break;
                case "key":
                    // The name must be a KeyCode member, or Enum.Parse throws. The key is held for
                    // one frame, then released and followed by ten frames.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), steps[++i]);
                    EngineHost.KeyDown(key);
                    Frames(1);
                    EngineHost.KeyUp(key);
                    Frames(10);
                    break;
                case "wait":
                    Frames(int.Parse(steps[++i]));
                    break;
                case "until":
                    string target = steps[++i];
                    // Waits up to 7200 frames for the named scene, then thirty more before the
                    // next step.
                    if (!Until(() => SceneManager.GetActiveScene().name == target, 60 * 120))
                    {
                        Console.WriteLine("[player] the scene " + target + " was not reached");
                        return 1;
                    }
                    Frames(30);
                    break;
                case "message":
                    // message OBJECT METHOD ARG finds the object by name and calls METHOD on its
                    // scripts with ARG as a string.
                    GameObject receiver = GameObject.Find(steps[i + 1]);
                    if (receiver == null)
                    {
                        Console.WriteLine("[player] no object called " + steps[i + 1]);
                        return 1;
                    }
                    receiver.SendMessage(steps[i + 2], steps[i + 3]);
                    i += 3;
                    Frames(10);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    // A misspelt flag also ends here, since any unrecognised argument became a
                    // step.
                    Console.WriteLine("[player] unknown step " + step);
                    return 1;
            }
        }

        // The main-menu summary is printed only when the run ends on MainMenu.
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            PrintMainMenu();
        }
        // The engine writes the preferences when the app quits.
        PlayerPrefs.Save();
        Console.WriteLine("[player] done at frame " + Time.frameCount + " in scene " + SceneManager.GetActiveScene().name);
        return 0;
    }

    /// <summary>
    /// How many tokens follow a step. It is used only by the echo; the switch in Main advances i
    /// itself.
    /// </summary>
    static int Arity(string step)
    {
        switch (step)
        {
            case "tap": case "key": case "wait": case "until": return 1;
            case "swipe2": return 2;
            case "swipe": case "message": return 3;
            default: return 0;
        }
    }

    static void Frames(int n)
    {
        // Each frame is one EngineHost.Step followed by printing any URLs opened since the last
        // print.
        for (int i = 0; i < n; i++)
        {
            EngineHost.Step();
            for (; urlsPrinted < EngineHost.OpenedUrls.Count; urlsPrinted++)
            {
                Console.WriteLine("[player] URL opened: " + EngineHost.OpenedUrls[urlsPrinted]);
            }
        }
    }

    static bool Until(Func<bool> condition, int maxFrames)
    {
        // The condition is checked before each frame and once more at the end, so one met on the
        // last frame still returns true. A maxFrames of 0 checks just once.
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Frames(1);
        }
        return condition();
    }

    // The cameras the touch controller looks through, or every enabled camera.
    static IEnumerable<Camera> Cameras()
    {
        TouchController touches = UnityEngine.Object.FindObjectOfType<TouchController>();
        // Order matters here: ScreenPoint takes the first listed camera that shows a point, so the
        // touch controller's order wins over the scene's. Null, disabled and inactive cameras are
        // dropped.
        IEnumerable<Camera> cameras = touches != null && touches._orderedSceneCameras != null ? touches._orderedSceneCameras : UnityEngine.Object.FindObjectsOfType<Camera>();
        return cameras.Where(c => c != null && c.enabled && c.gameObject.activeInHierarchy);
    }

    // Where a finger touches an object: a UI rect's centre in pixels, or a collider's centre through the camera that shows it.
    static Vector2? ScreenPoint(GameObject go)
    {
        Vector3 point;
        // A RectTransform's world position is taken directly as pixels, which matches a
        // screen-space canvas.
        if (go.transform is RectTransform)
        {
            point = go.transform.position;
        }
        else
        {
            // Other objects need an enabled collider. Its centre is read from a box collider, or
            // otherwise as a sphere collider's, then moved into world space.
            Collider collider = go.GetComponent<Collider>();
            if (collider == null || !collider.enabled)
            {
                return null;
            }
            Vector3 centre = go.transform.TransformPoint(collider is BoxCollider ? ((BoxCollider)collider).center : ((SphereCollider)collider).center);
            // The first camera that shows the centre on screen decides the pixel point.
            Camera camera = Cameras().FirstOrDefault(c => OnScreen(c.WorldToScreenPoint(centre)));
            if (camera == null)
            {
                return null;
            }
            point = camera.WorldToScreenPoint(centre);
        }
        return OnScreen(point) ? new Vector2(point.x, point.y) : (Vector2?)null;
    }

    static bool OnScreen(Vector3 p)
    {
        // A z at or above zero puts the point in front of the camera. The screen's edges
        // themselves count as on screen.
        return p.z >= 0f && p.x >= 0f && p.y >= 0f && p.x <= Screen.width && p.y <= Screen.height;
    }

    // The active objects a finger can touch: interactable UI buttons, covered or not, and colliders on screen.
    static IEnumerable<GameObject> Tappables()
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            Button button = go.GetComponent<Button>();
            // Buttons must be interactable and other objects need a collider, and all must have an
            // on-screen point. So later calls of ScreenPoint(go).Value on these objects find a
            // point.
            if (ScreenPoint(go) != null && (button != null ? button.interactable : go.GetComponent<Collider>() != null))
            {
                yield return go;
            }
        }
    }

    // A button under another module's window.

    static bool Covered(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        // Objects without a Button are never covered. A button is covered when the event system's
        // button at its point is another one or none. Callers pass only tappables, whose point
        // exists.
        return button != null && EventSystem.ButtonAt(ScreenPoint(go).Value) != button;
    }

    // What the user sees on a tappable: its text, else its picture's name, else the look of a part on it (a symbol).
    static string Label(GameObject go)
    {
        // Text wins over picture, and picture over part. The part must be on a child, not on the
        // object itself, and its material must not be Default-Material. The material's name is
        // shown without its folder or " (Instance)".
        string text = go.GetComponentsInChildren<Text>().Select(t => t.text).FirstOrDefault(t => !string.IsNullOrEmpty(t));
        Image picture = go.GetComponentsInChildren<Image>().FirstOrDefault(i => i.sprite != null);
        Renderer part = go.GetComponentsInChildren<Renderer>().FirstOrDefault(r => r.gameObject != go && r.sharedMaterial != null && !r.sharedMaterial.name.StartsWith("Default-Material"));
        return text ?? (picture != null ? Path.GetFileName(picture.sprite.name) : part != null ? Path.GetFileName(part.sharedMaterial.name.Replace(" (Instance)", "")) : null);
    }

    // An object a finger can touch called NAME, or at the end of a path (Parent/Child), or showing NAME.
    static GameObject Find(string name)
    {
        // A plain NAME gives a one-part path that matches the object's own name.
        string[] path = name.Split('/');
        // A finger lands where a button shows even under another module's window (a tap outside that window). Of several,
        // an uncovered one, then the one nearest the middle, then the newest.
        GameObject found = Tappables().Reverse().OrderBy(Covered).ThenBy(go => Vector2.Distance(ScreenPoint(go).Value, new Vector2(Screen.width / 2f, Screen.height / 2f))).FirstOrDefault(go =>
        {
            Transform t = go.transform;
            // A label equal to the whole NAME matches first, so a button can be found by the words
            // it shows.
            if (Label(go) == name)
            {
                return true;
            }
            // Path parts are checked from the last one upward through the parents. So
            // Window/OKButton matches an OKButton whose parent is Window, whatever lies above it;
            // running out of parents fails the match.
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != path[i])
                {
                    return false;
                }
            }
            return true;
        });
        if (found == null)
        {
            Console.WriteLine("[player] nothing called " + name + " can be tapped");
        }
        return found;
    }

    static bool Tap(string name, int count)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            return false;
        }
        // The point is taken once, so every tap of a count lands on the same spot even if the
        // object moves.
        Vector2 point = ScreenPoint(go).Value;
        // Each tap is finger 0 down for one frame and up for one, then ten frames follow. A count
        // of 3 takes 16 frames.
        for (int i = 0; i < count; i++)
        {
            EngineHost.Touch(0, point, TouchPhase.Began);
            Frames(1);
            EngineHost.Touch(0, point, TouchPhase.Ended);
            Frames(1);
        }
        Frames(10);
        return true;
    }

    static bool Swipe(string name, float dx, float dy)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            return false;
        }
        Drag(new[] { ScreenPoint(go).Value }, new Vector2(dx, dy));
        return true;
    }

    // Fingers put down together, moved by the offset over ten frames, and lifted.
    static void Drag(Vector2[] starts, Vector2 offset)
    {
        const int moves = 10;
        Vector2 delta = offset / moves;
        // Frames f run from 0 to 11. At 0 the fingers go down at their starts with zero delta;
        // frames 1 to 10 move each finger by offset/10; at 11 they lift at start plus offset. With
        // offset (0,300) each move is 30 pixels. Every finger is updated before each frame, so
        // they move together.
        for (int f = 0; f <= moves + 1; f++)
        {
            for (int finger = 0; finger < starts.Length; finger++)
            {
                // Math.Min keeps the final position for the lift frame.
                Vector2 at = starts[finger] + delta * Math.Min(f, moves);
                TouchPhase phase = f == 0 ? TouchPhase.Began : f > moves ? TouchPhase.Ended : TouchPhase.Moved;
                EngineHost.Touch(finger, at, phase, f == 0 || f > moves ? new Vector2(0f, 0f) : delta);
            }
            Frames(1);
        }
        Frames(10);
    }

    static void Show()
    {
        Console.WriteLine("[player] scene: " + SceneManager.GetActiveScene().name);
        foreach (UIModule module in UnityEngine.Object.FindObjectsOfType<UIModule>())
        {
            // Its texts, and the pictures it shows (a star won, a portrait), in the order they are laid out.
            IEnumerable<string> texts = module.GetComponentsInChildren<Graphic>().Select(g => g is Text ? (string.IsNullOrEmpty(((Text)g).text) ? null : "\"" + ((Text)g).text + "\"") : g is Image && g.enabled && ((Image)g).sprite != null ? Path.GetFileName(((Image)g).sprite.name) : null).Where(t => t != null);
            // Each open UIModule is printed by name, followed by its quoted texts and picture
            // names.
            Console.WriteLine("[player] open: " + module.name + string.Concat(texts.Select(t => " " + t)));
        }
        // Only uncovered tappables are listed, each as parent/name with its label, any turn, and
        // its rounded pixel point.
        foreach (GameObject go in Tappables().Where(go => !Covered(go)))
        {
            Vector2 p = ScreenPoint(go).Value;
            string label = Label(go);
            // A part turned in the screen's plane (a swipe guide's bar) shows its angle.
            Vector3? axis = go.GetComponentsInChildren<Transform>().Select(t => (Vector3?)(t.rotation * new Vector3(1f, 0f, 0f))).FirstOrDefault(r => Math.Abs(r.Value.z) < 0.01f && Math.Abs(r.Value.y) > 0.01f);
            // Atan2 of the chosen axis gives the angle in degrees, rounded. An x axis of (0,1,0)
            // reads as turned 90 degrees. Axes with no tilt are skipped, so 0 and 180 never show.
            string turned = axis == null ? "" : " turned " + Mathf.RoundToInt((float)(Math.Atan2(axis.Value.y, axis.Value.x) * 180.0 / Math.PI)) + " degrees";
            Console.WriteLine("[player] tappable: " + (go.transform.parent != null ? go.transform.parent.name + "/" : "") + go.name + (label != null ? " \"" + label + "\"" : "") + turned + " at " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y));
        }
    }

    static void PrintMainMenu()
    {
        // Panels are listed in order of their initial position. Any sliding panel that is not a
        // PRSlidingPanel prints as arena.
        foreach (ISlidingPanel panel in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<ISlidingPanel>().OrderBy(p => p.GetInitialPosition()))
        {
            PRSlidingPanel chapter = panel as PRSlidingPanel;
            // A locked chapter adds "locked" and, for a premium one, its IAP name.
            string text = chapter == null ? "arena" : chapter.transform.Find("ChapterText").GetComponent<DynamicText>().text + (chapter.IsLocked() ? " (locked" + (chapter.IsPremium() ? ", " + chapter.GetPremiumIAPName() : "") + ")" : "");
            if (chapter != null)
            {
                // GetMenuIndex counts from 1, so 1 is subtracted to index the progress and score
                // arrays.
                int index = chapter.GetMenuIndex() - 1;
                bool[] reached = GameData.Instance.data.progress.chapters[index].hasBeenReached;
                // The reached flags are cut to the chapter's scene count from the app details and
                // shown as x or -. Three scenes with the first two reached print xx-.
                text += ", scenes reached " + string.Join("", reached.Take(GameData.Instance._appDetails.chapters[index].scenes.Count).Select(r => r ? "x" : "-"));
                // Prints the stars array's entries 1, 3 and 5, in that order.
                text += ", stars " + string.Join(" ", new[] { 1, 3, 5 }.Select(s => GameData.Instance.data.scores.chapters[index].stars[s]));
            }
            Console.WriteLine("[player] main menu panel: " + text);
        }
        // Button names are listed in their child order under the MenuButtons object.
        Transform buttons = UnityEngine.Object.FindObjectOfType<MenuButtons>().transform;
        Console.WriteLine("[player] main menu buttons: " + string.Join(", ", Enumerable.Range(0, buttons.childCount).Select(i => buttons.GetChild(i).name)));
    }
}
