/*
 * Keeps a FIFO queue of actions per agent and runs only the head of each queue. Enqueue hooks
 * Finished and Failed so they dequeue the head and raise FinishedAction or FailedAction; Update
 * starts, advances or drops heads each tick, and SetAction replaces an agent's pending work.
 */
using System.Collections.Generic;
namespace PriveTec.ActionManagement
{

	public class ActionManagementService : IActionManagementService, IUpdatable
	{
		Dictionary<IActionAgent, Queue<IAction>> enqueuedActions = new Dictionary<IActionAgent, Queue<IAction>>();

		Events.EventSlot<IActionAgent, IAction> finishedAction = new Events.EventSlot<IActionAgent, IAction>();
		Events.EventSlot<IActionAgent, IAction> failureAction = new Events.EventSlot<IActionAgent, IAction>();

		public Events.IEventRegister<IActionAgent, IAction> FinishedAction
		{
			get { return finishedAction; }
		}

		public Events.IEventRegister<IActionAgent, IAction> FailedAction
		{
			get { return failureAction; }
		}

		/// <summary>
		/// Agents with no queue yet report 0.
		/// </summary>
		public int Count(IActionAgent agent)
		{
			if (enqueuedActions.ContainsKey(agent))
			{
				return enqueuedActions[agent].Count;
			}
			return 0;
		}

		public void Enqueue(IActionAgent agent, IAction action)
		{
			if (enqueuedActions.ContainsKey(agent) == false)
			{
				enqueuedActions.Add(agent, new Queue<IAction>());
			}
			// These dequeue whatever is at the head, which matches this action as long as only
			// heads are started or updated.
			action.Finished.AddListener(() => { FinishAction(agent, action); });
			action.Failed.AddListener(() => { FailAction(agent, action);  });
			enqueuedActions[agent].Enqueue(action);
		}

		void FinishAction(IActionAgent agent, IAction action)
		{
			enqueuedActions[agent].Dequeue();
			finishedAction.Trigger(agent, action);
		}

		void FailAction(IActionAgent agent, IAction action)
		{
			enqueuedActions[agent].Dequeue();
			failureAction.Trigger(agent, action);
		}

		public void Update()
		{
			// Iterates a copy because handlers fired during Update may Enqueue for a new agent,
			// and changing the dictionary mid-enumeration would throw.
			foreach (KeyValuePair<IActionAgent, Queue<IAction>> entry in new List<KeyValuePair<IActionAgent, Queue<IAction>>>(enqueuedActions))
			{
				if(entry.Key.IsValid == false && entry.Value.Count > 0)
				{
					entry.Value.Peek().Cancel(true);
					entry.Value.Clear();
				}
				if (entry.Value.Count > 0)
				{
					IAction action = entry.Value.Peek();
					if(action.State == ActionState.Idle)
					{
						action.Start();
					}
					else if(action.State == ActionState.InProgress)
					{
						action.Update();
					}
					else if(action.State == ActionState.Cancelled)
					{
						// Cancelling raises neither Finished nor Failed, so a cancelled head is
						// removed here.
						entry.Value.Dequeue();
					}
				}
			}
		}

		public void SetAction(IActionAgent agent, IAction action)
		{
			// Example: a queue of A (cancellable), B, C becomes just the new action after
			// A.Cancel; a queue of A (not cancellable), B becomes A then the new action.
			if(enqueuedActions.ContainsKey(agent) == false || enqueuedActions[agent].Count == 0)
			{
				Enqueue(agent, action);
			}
			else
			{
				IAction runningAction = enqueuedActions[agent].Peek();
				if(enqueuedActions[agent].Count == 1 && runningAction.CanCancel == false)
				{
					Enqueue(agent, action);
				}
				else
				{
					Queue<IAction> replacementQueue = new Queue<IAction>();
					if (runningAction.CanCancel)
					{
						runningAction.Cancel(false);
					}
					else
					{
						replacementQueue.Enqueue(runningAction);
					}
					enqueuedActions[agent].Clear();
					foreach (IAction queuedAction in replacementQueue)
					{
						enqueuedActions[agent].Enqueue(queuedAction);
					}
					Enqueue(agent, action);
				}
			}
		}
    }
}
