/*
 * Event type whose data constructor stores its payload in the inherited m_Data.
 */
namespace PriveTec.Messaging.EventSystem
{
    public class SimpleEvent : SimpleBroadcast
    {
        public SimpleEvent() {}
        public SimpleEvent( object data ) : base()
        {
            m_Data = data;
        }
    }
}
