/*
 * Tries to play an advert for its zone at start, reporting analytics when none showed.
 */
using UnityEngine;

public class AdvertEntryPoint : MonoBehaviour
{
    public AdvertZones zone;

    void Start()
    {
        if(!AdvertManager.Instance.PlayAd(zone))
        {
            PR_Analytics.Instance.AdvertNotShownSoCanShowMessageEvent(zone.ToString());
        }
    }
}
