/*
 * Holds the round number and enemy images for one multi-battle portrait.
 */
using UnityEngine;
using UnityEngine.UI;

public class amChallengePortrait : MonoBehaviour
{
    public Image roundImage;
    public Image portraitImage;
}
