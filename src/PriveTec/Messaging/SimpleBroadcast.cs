/*
 * Base payload for events and messages: a public integer type tag and an untyped data object, set
 * by the chosen constructor and defaulting to 0 and null.
 */
namespace PriveTec.Messaging
{
    public class SimpleBroadcast
    {
        public int m_Type;
        public object m_Data;

        public SimpleBroadcast()
        {
            m_Type = 0;
            m_Data = null;
        }

        public SimpleBroadcast( int type )
        {
            m_Type = type;
            m_Data = null;
        }

        public SimpleBroadcast( int type, object data )
        {
            m_Type = type;
            m_Data = data;
        }
    }
}
