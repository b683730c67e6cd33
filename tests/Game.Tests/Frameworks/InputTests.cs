/*
 * Feeds injected touches through InputService and InputGestureService and checks which gesture
 * events fire. Both services are added to ServiceUpdater so that each EngineHost.Step updates
 * them. Every listener appends its event name to a shared log, and Heard returns that log and
 * clears it, so each block asserts only its own gestures.
 */
using System.Collections.Generic;
using PriveTec.Core;
using PriveTec.Inputs;
using PriveTec.Inputs.Services;
using UnityEngine;
using Xunit;
using TouchPhase = UnityEngine.TouchPhase;

public class InputTests : EngineTest
{
    readonly List<string> log = new List<string>();
    readonly InputGestureService gestures;

    public InputTests()
    {
        InputService input = new InputService();
        gestures = new InputGestureService(input, new InputGestureSettings());
        ServiceUpdater.Instance.Add(input);
        ServiceUpdater.Instance.Add(gestures);
        gestures.Pressed.AddListener(t => log.Add("pressed"));
        gestures.Released.AddListener(t => log.Add("released"));
        gestures.Tapped.AddListener(t => log.Add("tapped"));
        gestures.LongPressed.AddListener(t => log.Add("long"));
        gestures.DragBegan.AddListener(t => log.Add("drag"));
        // The pinch entry records how many touches the event carries, and the test expects 2.
        gestures.PinchBegan.AddListener(t => log.Add("pinch " + t.Length));
        gestures.OnPinchEnded.AddListener(() => log.Add("pinch end"));
    }

    // One frame with the given touches: (finger, x, phase), all at y = 500.
    void Frame(params (int finger, float x, TouchPhase phase)[] touches)
    {
        foreach ((int finger, float x, TouchPhase phase) t in touches)
        {
            EngineHost.Touch(t.finger, new Vector2(t.x, 500f), t.phase);
        }
        EngineHost.Step();
    }

    string Heard()
    {
        string heard = string.Join(", ", log);
        log.Clear();
        return heard;
    }

    [Fact]
    public void InjectedTouchesGiveTapLongPressDragAndPinch()
    {
        // A press and a release at the same point give pressed, released and tapped.
        Frame((0, 100f, TouchPhase.Began));
        Frame((0, 100f, TouchPhase.Ended));
        Frame();
        Assert.Equal("pressed, released, tapped", Heard());

        Frame((0, 100f, TouchPhase.Began));
        // When the finger stays still for 70 frames, "long" is heard, and no tap follows the
        // release.
        for (int i = 0; i < 70; i++)
        {
            Frame((0, 100f, TouchPhase.Stationary));
        }
        Frame((0, 100f, TouchPhase.Ended));
        Frame();
        Assert.Equal("pressed, long, released", Heard());

        Frame((0, 100f, TouchPhase.Began));
        // A 200-pixel move brings a drag, yet the expected log still ends with tapped.
        Frame((0, 300f, TouchPhase.Moved));
        Frame((0, 300f, TouchPhase.Ended));
        Frame();
        Assert.Equal("pressed, drag, released, tapped", Heard());

        // Each finger's Began is heard as its own "pressed". Moving the second finger brings
        // "drag" and "pinch 2", and ending both brings two releases and "pinch end".
        Frame((0, 900f, TouchPhase.Began), (1, 1000f, TouchPhase.Began));
        Frame((0, 900f, TouchPhase.Stationary), (1, 1100f, TouchPhase.Moved));
        Frame((0, 900f, TouchPhase.Stationary), (1, 1300f, TouchPhase.Moved));
        // The fingers start 100 pixels apart, are 200 apart after the first Moved frame and 400
        // apart after the second. The value is expected to be 1 + 200/1080, to 4 decimal places.
        Assert.Equal(1f + 200f / 1080f, gestures.GetPinchValue(), 4);
        for (int i = 0; i < 15; i++)
        {
            Frame((0, 900f, TouchPhase.Stationary), (1, 1300f, TouchPhase.Stationary));
        }
        Frame((0, 900f, TouchPhase.Ended), (1, 1300f, TouchPhase.Ended));
        Frame();
        Assert.Equal("pressed, pressed, drag, pinch 2, released, released, pinch end", Heard());
    }
}
