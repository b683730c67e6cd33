/*
 * Tests the core framework pieces one at a time: the type-keyed service container, a Singleton
 * component across a scene change, EventSlot listeners, the StateMachine component and the
 * coroutine-driven FSM. Scene loads, state updates and coroutines move only when EngineHost.Step
 * or RunUntil advances frames, so each assertion follows the steps it depends on.
 */
using System.Collections;
using System.Collections.Generic;
using PriveTec.Core;
using PriveTec.Events;
using PriveTec.StateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests : EngineTest
{
    interface IRegistered
    {
    }

    interface IUnregistered
    {
    }

    class Registered : IRegistered
    {
    }

    /// <summary>
    /// Counter counts its OnInitialize calls, which shows whether a second Initialize or a scene
    /// load set it up again. It still calls the base so the singleton's own handling runs.
    /// </summary>
    class Counter : Singleton<Counter>
    {
        public int Initialisations;

        protected override void OnInitialize()
        {
            Initialisations++;
            base.OnInitialize();
        }
    }

    /// <summary>
    /// Machine exposes the protected ChangeState so the test can switch states directly.
    /// </summary>
    class Machine : StateMachine
    {
        public void Change(BehaviourState state)
        {
            ChangeState(state);
        }
    }

    [Fact]
    public void ServicesAreFoundByTypeAndSingletonIsMadeAndInitialisedOnceAndKeptAcrossSceneLoad()
    {
        Registered service = new Registered();
        ServiceContainer.AddService<IRegistered>(service);
        // Lookup goes by the type given to AddService. A type that was never added returns null
        // rather than throwing.
        Assert.Same(service, ServiceContainer.GetService<IRegistered>());
        Assert.Null(ServiceContainer.GetService<IUnregistered>());

        EngineHost.RegisterScene("First", () => new GameObject("Scenery"));
        EngineHost.RegisterScene("Second", () => { });
        // LoadScene takes effect on the next Step, so Scenery exists only after it.
        SceneManager.LoadScene("First");
        EngineHost.Step();
        GameObject scenery = GameObject.Find("Scenery");
        Counter counter = Counter.Instance;
        counter.Initialize();
        SceneManager.LoadScene("Second");
        EngineHost.Step();

        Assert.Equal("Second", SceneManager.GetActiveScene().name);
        // These use Unity's bool conversion, which is false for a destroyed object. Scenery is
        // gone after the second load, while the counter survives.
        Assert.False(scenery);
        Assert.True(counter);
        Assert.Same(counter, Counter.Instance);
        Assert.Equal("(Singleton) Counter", counter.gameObject.name);
        Assert.Equal(1, counter.Initialisations);
    }

    [Fact]
    public void EventSlotCallsPlainAndTypedListenersUntilRemoved()
    {
        EventSlot<int> slot = new EventSlot<int>();
        // Listeners are added through the IEventRegister view, but Trigger is called on the slot
        // itself.
        IEventRegister<int> register = slot;
        List<string> heard = new List<string>();
        System.Action plain = () => heard.Add("plain");
        System.Action<int> typed = n => heard.Add("typed " + n);
        register.AddListener(plain);
        register.AddListener(typed);

        // Trigger(1) reaches both listeners, giving "plain" and "typed 1". With plain removed,
        // Trigger(2) gives only "typed 2". With both removed, Trigger(3) adds nothing.
        slot.Trigger(1);
        register.RemoveListener(plain);
        slot.Trigger(2);
        register.RemoveListener(typed);
        slot.Trigger(3);

        Assert.Equal(new[] { "plain", "typed 1", "typed 2" }, heard);
    }

    [Fact]
    public void StateMachineExitsTheOldStateEntersTheNewAndLoopsTheCurrentEachFrame()
    {
        List<string> log = new List<string>();
        Machine machine = new GameObject("Machine").AddComponent<Machine>();
        BehaviourState idle = new BehaviourState(() => log.Add("idle+"), () => log.Add("idle"), () => log.Add("idle-"));
        BehaviourState run = new BehaviourState(() => log.Add("run+"), () => log.Add("run"), () => log.Add("run-"));

        // Entering idle logs "idle+", and the two steps log "idle" twice. Switching logs "idle-"
        // and then "run+", and one step logs "run". The repeated Change(run) adds no entry, as the
        // expected log shows.
        machine.Change(idle);
        EngineHost.Step(2);
        machine.Change(run);
        machine.Change(run);
        EngineHost.Step();

        Assert.Equal(new[] { "idle+", "idle", "idle", "idle-", "run+", "run" }, log);
        Assert.Same(run, machine.CurrentState);
    }

    [Fact]
    public void FsmRunsItsFirstStateThenSwitchesCoroutineStatesAndReportsTheCurrentOne()
    {
        FSM fsm = new GameObject("Fsm").AddComponent<FSM>();
        List<string> log = new List<string>();
        // Local iterator functions serve as the state coroutines. Idle waits one frame and then
        // switches to attack, and Attack keeps yielding while it is still the current state.
        IEnumerator Idle()
        {
            log.Add("idle");
            yield return null;
            fsm.SwitchState("attack");
        }
        IEnumerator Attack()
        {
            log.Add("attack");
            while (fsm.IsCurrentState("attack"))
            {
                yield return null;
            }
        }
        fsm.AddState("idle", Idle);
        fsm.AddState("attack", Attack);
        fsm.SetFirstState("idle");

        fsm.Begin();
        Assert.Equal("idle", fsm.GetCurrentState());
        // RunUntil allows at most three frames for Idle to yield and then switch.
        Assert.True(EngineHost.RunUntil(() => fsm.IsCurrentState("attack"), 3));
        fsm.ManualUpdate(0.5f);
        // Switching to a name that was never added leaves attack as the current state.
        fsm.SwitchState("missing");

        Assert.Equal(new[] { "idle", "attack" }, log);
        Assert.True(fsm.IsCurrentState("attack"));
        // ManualUpdate(0.5f) advances the state time by 0.5. After End, ManualUpdate no longer
        // advances it, and the state time reads 0.
        Assert.Equal(0.5f, fsm.GetStateTime());
        fsm.End();
        fsm.ManualUpdate(0.5f);
        Assert.False(fsm.IsRunning());
        Assert.Equal(0f, fsm.GetStateTime());
    }
}
