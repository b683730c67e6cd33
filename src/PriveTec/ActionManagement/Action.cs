/*
 * Wraps a start delegate and a polled update delegate as a single action. Start marks it
 * InProgress and runs the start delegate; each Update asks the update delegate for the new state
 * and raises finished, failed or cancelled to match it. Cancel raises cancelled only when
 * cancelling is allowed or forced, and leaves State unchanged.
 */
using System;
namespace PriveTec.ActionManagement
{
	public class Action : IAction, IUpdatable
	{
		System.Action start;
		Func<ActionState> update;
		ActionState state;

		Events.EventSlot<bool> cancelled = new Events.EventSlot<bool>();
		Events.EventSlot finished = new Events.EventSlot();
		Events.EventSlot failed = new Events.EventSlot();

		bool canCancel = true;

		public Action(System.Action start, Func<ActionState> update, bool canCancel)
		{
			this.start = start;
			this.update = update;
			this.canCancel = canCancel;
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
			if (CanCancel || forceCancel)
			{
				cancelled.Trigger();
			}
		}

		public void Start()
		{
			state = ActionState.InProgress;
			if(start != null)
			{
				start();
			}
		}

		public void Update()
		{
			// The update delegate is called with no null check, so it must be set;
			// ActionManagementService only calls Update while State is InProgress.
			state = update();
			switch (state)
			{
				case ActionState.InProgress:
                    break;
				case ActionState.Success:
					finished.Trigger();
					break;
				case ActionState.Failure:
					failed.Trigger();
					break;
				case ActionState.Cancelled:
					cancelled.Trigger();
					break;
			}
		}
	}
}
