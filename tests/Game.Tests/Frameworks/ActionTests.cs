/*
 * Exercises the action queue service through a test agent: each test enqueues actions built by
 * Act, advances the engine with EngineHost.Step or RunUntil, then checks the shared log through
 * Trace, the service's queue counts and its FinishedAction or FailedAction events. Each test gets
 * a fresh instance with its own log, service and agent, and the constructor registers that service
 * with ServiceUpdater so engine updates drive it. The order of children in ActionSequence,
 * ActionGroup, ActionSelector and PriotisedActionGroup decides the expected trace strings.
 */
using System.Collections.Generic;
using System.Linq;
using PriveTec.ActionManagement;
using PriveTec.Core;
using UnityEngine;
using Xunit;
using Action = PriveTec.ActionManagement.Action;

public class ActionTests : EngineTest
{
    /// <summary>
    /// Minimal agent; the last test sets IsValid to false to show the service dropping the agent's
    /// whole queue.
    /// </summary>
    class Agent : IActionAgent
    {
        public bool IsValid { get; set; } = true;
    }

    readonly List<string> log = new List<string>();
    readonly ActionManagementService service = new ActionManagementService();
    readonly Agent agent = new Agent();

    public ActionTests()
    {
        ServiceUpdater.Instance.Add(service);
    }

    // Logs "name" when started, then "name." when its ticks-th update ends it with result.
    IAction Act(string name, int ticks = 1, ActionState result = ActionState.Success, bool canCancel = true)
    {
        // Counts this action's updates; with ticks 3, updates one and two return InProgress, and
        // the third logs the name with a trailing dot and returns result.
        int n = 0;
        return new Action(() => log.Add(name), () =>
        {
            if (++n < ticks)
            {
                return ActionState.InProgress;
            }
            log.Add(name + ".");
            return result;
        }, canCancel);
    }

    string Trace(string names = null)
    {
        // Keeps entries whose first character appears in names, so Trace("abcd") keeps "a." and
        // "c" but not "e."; a null names keeps every entry.
        return string.Join(" ", log.Where(s => names == null || names.Contains(s[0])));
    }

    [Fact]
    public void ServiceRunsEachAgentsQueueInParallelThroughSequenceGroupSelectorAndPrioritisedGroup()
    {
        Agent foe = new Agent();
        List<IAction> done = new List<IAction>();
        // Records the order in which top-level actions finish across both agents.
        service.FinishedAction.AddListener((who, action) => done.Add(action));
        IAction sequence = new ActionSequence(true, Act("a"), Act("b"));
        IAction group = new ActionGroup(true, Act("c", 3), Act("d", 2));
        IAction selector = new ActionSelector(true, Act("e", 1, ActionState.Failure), Act("f"), Act("g"));
        // With 1 passed, this group ends once i finishes, and h, which needs 9 updates, never logs
        // its end.
        IAction prioritised = new PriotisedActionGroup(true, 1, Act("h", 9), Act("i", 2));
        service.Enqueue(agent, sequence);
        service.Enqueue(agent, group);
        service.Enqueue(foe, selector);
        service.Enqueue(foe, prioritised);
        Assert.Equal(2, service.Count(agent));

        // Both agents' queues advance on the same updates, so the limit of 8 bounds the whole run
        // rather than each queue.
        Assert.True(EngineHost.RunUntil(() => service.Count(agent) + service.Count(foe) == 0, 8));
        // c and d start together; d ends on its second update and c on its third, after which the
        // group is done.
        Assert.Equal("a a. b b. c d d. c.", Trace("abcd"));
        // The selector stops at its first success, f, so g never starts.
        Assert.Equal("e e. f f. h i i.", Trace("efghi"));
        // group and prioritised each wait behind an earlier action in their agent's queue, so they
        // finish after sequence and selector.
        Assert.Equal(new[] { sequence, selector, group, prioritised }, done);
        Assert.All(done, action => Assert.Equal(ActionState.Success, action.State));
    }

