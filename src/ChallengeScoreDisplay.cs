using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Live score readout during play, refreshed every frame from the arena manager.
/// </summary>
public class ChallengeScoreDisplay : UIModule
{
    [SerializeField]
    public Text score;

    // Use this for initialization
    void Start () 
    {
        score.text = ArenaManager.Instance.GetScore().ToString();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Polled each frame so it always shows the current score without needing an event.
        score.text = ArenaManager.Instance.GetScore().ToString();
    }
}
