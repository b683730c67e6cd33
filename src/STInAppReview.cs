/// <summary>
/// Asks the store for its review prompt; the device decides whether it shows.
/// </summary>
public class STInAppReview
{
    public static readonly STInAppReview instance = new STInAppReview();

    public void TryShowInAppReview()
    {
        StoreReview.ReviewPrompt.RequestReview();
    }
}
