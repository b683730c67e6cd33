using System.Collections;
using Swrve.Messaging;

/// <summary>
/// The marketing message on screen, as its listener sees it: the message Swrve holds for an event
/// the game sent. The listener is told when it shows, each frame while it shows, and of its
/// button's reply.
/// </summary>
public class STMarketingMessage
{
    public string _name;
    private SwrveButton _button;

    private static STMarketingMessage _shown;

    public static void ShowMessageForEvent(string eventName)
    {
        STMarketingMessageInterface listener = STMarketingMessageInterface.Listener;
        SwrveMessage message = listener == null ? null : SwrveComponent.Instance.SDK.GetMessageForEvent(eventName);
        if (message == null || message.Formats.Count == 0)
        {
            return;
        }

        SwrveMessageFormat format = message.Formats[0];
        _shown = new STMarketingMessage { _name = message.Name, _button = format.Buttons.Count > 0 ? format.Buttons[0] : null };
        SwrveComponent.Instance.SDK.MessageWasShownToUser(format);
        listener.OnMessageShow(_shown);
        SwrveComponent.Instance.StartCoroutine(_shown.Showing(listener));
    }

    private IEnumerator Showing(STMarketingMessageInterface listener)
    {
        while (true)
        {
            yield return null;
            if (_shown != this)
            {
                yield break;
            }
            listener.OnMessageShowing(this);
        }
    }

    /// <summary>
    /// The message's custom button: the message closes and its listener gets the button's reply.
    /// </summary>
    public static void PressButton()
    {
        STMarketingMessage message = _shown;
        if (message == null || message._button == null)
        {
            return;
        }
        _shown = null;
        SwrveComponent.Instance.SDK.ButtonWasPressedByUser(message._button);
        STMarketingMessageInterface.Listener.OnCustomButtonResponse(message._button.Action);
    }

    /// <summary>
    /// Closes the message from the game's side; the listener, which asked for it, is not told.
    /// </summary>
    public void Dismiss()
    {
        if (_shown == this)
        {
            _shown = null;
        }
    }
}

/// <summary>
/// Told when a marketing message is shown, each frame while it shows, when it is dismissed, and of
/// a custom button's reply. The listener last created is the one told.
/// </summary>
public abstract class STMarketingMessageInterface
{
    public static STMarketingMessageInterface Listener { get; private set; }

    protected STMarketingMessageInterface()
    {
        Listener = this;
    }

    public abstract void OnMessageShow(STMarketingMessage message);
    public abstract void OnMessageShowing(STMarketingMessage message);
    public abstract void OnMessageDismiss(STMarketingMessage message);
    public abstract void OnCustomButtonResponse(string message);
}
