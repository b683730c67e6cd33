/*
 * Runs its child actions side by side as one action. Start starts every child, then Update
 * advances each child still InProgress and reports success once no child is InProgress. Cancel
 * marks the group Cancelled, passes the force flag on to every child and then raises cancelled.
 */
namespace PriveTec.ActionManagement
{
	public class ActionGroup : IAction, IUpdatable
	{
		IAction[] actions;
		ActionState state;

		Events.EventSlot<bool> cancelled = new Events.EventSlot<bool>();
		Events.EventSlot finished = new Events.EventSlot();
		Events.EventSlot failed = new Events.EventSlot();

		bool canCancel = true;

		public ActionGroup(bool canCancel, params IAction[] actions)
		{
			this.actions = actions;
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
			if(canCancel || forceCancel)
			{
				state = ActionState.Cancelled;
				for(int i = 0; i < actions.Length; ++i)
				{
					actions[i].Cancel(forceCancel);
				}
				cancelled.Trigger();
			}
		}

		public void Start()
		{
			for (int i = 0; i < actions.Length; ++i)
			{
				actions[i].Start();
			}
			state = ActionState.InProgress;
		}

		public void Update()
		{
			int completedCount = 0;
			for (int i = 0; i < actions.Length; ++i)
			{
				if (actions[i].State == ActionState.InProgress)
					actions[i].Update();
				if(actions[i].State != ActionState.InProgress)
				{
					completedCount += 1;
				}
			}
			// Any state other than InProgress counts as done, including Failure and Cancelled, so
			// a group whose children all fail still reports Success. With no children the count 0
			// meets length 0 and the first Update succeeds.
			if(completedCount >= actions.Length)
			{
				state = ActionState.Success;
				finished.Trigger();
			}
		}
	}
}
