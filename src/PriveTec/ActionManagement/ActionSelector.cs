/*
 * Tries its child actions one after another until one succeeds. Start resets to the first child;
 * Update starts the current child if it is Idle and otherwise updates it. A child's Finished makes
 * the selector succeed, a child's Failed moves on to the next child or, after the last one, makes
 * the selector fail, and a child's Cancelled is wired to the selector's Cancel.
 */
namespace PriveTec.ActionManagement
{
	public class ActionSelector : IAction, IUpdatable
	{
		IAction[] actions;
		int index;
		ActionState state;

		Events.EventSlot<bool> cancelled = new Events.EventSlot<bool>();
		Events.EventSlot finished = new Events.EventSlot();
		Events.EventSlot failed = new Events.EventSlot();

		bool canCancel = true;

		public ActionSelector(bool canCancel, params IAction[] actions)
		{
			this.actions = actions;
			this.canCancel = canCancel;

			for (int i = 0; i < actions.Length; ++i)
			{
				actions[i].Finished.AddListener(Sucess);
				actions[i].Failed.AddListener(Fail);
				actions[i].Cancelled.AddListener(Cancel);
			}
		}
		void Sucess()
		{
			state = ActionState.Success;
			finished.Trigger();
        }
		void Fail()
		{
			// Example: with three children, failures of the first two move index to 1 and then 2;
			// a failure of the third raises failed.
			if (index == actions.Length - 1)
			{
				state = ActionState.Failure;
				failed.Trigger();
            }
			else
			{
				// The next child is still Idle, so the next Update starts it.
				index += 1;
            }
		}

		public bool CanCancel
		{
			get { return canCancel; }
		}

		public Events.IEventRegister<bool> Cancelled
		{
			get { return cancelled; }
		}

		public Events.IEventRegister Failed
		{
			get { return failed; }
		}

		public Events.IEventRegister Finished
		{
			get { return finished; }
		}

		public ActionState State
		{
			get { return state; }
		}

		public void Cancel(bool forceCancel = false)
		{
			if (forceCancel || CanCancel)
			{
                cancelled.Trigger();
			}
		}

		public void Start()
		{
			index = 0;
			state = ActionState.InProgress;
        }

		public void Update()
		{
			// Reads actions[index] without a bounds check, so the selector needs at least one
			// child.
			if(actions[index].State == ActionState.Idle)
			{
				actions[index].Start();
			}
			else
			{
                actions[index].Update();
            }
        }
    }
}
