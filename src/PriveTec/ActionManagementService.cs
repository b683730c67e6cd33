using System;
using PriveTec.Events;

namespace PriveTec
{
    namespace ActionManagement
    {
        public enum ActionState
        {
            Idle,           // Action not started
            InProgress,     // Action has begun but not finished
            Success,        // Action has successfully finished
            Failure,        // Action has failed to finish
            Cancelled       // Action was cancelled, could result from Success or Failure
        }

        public interface IActionAgent
        {
            bool IsValid { get; }
        }

        /// <summary>
        /// Actions advance through Update, so a started action progresses only while something
        /// keeps updating it.
        /// </summary>
        public interface IAction : IUpdatable
        {
            ActionState State { get; }
            bool CanCancel { get; }
            IEventRegister Finished { get; }
            IEventRegister Failed { get; }
            IEventRegister<bool> Cancelled { get; }

            void Start();
            void Cancel(bool forceCancel = false);
        }

        public interface IActionManagementService : IUpdatable
        {
            void Enqueue(IActionAgent agent, IAction action);
            void SetAction(IActionAgent agent, IAction action);
            /// <summary>
            /// Actions are held per agent; this counts only those of the given agent.
            /// </summary>
            int Count(IActionAgent agent);

            /// <summary>
            /// Unlike an action's own events, these carry both the agent and the action.
            /// </summary>
            IEventRegister<IActionAgent, IAction> FinishedAction { get; }
            IEventRegister<IActionAgent, IAction> FailedAction { get; }
        }
    }
}
