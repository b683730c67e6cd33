/*
 * MonoBehaviour that holds one BehaviourState at a time, runs its exit and enter hooks on a
 * change, and ticks it from Unity's Update.
 */
using UnityEngine;

namespace PriveTec.StateMachine
{
    public class StateMachine : MonoBehaviour 
    {
        #region Private Vars

        protected BehaviourState currentState;
        #endregion

        #region Public Vars

        public BehaviourState CurrentState
        {   get{ return currentState; }   }

        #endregion

        #region Protected Methods

        protected virtual void ChangeState( BehaviourState newState )
        {
            // Switching to the state that is already current is ignored, so its exit and enter
            // callbacks do not run again.
            if( newState == currentState ) { return; }

            if( null != currentState ) { currentState.ExitState(); }

            currentState = newState;
            // newState must not be null, because EnterState is called on it unconditionally.
            currentState.EnterState();
        }

        protected virtual void Update()
        {
            if( null != currentState ) { currentState.Update(); }
        }

        #endregion

    }
}
