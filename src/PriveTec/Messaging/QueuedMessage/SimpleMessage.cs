/*
 * Message type that adds nothing to SimpleBroadcast, so type stays 0 and data null.
 */
namespace PriveTec.Messaging.QueuedMessage
{
    public class SimpleMessage : SimpleBroadcast
    {
        public SimpleMessage() : base() {}
    }
}
