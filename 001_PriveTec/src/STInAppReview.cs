using UnityEngine;

/// <summary>
/// Asks for the store's review prompt. The prompt itself belongs to the device, so the request is
/// logged.
/// </summary>
public class STInAppReview
{
    public static readonly STInAppReview instance = new STInAppReview();

    public void TryShowInAppReview()
    {
        Debug.Log("STInAppReview: in-app review requested");
    }
}
