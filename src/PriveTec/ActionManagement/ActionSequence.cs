using PriveTec.Events;

namespace PriveTec.ActionManagement
{
    /// <summary>
    /// Encapsulating class for action sequence
    /// </summary>
    public class ActionSequence : IAction, IUpdatable
    {
        #region Class Members
        /// <summary>
        /// Actions run one at a time in array order, and index points at the child that Update
        /// currently drives.
        /// </summary>
        private IAction[] actions;
        private int index;
        private ActionState state;
        private bool canCancel = true;
        private EventSlot<bool> cancelled = new EventSlot<bool>();
        private EventSlot finished = new EventSlot();
        private EventSlot failed = new EventSlot();
        #endregion


        /// <summary>
        /// Constructor is to create an ActionSequence collection object
        /// </summary>
        /// <param name="actions">List of actions with in the ActionSequence</param>
        public ActionSequence(bool canCancel, params IAction[] actions)
        {
            this.actions = actions;
            this.canCancel = canCancel;

            // Each child's Finished advances the sequence, while a failure or cancellation in any
            // child is reported as failure or cancellation of the whole sequence.
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].Finished.AddListener(Next);
                actions[i].Failed.AddListener(Fail);
                actions[i].Cancelled.AddListener(Cancel);
            }
        }

        /// <summary>
        /// Implementation of Finished listener to move onto the next actions
        /// </summary>
        private void Next()
        {
            // Advancing does not start the next child. Update starts it on the following frame
            // because its State is still Idle. Finished fires on the last child's
            // completion, e.g. the third one when there are 3 actions.
            if (index < actions.Length - 1)
            {
                index += 1;
            }
            else
            {
                state = ActionState.Success;
                finished.Trigger();
            }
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

        public void Cancel(bool forceCancel = false)
        {
            if (forceCancel || CanCancel)
            {
                cancelled.Trigger();
            }
        }

        /// <summary>
        /// Needs at least one action; an empty array throws here.
        /// </summary>
        public void Start()
        {
            index = 0;
            actions[index].Start();
            state = ActionState.InProgress;
        }

        public void Update()
        {
            if (actions[index].State == ActionState.Idle)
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
