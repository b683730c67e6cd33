// Stand-in for the store's in-app review prompt: the prompt is the device's, so each request is recorded and logged.
using UnityEngine;

namespace StoreReview
{
    public static class ReviewPrompt
    {
        public static int Requests { get; set; }

        public static void RequestReview()
        {
            Requests++;
            Debug.Log("[StoreReview] review prompt requested");
        }
    }
}
