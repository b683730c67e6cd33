/*
 * Passes an action that takes a SimpleEvent to the handler assigned to m_ActionCaller, and does
 * nothing while no handler is set.
 */
using System;
using PriveTec.Messaging.EventSystem;

public class MessagingExplorerHelper
{
    static public ActionCaller m_ActionCaller;
    public static void Invoke( System.Action<SimpleEvent> action )
    {
        if( m_ActionCaller != null )
        {
            m_ActionCaller( action );
        }
    }

    public delegate void ActionCaller( Action<SimpleEvent> action );
}