    [Fact]
    public void FailingChildFailsTheSequenceAllFailingFailsTheSelectorAndACancelledHeadLeavesTheQueue()
    {
        List<IAction> failed = new List<IAction>();
        service.FailedAction.AddListener((who, action) => failed.Add(action));
        IAction sequence = new ActionSequence(true, Act("a", 1, ActionState.Failure), Act("b"));
        IAction selector = new ActionSelector(true, Act("c", 1, ActionState.Failure), Act("d", 1, ActionState.Failure));
        service.Enqueue(agent, sequence);
        service.Enqueue(agent, selector);
        // An action that ends Cancelled leaves the queue without reaching FailedAction, and f
        // still runs after it.
        service.Enqueue(agent, Act("e", 1, ActionState.Cancelled));
        service.Enqueue(agent, Act("f"));

        Assert.True(EngineHost.RunUntil(() => service.Count(agent) == 0, 15));
        Assert.Equal("a a. c c. d d. e e. f f.", Trace());
        // a's failure stops the sequence before b starts, while the selector fails only after
        // every child has failed.
        Assert.Equal(new[] { sequence, selector }, failed);
        Assert.Equal(ActionState.Failure, sequence.State);
        Assert.Equal(ActionState.Failure, selector.State);
    }

    [Fact]
    public void NestedActionsEachEndOnce()
    {
        int finished = 0;
        // Counts FinishedAction raises; only the single top-level sequence reaches it, not the
        // nested children.
        service.FinishedAction.AddListener((who, action) => finished++);
        service.Enqueue(agent, new ActionSequence(true,
            new ActionGroup(true, new ActionSequence(true, Act("a"), Act("b")), Act("c", 2)),
            new PriotisedActionGroup(true, 0, Act("d", 2), Act("e")),
            Act("f")));

        // With 0 passed, the prioritised group waits for d, so e ends first and d ends on its
        // second update before f starts.
        EngineHost.Step(12);
        Assert.Equal("a c a. b c. b. d e e. d. f f.", Trace());
        Assert.Equal(1, finished);
    }

    [Fact]
    public void CancelIsRefusedByActionsThatCannotCancelUnlessForced()
    {
        IAction stubborn = Act("a", 3, ActionState.Success, false);
        int cancels = 0;
        stubborn.Cancelled.AddListener(() => cancels++);
        service.Enqueue(agent, stubborn);
        EngineHost.Step();
        // a was built with canCancel false, so a plain Cancel raises nothing, while Cancel(true)
        // forces the Cancelled event.
        stubborn.Cancel();
        Assert.Equal(0, cancels);
        stubborn.Cancel(true);
        Assert.Equal(1, cancels);

        // The second SetAction replaces b before it starts, leaving a and c queued; a still logs
        // its end afterwards.
        service.SetAction(agent, Act("b"));
        service.SetAction(agent, Act("c"));
        Assert.Equal(2, service.Count(agent));
        Assert.True(EngineHost.RunUntil(() => service.Count(agent) == 0, 8));
        Assert.Equal("a a. c c.", Trace());

        IAction soft = Act("d", 9);
        bool cancelled = false;
        soft.Cancelled.AddListener(() => cancelled = true);
        service.Enqueue(agent, soft);
        EngineHost.Step();
        // d can cancel, so SetAction cancels it while it runs and e takes its place; d never logs
        // its end.
        service.SetAction(agent, Act("e"));
        EngineHost.Step(2);
        Assert.True(cancelled);
        Assert.Equal("a a. c c. d e e.", Trace());

        IAction group = new ActionGroup(false, Act("f", 9, ActionState.Success, false), Act("g", 9));
        service.Enqueue(agent, group);
        service.Enqueue(agent, Act("h"));
        EngineHost.Step();
        // Marking the agent invalid cancels the running group even though f cannot cancel, and
        // empties the queue so h never starts.
        agent.IsValid = false;
        EngineHost.Step(3);
        Assert.Equal(ActionState.Cancelled, group.State);
        Assert.Equal(0, service.Count(agent));
        Assert.Equal("a a. c c. d e e. f g", Trace());
    }
}
