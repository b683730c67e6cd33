/*
 * Checks the debug console and the file log against the test engine. A console prefab is built in
 * code and registered under the resource path that Resources.Load then finds. Typed lines are run
 * through the view's input field, and logged lines are read back from Log.txt in the per-test data
 * folder.
 */
using System.IO;
using System.Reflection;
using PriveTec.Logs;
using PriveTec.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ConsoleLogTests : EngineTest
{
    // The ConsoleUI prefab as GameLoader instantiates it: the view with its output, input and toggles.
    static void BuildConsolePrefab(GameObject prefab)
    {
        // Wire sets private serialized fields by name through reflection. If ConsoleView renames
        // one of these fields, GetField returns null and the SetValue call throws.
        ConsoleView view = prefab.AddComponent<ConsoleView>();
        Wire(view, "output", Child(prefab, "Output").AddComponent<Text>());
        Wire(view, "autofillPreview", Child(prefab, "Preview").AddComponent<Text>());
        Wire(view, "input", Child(prefab, "Input").AddComponent<InputField>());
        Wire(view, "showButton", Child(prefab, "Show"));
        Wire(view, "consoleView", Child(prefab, "View"));
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static void Wire(ConsoleView view, string field, object value)
    {
        typeof(ConsoleView).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, value);
    }

    [Fact]
    public void ConsoleRunsTypedCommandsEchoAndHelp()
    {
        EngineHost.RegisterPrefab("Prefabs/ConsoleUI", BuildConsolePrefab);
        // Resources.Load finds this path only because RegisterPrefab registered a builder for it
        // on the line above.
        GameObject ui = (GameObject)Object.Instantiate(Resources.Load("Prefabs/ConsoleUI"));
        ConsoleView view = ui.GetComponent<ConsoleView>();
        InputField input = ui.transform.Find("Input").GetComponent<InputField>();
        string[] given = null;
        // The handler receives the words after the command name: "give_xp 50 ranger" hands it {
        // "50", "ranger" }.
        ConsoleView.RegisterCommand("give_xp", args => given = args);

        // The lines run in order: a registered command, echo, help, and then "giv", which is no
        // command. For "giv" the test expects give_xp to be suggested.
        foreach (string line in new[] { "give_xp 50 ranger", "echo hello world", "help", "giv" })
        {
            input.text = line;
            view.ExecuteCommand();
        }

        string output = ui.transform.Find("Output").GetComponent<Text>().text;
        Assert.Equal(new[] { "50", "ranger" }, given);
        // ExecuteCommand empties the input field after running a line.
        Assert.Equal("", input.text);
        Assert.Contains("<b>hello world</b>", output);
        Assert.Contains("<b>give_xp</b>", output);
        Assert.Contains("<b>help</b>", output);
        Assert.Contains("'giv' is not a recognised command, did you mean give_xp.", output);
        // Echo also writes to the Unity log, which EngineHost.Log records with a "[Log] " prefix.
        Assert.Contains("[Log] Console: hello world", EngineHost.Log);
    }

    [Fact]
    public void FileSystemLogAppendsLoggedLinesToLogTxt()
    {
        // The file is seeded with an earlier line so the test can show that Initialize appends to
        // Log.txt rather than replacing it.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Log.txt"), "earlier run\n");

        FileSystemLog.Instance.Initialize();
        Debug.Log("hello");
        Debug.LogWarning("careful");

        // FileShare.ReadWrite lets this open succeed while the log may still hold the file open
        // for writing.
        using (StreamReader reader = new StreamReader(new FileStream(FileSystemLog.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            // lines[0] is the seeded line. Only the end of each logged line is compared, so
            // whatever the log writes before the level tag is not checked.
            string[] lines = reader.ReadToEnd().Split('\n');
            Assert.Equal("earlier run", lines[0]);
            Assert.EndsWith("[INFO] - hello", lines[1]);
            Assert.EndsWith("[WARNING] - careful", lines[2]);
        }
    }
}
