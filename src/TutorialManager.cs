/*
 * Plays the voice-over for a tutorial step the first time it is needed. PlayTutorial asks the
 * saved tutorial data whether the step should play and, if so, calls PlayTutorialVO, which marks
 * the step played, picks a clip path by tutorial type and battle kind, and plays it on the
 * AudioSource that Start fetched and routed to the TutorialVO mixer group.
 */
using UnityEngine;

//Only exists in the scene
public class TutorialManager : MonoBehaviour 
{
    private static TutorialManager _instance = null;
    public static TutorialManager Instance
    {
        get
        {
            // Looks up the scene object only while none is cached; if there is none, it logs an
            // error and returns null.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
            }
            if (_instance == null)
            {
                Debug.LogError("No TutorialManager Script in scene! tried to get an Instance of it");
            }
            return _instance;
        }
    }

    private AudioSource _tutorialAudioSource;

	public bool PlayTutorial(TutorialType type)
    {
		if(GameData.Instance.data.tutorials.ShouldPlayTutorial(type))
        {
            PlayTutorialVO(type);
            return true;
        }
        
        return false;
        
    }

    public void PlayTutorialVO(TutorialType type)
    {
        // The step is marked played before a path is chosen, so it counts as played even for a
        // type with no clip.
        GameData.Instance.data.tutorials.SetTutorialPlayed(type);

	    // A type with no case below keeps this text, and it is passed to PlaySound as it is.
	    string VOPath = "voPathNotSet";

		// Megazord battles use their own clip set; TUT_COMBO there gets a text that is not an
		// audio path.
		if (BattleScene.Instance.IsMegazordBattle ())
		{
			switch (type)
			{
				case TutorialType.TUT_QTE:          VOPath =  "Audio/VO/tutorial_qte_mega";          break;
				case TutorialType.TUT_MULTITAP:     VOPath =  "Audio/VO/tutorial_multitap_mega";     break;
				case TutorialType.TUT_TAP:          VOPath =  "Audio/VO/tutorial_tap_mega";          break;
				case TutorialType.TUT_SWIPE:        VOPath =  "Audio/VO/tutorial_swipe_mega";        break;
				case TutorialType.TUT_RECOVER:      VOPath =  "Audio/VO/tutorial_recover_mega";      break;
				case TutorialType.TUT_GUARD:        VOPath =  "Audio/VO/tutorial_guard_mega";        break;
				case TutorialType.TUT_TARGET_SELECT:VOPath =  "Audio/VO/tutorial_choose_vivizord";   break;
				case TutorialType.TUT_COMBO:        VOPath =  "Not a possible use case";             break;
				default:                                                                             break;
			}
		}
		else
		{
			switch (type)
			{
				case TutorialType.TUT_QTE:          VOPath =  "Audio/VO/tutorial_qte";               break;
				case TutorialType.TUT_MULTITAP:     VOPath =  "Audio/VO/tutorial_multitap";          break;
				case TutorialType.TUT_TAP:          VOPath =  "Audio/VO/tutorial_tap";               break;
				case TutorialType.TUT_SWIPE:        VOPath =  "Audio/VO/tutorial_swipe";             break;
				case TutorialType.TUT_RECOVER:      VOPath =  "Audio/VO/tutorial_recover";           break;
				case TutorialType.TUT_GUARD:        VOPath =  "Audio/VO/tutorial_guard";             break;
				case TutorialType.TUT_TARGET_SELECT:VOPath =  "Audio/VO/tutorial_choose_vivix";      break;
				case TutorialType.TUT_COMBO:        VOPath =  "Audio/VO/PR_VO_Combo_instruction";    break;
				default:                                                                             break;
			}
		}

	    // Depends on Start having run, since _tutorialAudioSource is set only there.
	    st.Utils.PlaySound(VOPath, _tutorialAudioSource, 1f);
    }

    void Start()
    {
        // Needs an AudioSource on the same object.
        _tutorialAudioSource = gameObject.GetComponent<AudioSource>();
        _tutorialAudioSource.outputAudioMixerGroup = BattleScene.Instance.GetAudioMixerGroup("TutorialVO");
    }

    void Update ()
    {
	
	}
}
