/*
 * Asks the in-app review helper to try showing a review prompt when this object starts.
 */
using UnityEngine;

public class InAppReviewManager : MonoBehaviour
{
	void Start ()
	{
		STInAppReview.instance.TryShowInAppReview ();
	}
}
