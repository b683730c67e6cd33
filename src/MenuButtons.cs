/*
 * Creates the four corner buttons of the chapter-select menu at Start. Each prefab is
 * instantiated, parented here, sized from the UI camera's visible height, placed in a viewport
 * corner and given that camera for touch. The rangers, parents and music buttons get tap
 * callbacks: one opens a ranger progress screen, one opens the parent gate, and one toggles music.
 * The music state persists in PlayerPrefs and is reapplied at startup through InitMusic.
 * EnableTouch and DisableTouch forward to every button in _buttons, so they only reach buttons
 * that Start has already created.
 */
using UnityEngine;

using System.Collections.Generic;

public class MenuButtons : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key holding the MusicStatus value as an int. A missing key reads as MUSIC_ON.
    /// </summary>
    string _musicPrefString = "MusicStatus";
    enum MusicStatus
    {
        MUSIC_ON,
        MUSIC_OFF,
    }

    /// <summary>
    /// Filled in Start in this order: PriveTec, rangers, parents, music.
    /// </summary>
    List<GameObject> _buttons = new List<GameObject>();

    void Start()
    {
        float zdepth = 6;

        Camera cam = CameraInstance_UI.Instance.GetCamera();

        // Unity's viewport origin (0,0) is the bottom-left corner. So "topLeft" and "topRight" lie
        // on the bottom edge and the "bottom" pair on the top edge, and the inward offsets below
        // follow that.
        Vector3 topLeft = cam.ViewportToWorldPoint(new Vector3( 0, 0, zdepth));
        Vector3 topRight = cam.ViewportToWorldPoint(new Vector3( 1, 0, zdepth));
        Vector3 bottomLeft = cam.ViewportToWorldPoint(new Vector3( 0, 1, zdepth));
        Vector3 bottomRight = cam.ViewportToWorldPoint(new Vector3( 1, 1, zdepth));

        // Offset from screen(viewport) edges
        float offsetFromEdge = 0.02f * Mathf.Abs(topLeft.y - bottomLeft.y);

        // determine position vectors for the 3 buttons
        Vector3 position = Vector3.zero;

        Vector3 menuButtonScale = new Vector3( offsetFromEdge * 5, offsetFromEdge * 5, offsetFromEdge * 5);
        Vector3 rangerButtonScale = new Vector3( offsetFromEdge * 7, offsetFromEdge * 7, offsetFromEdge * 7);

        // No tap delegate is assigned to this button here, only the camera.
        _buttons.Add(st.Utils.Instantiate("PriveTecButton"));
        _buttons[_buttons.Count-1].name = "PriveTecButton";
        _buttons[_buttons.Count-1].transform.parent = gameObject.transform;
        _buttons[_buttons.Count-1].transform.localScale = rangerButtonScale;
        position = topRight + new Vector3(  -offsetFromEdge, offsetFromEdge, 0);
        // Moves the centre inward by half the button's scale on each axis, so the button sits
        // inside the margin.
        position.x -= 0.5f * _buttons[_buttons.Count-1].transform.localScale.x;
        position.y += 0.5f * _buttons[_buttons.Count-1].transform.localScale.y;
        _buttons[_buttons.Count-1].transform.position = position;
        _buttons[_buttons.Count-1].GetComponent<TouchBasic>().SetAssociatedCamera(cam);

        // rangers button
        _buttons.Add(st.Utils.Instantiate("Prefabs/ChapterSelect/Buttons/RangersButton"));
        _buttons[_buttons.Count-1].transform.parent = gameObject.transform;
        _buttons[_buttons.Count-1].transform.localScale = rangerButtonScale;
        position = topLeft + new Vector3(  offsetFromEdge, offsetFromEdge, 0);
        position.x += 0.5f * _buttons[_buttons.Count-1].transform.localScale.x;
        position.y += 0.5f * _buttons[_buttons.Count-1].transform.localScale.y;
        _buttons[_buttons.Count-1].transform.position = position;
        _buttons[_buttons.Count-1].GetComponent<TouchBasic>().SetAssociatedCamera(cam);
        _buttons[_buttons.Count-1].GetComponent<TouchBasic>().SetOnTouchBeganDelegate( OnRangersTapped);

        // button for parent sel center
        _buttons.Add(st.Utils.Instantiate("Prefabs/ChapterSelect/Buttons/ParentsButton"));
        _buttons[_buttons.Count-1].transform.parent = gameObject.transform;
        _buttons[_buttons.Count-1].transform.localScale = menuButtonScale;
        position = bottomRight + new Vector3( -offsetFromEdge, -offsetFromEdge, 0);
        position.x -= 0.5f * _buttons[_buttons.Count-1].transform.localScale.x;
        position.y -= 0.5f * _buttons[_buttons.Count-1].transform.localScale.y;
        _buttons[_buttons.Count-1].transform.position = position;
        _buttons[_buttons.Count-1].GetComponent<TouchBasic>().SetAssociatedCamera(cam);
        _buttons[_buttons.Count-1].GetComponent<TouchBasic>().SetOnTouchBeganDelegate( OnParentsTapped);

        // music button
        _buttons.Add(st.Utils.Instantiate("Prefabs/ChapterSelect/Buttons/MusicButton"));
        _buttons[_buttons.Count-1].transform.parent = gameObject.transform;
        _buttons[_buttons.Count-1].transform.localScale = menuButtonScale;
        // Sits left of the parents button. With scale 1 and margin 0.2, the parents button spans
        // right-1.2 to right-0.2 and this one spans right-2.4 to right-1.4, one margin apart.
        position = bottomRight + new Vector3( -offsetFromEdge*2, -offsetFromEdge, 0);

        position.x -= 1.5f * _buttons[_buttons.Count-1].transform.localScale.x;
        position.y -= 0.5f * _buttons[_buttons.Count-1].transform.localScale.y;
        _buttons[_buttons.Count-1].transform.position = position;
        _buttons[_buttons.Count-1].GetComponent<TouchBasic>().SetAssociatedCamera(cam);
        _buttons[_buttons.Count-1].GetComponent<TouchBasic>().SetOnTouchBeganDelegate( OnMusicTapped, _buttons[_buttons.Count-1]);
        // Runs after the music button exists, so a saved "off" state sets both the audio and its
        // material.
        InitMusic(_buttons[_buttons.Count-1]);
    }

	public void EnableTouch()
	{
        for( int i = 0; i < _buttons.Count; ++i)
        {
            _buttons[i].GetComponent<TouchBasic>().EnableTouch();
        }
	}

	public void DisableTouch()
	{
        for( int i = 0; i < _buttons.Count; ++i)
        {
            _buttons[i].GetComponent<TouchBasic>().DisableTouch();
        }
	}

    public void OnParentsTapped(GameObject button)
    {
        AppController.Instance.TouchFeedback(true);
        Debug.Log("OnParentsTapped");

        // Ends every active touch before the parent gate module is created.
        TouchController.Instance.ForceEndAllTouches();
        UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/ParentCenter/ParentGate");
    }

    public void OnMusicTapped(GameObject button)
    {
        AppController.Instance.TouchFeedback(true);
        Debug.Log("OnMusicTapped");
        AudioSnapshotManager snaps = CameraInstance_UI.Instance.gameObject.GetComponent<AudioSnapshotManager>();

        // Toggles the stored state, which defaults to on. Turning off calls MusicOff(0.5f) and
        // sets the OFF material. Turning on calls MusicOn(0.5f), sets the ON material and shows a
        // message box for "U_STR_UNMUTE".
        MusicStatus status = (MusicStatus)PlayerPrefs.GetInt( _musicPrefString, (int)MusicStatus.MUSIC_ON);
        if ( status == MusicStatus.MUSIC_ON)
        {
            snaps.MusicOff(0.5f);
            PlayerPrefs.SetInt( _musicPrefString, (int)MusicStatus.MUSIC_OFF);
            button.GetComponent<Renderer>().material = st.Utils.LoadMaterial("Materials/NewUI/MainMenu/MusicButton_OFF");
        }
        else
        {
            snaps.MusicOn(0.5f);
            PlayerPrefs.SetInt( _musicPrefString, (int)MusicStatus.MUSIC_ON);
            button.GetComponent<Renderer>().material = st.Utils.LoadMaterial("Materials/NewUI/MainMenu/MusicButton_ON");
            UIManager.Instance.CreateMessageBox("U_STR_UNMUTE", null);
        }
    }

    public void InitMusic( GameObject musicButton)
    {
        MusicStatus status = (MusicStatus)PlayerPrefs.GetInt( _musicPrefString, (int)MusicStatus.MUSIC_ON);
        // Only the off state is applied. When music is on, the audio and the button's material are
        // left unchanged. MusicOff gets 0 here, against 0.5 in the toggle.
        if( status == MusicStatus.MUSIC_OFF )
        {
            AudioSnapshotManager snaps = CameraInstance_UI.Instance.gameObject.GetComponent<AudioSnapshotManager>();
            snaps.MusicOff(0f);
            musicButton.GetComponent<Renderer>().material = st.Utils.LoadMaterial("Materials/NewUI/MainMenu/MusicButton_OFF");    
        }
    }

    public void OnRangersTapped(GameObject button)
    {
        AppController.Instance.TouchFeedback(true);

        Camera cam = CameraInstance_UI.Instance.GetCamera();
        // World point at the viewport centre, one unit from the camera.
        Vector3 centerPosition = cam.ViewportToWorldPoint( new Vector3( 0.5f, 0.5f, 1f));

        GameObject rangerProgressMenu = st.Utils.Instantiate( "Prefabs/ChapterSelect/RangerProgress/RangerProgressScreen", centerPosition, Quaternion.identity);
        // Hands the new screen to TouchController, which disables all touches while that screen is
        // active.
        TouchController.Instance.DisableAllTouchesWhileActive(rangerProgressMenu, false);
    }

    public void OnLanguageTapped( GameObject button)
    {
        AppController.Instance.TouchFeedback(true);
        // Opens the language select UI module after the touch feedback.
        UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/LanguageSelectMenu"); 
    }
}
