/*
 * Listener lists that can be triggered: a parameterless slot plus one- and two-argument variants
 * derived from it. Each variant keeps its own typed list beside the inherited parameterless one.
 * Triggering with arguments runs the parameterless listeners first, then the typed ones.
 */
using System;
using System.Collections.Generic;

namespace PriveTec.Events
{
    public class EventSlot : IEventRegister, IEventTrigger
    {
        #region class members
        /// <summary>
        /// Created on the first AddListener, so a slot with no listeners holds no list and Trigger
        /// returns at once.
        /// </summary>
        private List<Action> m_actions;
        #endregion

        public EventSlot()
        {
        }

        public void AddListener(Action action)
        {
            if (m_actions == null)
            {
                m_actions = new List<Action>();
            }

            // Duplicates are kept, so a delegate added twice runs twice per trigger.
            m_actions.Add(action);
        }

        public void RemoveListener(Action action)
        {
            if (m_actions != null)
            {
                // Removes only the first matching delegate.
                m_actions.Remove(action);
            }
        }

        public void Trigger()
        {
            if (m_actions == null)
                return;

            // Count is read on each pass, so a listener added during triggering also runs in this
            // pass.
            for (int i = 0; i < m_actions.Count; i++)
            {
                m_actions[i]();
            }
        }
    }

    public class EventSlot<T> : EventSlot, IEventRegister<T>, IEventTrigger<T>
    {
        #region class members
        private List<Action<T>> m_actions;
        #endregion

        public EventSlot()
        {
        }

        public void AddListener(Action<T> action)
        {
            if (m_actions == null)
            {
                m_actions = new List<Action<T>>();
            }

            m_actions.Add(action);
        }

        public void RemoveListener(Action<T> action)
        {
            if (m_actions != null)
            {
                m_actions.Remove(action);
            }
        }

        public void Trigger(T arg)
        {
            // Calling the inherited Trigger() alone on this slot reaches only the parameterless
            // listeners, never the typed ones.
            Trigger();

            if (m_actions == null)
                return;

            for (int i = 0; i < m_actions.Count; i++)
            {
                m_actions[i](arg);
            }
        }
    }

    public class EventSlot<T1, T2> : EventSlot, IEventRegister<T1, T2>, IEventTrigger<T1, T2>
    {
        #region class members
        private List<Action<T1, T2>> m_actions;
        #endregion

        public EventSlot()
        {
        }

        public void AddListener(Action<T1, T2> action)
        {
            if (m_actions == null)
            {
                m_actions = new List<Action<T1, T2>>();
            }

            m_actions.Add(action);
        }

        public void RemoveListener(Action<T1, T2> action)
        {
            if (m_actions != null)
            {
                m_actions.Remove(action);
            }
        }

        public void Trigger(T1 arg1, T2 arg2)
        {
            Trigger();

            if (m_actions == null)
                return;

            for (int i = 0; i < m_actions.Count; i++)
            {
                m_actions[i](arg1, arg2);
            }
        }
    }
}
