using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The parents' gate and centre, the upsell and the purchase path, from the main menu.
public class ParentsTests : EngineTest
{
    static void ToMainMenu()
    {
        StartTests.Boot();
        Assert.True(EngineHost.RunUntil(() => StartTests.On("MainMenu"), 600));
        // The screen fader gives touches back when the menu has faded in.
        EngineHost.Step(90);
    }

    static T Open<T>() where T : UIModule
    {
        return Object.FindObjectsOfType<T>().FirstOrDefault(m => m.GetType() == typeof(T));
    }

    static string Message()
    {
        MessageBox box = Open<MessageBox>();
        return box == null ? null : box._messageText.text;
    }

    static void Tap(Vector2 point)
    {
        EngineHost.Touch(0, point, TouchPhase.Began);
        EngineHost.Step();
        EngineHost.Touch(0, point, TouchPhase.Ended);
        EngineHost.Step(2);
    }

    // A tap on the active UI object of this name.
    static void Tap(string name)
    {
        GameObject target = Object.FindObjectsOfType<RectTransform>().Select(r => r.gameObject).Single(g => g.name == name);
        Tap((Vector2)target.transform.position);
    }

    // Two fingers moved together by the offset over ten frames and lifted.
    static void Swipe2(Vector2 offset)
    {
        Vector2[] starts = { new Vector2(860f, 540f), new Vector2(1060f, 540f) };
        for (int f = 0; f <= 11; f++)
        {
            for (int finger = 0; finger < 2; finger++)
            {
                TouchPhase phase = f == 0 ? TouchPhase.Began : f > 10 ? TouchPhase.Ended : TouchPhase.Moved;
                EngineHost.Touch(finger, starts[finger] + offset * (Mathf.Min(f, 10) / 10f), phase, f == 0 || f > 10 ? Vector2.zero : offset / 10f);
            }
            EngineHost.Step();
        }
        EngineHost.Step(2);
    }

    // The swipe the gate asks for, read from its text.
    static Vector2 Asked(ParentGate gate, float length = 400f)
    {
        string text = gate._instructionText.text;
        return text.EndsWith("up with two fingers") ? new Vector2(0f, length)
            : text.EndsWith("down with two fingers") ? new Vector2(0f, -length)
            : text.EndsWith("left with two fingers") ? new Vector2(-length, 0f)
            : text.EndsWith("right with two fingers") ? new Vector2(length, 0f)
            : throw new Xunit.Sdk.XunitException("no instruction: " + text);
    }

    static void OpenParentCentre()
    {
        Object.FindObjectOfType<MenuButtons>().OnParentsTapped(null);
        EngineHost.Step(2);
        ParentGate gate = Open<ParentGate>();
        Swipe2(Asked(gate));
        Assert.True(Open<UIModule>() && Object.FindObjectOfType<PC_TabControlScript>());
    }

    [Fact]
    public void TheAskedTwoFingerSwipePassesTheGateIntoTheParentCentre()
    {
        ToMainMenu();
        Object.FindObjectOfType<MenuButtons>().OnParentsTapped(null);
        EngineHost.Step(2);
        ParentGate gate = Open<ParentGate>();
        Assert.NotNull(gate);
        Assert.True(TouchController.Instance.TouchesAreDisabled());

        Swipe2(Asked(gate));

        Assert.False(gate);
        Assert.NotNull(Object.FindObjectOfType<PC_TabControlScript>());
        Assert.Equal("Home", Object.FindObjectOfType<PC_HomeTab>().name);
        Assert.Contains("Welcome to the parents' area.", Object.FindObjectOfType<pcHomeTabTranslations>()._body.text);
    }
}
