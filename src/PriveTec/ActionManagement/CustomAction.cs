using System;
using UnityEngine;
using PriveTec.Events;

namespace PriveTec.ActionManagement
{
    /// <summary>
    /// Base for actions defined by two overrides. CustomStart runs when the action starts, and
    /// CustomUpdate is polled on Update, with its returned state deciding the outcome. All IAction
    /// members forward to an inner Action built from these two methods.
    /// </summary>
    public abstract class CustomAction : IAction, IUpdatable
    {
        #region Class Members
        protected IAction action;
        #endregion

        #region Class Constructors
        /// <summary>
        /// Constructor is for generating a custom action and to set the cancellable flag
        /// </summary>
        /// <param name="canCancel">Cancellable state of child custom action class</param>
        public CustomAction(bool canCancel = true)
        {
            // The cancellable flag given here is fixed for the life of the action.
            action = new Action(CustomStart, CustomUpdate, canCancel);
        }
        #endregion

        #region Class Properties
        public bool CanCancel
        {
            get { return action.CanCancel; }
        }

        public IEventRegister<bool> Cancelled
        {
            get { return action.Cancelled; }
        }

        public IEventRegister Failed
        {
            get { return action.Failed; }
        }

        public IEventRegister Finished
        {
            get { return action.Finished; }
        }

        public ActionState State
        {
            get { return action.State; }
        }
        #endregion

        #region Function Members
        /// <summary>
        /// Function to determine the custom actions logic to start
        /// </summary>
        protected abstract void CustomStart();

        /// <summary>
        /// Function to determine the custom actions logic on update
        /// </summary>
        /// <returns>Action State enumerable to help determine the result of the action</returns>
        protected abstract ActionState CustomUpdate();

        public void Cancel(bool forceCancel = false)
        {
            action.Cancel(forceCancel);
        }

        public void Start()
        {
            action.Start();
        }

        public void Update()
        {
            action.Update();
        }
        #endregion
    }
}
