/*
 * A state bundles three optional callbacks for enter, per-frame loop and exit, and each virtual
 * method runs its callback only when it is set. Subclasses can either pass lambdas to the
 * constructor or override the methods. The generic subclass adds an internal target field of type
 * T and otherwise behaves the same.
 */
using System;
using UnityEngine;

namespace PriveTec.StateMachine
{
    public class BehaviourState 
    {
        #region Public Vars

        protected Action enterStateAction;
        protected Action loopAction;
        protected Action exitStateAction;

        #endregion

        #region Public Methods

        /// <summary>
        /// All three callbacks stay null here, so every method is a no-op until a subclass assigns
        /// the protected fields or overrides the methods.
        /// </summary>
        public BehaviourState() {
        }

        public BehaviourState(Action enterState, Action loop, Action exitState )
        {
            this.enterStateAction = enterState;
            this.loopAction = loop;
            this.exitStateAction = exitState;
        }   

        public virtual void EnterState() 
        {
            if( null != enterStateAction ) { enterStateAction(); }
        }

        public virtual void ExitState() 
        {
            if( null != exitStateAction ) { exitStateAction(); }
        }

        public virtual void Update() 
        {
            if( null != loopAction ) { loopAction(); }
        }

        #endregion
    }

    public class BehaviourState<T> : BehaviourState
    {
        #region Public Vars

        /// <summary>
        /// Nothing in these classes assigns target; it is reachable only from code in the same
        /// assembly.
        /// </summary>
        internal T target;

        #endregion

        #region Public Methods

        public BehaviourState() : base() {
        }

        public BehaviourState(Action enterState, Action loop, Action exitState ) : 
            base(enterState, loop, exitState)
        {
        }   

        #endregion
    }
}
