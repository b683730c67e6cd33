/// <summary>
/// The marketing message on screen, as its listener sees it. Dismiss closes it in Swrve.
/// </summary>
public class STMarketingMessage
{
    public string _name;

    public void Dismiss()
    {
        Utopia.SwrveInterface.DismissMessage();
    }
}

/// <summary>
/// Told when a marketing message is shown, each frame while it shows, when it is dismissed, and of
/// a custom button's reply.
/// </summary>
public abstract class STMarketingMessageInterface
{
    public abstract void OnMessageShow(STMarketingMessage message);
    public abstract void OnMessageShowing(STMarketingMessage message);
    public abstract void OnMessageDismiss(STMarketingMessage message);
    public abstract void OnCustomButtonResponse(string message);
}
