/*
 * Runs several actions at once and lets one chosen priority child decide the outcome: its
 * Finished, Failed and Cancelled events end the group with the same result. Start starts every
 * child together. Update ticks only children still in progress, and it also finishes the group
 * once all of them have stopped. Cancelling the group cancels every child.
 */
using PriveTec.Events;

namespace PriveTec.ActionManagement
{
    public class PriotisedActionGroup : IAction, IUpdatable
    {
        #region Class Memebers

        private IAction[] actions;

        private ActionState state;

        private bool canCancel = true;

        private EventSlot<bool> cancelled = new EventSlot<bool>();

        private EventSlot finished = new EventSlot();

        private EventSlot failed = new EventSlot();

        #endregion

        #region Class Constructor

        public PriotisedActionGroup(bool canCancel, params IAction[] actions) : this(canCancel, 0, actions) { }

        /// <summary>
        /// priorityIndex must be a valid index into actions. Only that child's events are
        /// subscribed, so the other children finishing or failing never end the group by
        /// themselves.
        /// </summary>
        public PriotisedActionGroup(bool canCancel, int priorityIndex, params IAction[] actions)
        {
            this.actions = actions;
            this.canCancel = canCancel;

            this.actions[priorityIndex].Finished.AddListener(Finish);
            this.actions[priorityIndex].Failed.AddListener(Fail);
            this.actions[priorityIndex].Cancelled.AddListener(Cancel);
        }
        #endregion

        private void Finish()
        {
            state = ActionState.Success;

            finished.Trigger();
        }

        private void Fail()
        {
            state = ActionState.Failure;

            failed.Trigger();
        }

        public bool CanCancel
        {
            get { return canCancel; }
        }

        public IEventRegister<bool> Cancelled
        {
            get { return cancelled; }
        }

        public IEventRegister Failed
        {
            get { return failed; }
        }

        public IEventRegister Finished
        {
            get { return finished; }
        }

        public ActionState State
        {
            get { return state; }
        }

        /// <summary>
        /// State becomes Cancelled before the children are cancelled, so if a child's cancellation
        /// calls back into Cancel, that call returns at once.
        /// </summary>
        public void Cancel(bool forceCancel = false)
        {
            if (state != ActionState.Cancelled && (canCancel || forceCancel))
            {
                state = ActionState.Cancelled;

                for (int i = 0; i < actions.Length; i++)
                {
                    actions[i].Cancel(forceCancel);
                }

                cancelled.Trigger();
            }
        }

        public void Start()
        {
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].Start();
            }

            state = ActionState.InProgress;
        }

        /// <summary>
        /// Finished is also raised, once, when no child is still InProgress and the group has not
        /// ended through the priority child, whatever the children's individual outcomes.
        /// </summary>
        public void Update()
        {
            int doneCount = 0;

            for (int i = 0; i < actions.Length; i++)
            {
                if (actions[i].State == ActionState.InProgress)
                    actions[i].Update();

                // A child is counted after its possible Update, so one that ends this frame counts
                // now. With 3 children, 2 done and 1 running gives 2, and the group does not
                // finish.
                if (actions[i].State != ActionState.InProgress)
                {
                    doneCount++;
                }
            }

            // The state check stops a second Finished after the priority child has already ended
            // the group or the group was cancelled.
            if (doneCount >= actions.Length && state == ActionState.InProgress)
            {
                state = ActionState.Success;
                finished.Trigger();
            }
        }
    }
}
