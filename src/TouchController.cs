using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

//Only exists in the scene

// This component Handles touch events in world space for all TouchableGameObjects

//Controller currently only does World Space Touches
//Uses FingerID to track touches for each one as it changes.. no need for TouchID system at the moment although that would also work fine
// Also uses some Camera Stuff to allow for UI touches with perspective cameras.. 
public class TouchController : MonoBehaviour {

    //Set sceneCameras in the editor as they are dependant on scene and renderturn order.. should be set for render Turn order Render this time in update to affect all objects
    public Camera[] _orderedSceneCameras;

    //Not set as we don't do mouse input currently
    bool _isUsingMouse = false;
    //Touch Controller has different input states for the game mode it is currently in.. loading();

    public static TouchController Instance
    {
        // Lazily finds the controller in the scene; when none exists it logs and returns null.
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TouchController)) as TouchController;
            }
            if (_instance == null)
            {
                Debug.Log("No TouchController Script in scene! tried to get an Instance of it");
                
            }
            return _instance;
        }
    }

    public enum TouchState
    {
        IN_GAME,
        PAUSED,
        TARGET_TUTORIAL,
        COMBO_TUTORIAL
    }
    TouchState _currentTouchState = TouchState.IN_GAME;

    void Awake()
    {
        // The static lists outlive the scene, so a new controller clears them and starts with no
        // touches or registered objects.
        AppController.Instance.StartApp();

        _touchList.Clear(); 
        _touchableGameObjects.Clear(); 
        _deadObjects.Clear();

        ValidateCamera();
    }

    void ValidateCamera()
    {
        // Logs an error only when the array is empty or every entry is null.
        foreach (Camera camera in _orderedSceneCameras)
        {
            //If this is not null, it is ok, just do the distance based thing
            if (camera != null)
            {
                return;
            }            
        }

        Debug.LogError("FIXME - NO CAMERAS ADDED TO TOUCH CONTROLLER IN EDITOR!");
    }
    
    //This assumes that the touchableGameObject has a TouchableGameObject Component.. 
    public void AddTouchableGameObject(TouchableGameObject newTouchableGameObject)
    {
        _touchableGameObjects.Add (newTouchableGameObject);
    }
    
    /// <summary>
    /// Setting the same state again is allowed but logged as a warning.
    /// </summary>
    public void SetTouchState(TouchState newTouchState)
    { 
        if (_currentTouchState == newTouchState)
        {
            Debug.LogWarning("Tried to set touch state to the same value it already was : " + newTouchState);
        }
        _currentTouchState = newTouchState;
        Debug.Log("TouchController entered \"" + _currentTouchState + "\" state");        
    }
    
    public TouchState GetTouchState()
    {
        return _currentTouchState;
    }

    GameObject _touchBlockingObject;

    //Used by In app purchase dialog boxes.. to prioritise the touch over everything else... 
    public void DisableAllTouchesWhileActive(GameObject touchBlockingObject, bool replaceExistingBlockingObject = false)
    {
       
            // An existing blocking object is kept unless replaceExistingBlockingObject is true;
            // either way all current touches are ended.
            if(_touchBlockingObject == null || replaceExistingBlockingObject)
            {
                _touchBlockingObject = touchBlockingObject;
            }
     
        ForceEndAllTouches();
    }

    public bool TouchesAreDisabled()
    {
        // A destroyed blocking object compares equal to null under Unity's object equality, which
        // re-enables touches.
        return _touchesDisabled || _touchBlockingObject != null;
    }


    bool _touchesDisabled = false;

    public void DisableAllTouches()
    {
        _touchesDisabled = true;
        ForceEndAllTouches();
    }

    public void EnableAllTouches()
    {
        _touchesDisabled = false;
    }



    static List<TouchData> _touchList = new List<TouchData>();
    static List<TouchableGameObject> _touchableGameObjects = new List<TouchableGameObject>();
    static List<GameObject> _deadObjects = new List<GameObject>();

    private static TouchController _instance;

    /// <summary>
    /// Set by ForceEndAllTouches, which clears _touchList. Update checks it after every message and
    /// returns at once, because continuing a foreach over the cleared list would throw.
    /// </summary>
    bool _touchesForcedToEndMidFrame = false;
    void Update ()
    {
        // Reset each frame so an early return in one frame does not affect the next.
        _touchesForcedToEndMidFrame = false;

        // While blocked the whole frame is skipped, including Escape handling and touch cleanup.
        if(_touchBlockingObject != null || _touchesDisabled)
        {
            return; 
        }

        HandleMouseTouches();

        AddNewTouches();

        // For each touch and each camera in order, hit messages go nearest-first to objects under
        // the ray. Every registered object then gets the any-touch message, so it receives that
        // message once per camera per touch.
        foreach(TouchData touch in _touchList)
        {
            foreach(Camera cam in _orderedSceneCameras)
            {
                RaycastHit[] raycastHits = GetSortedRaycastHits(touch, cam);

                foreach(RaycastHit hit in raycastHits)
                {
                    SendTouchHitMessages(touch, hit);

                    if(_touchesForcedToEndMidFrame)
                    {
                        return; 
                    }
                }

                SendTouchAnyMessages(touch);

                if (_touchesForcedToEndMidFrame)
                {
                    return;
                }
            }
        }

		// Escape is only processed if no message ended all touches earlier in this frame.
		if (Input.GetKeyUp (KeyCode.Escape)) 
        {
            foreach(TouchableGameObject tGO in _touchableGameObjects)
            {
                if(tGO == null || tGO.gameObject == null || tGO.gameObject.activeSelf == false || tGO.validTouchStates.Contains(_currentTouchState) == false)
                {
                    continue;
                }
                
                // With default options Unity logs an error when the object has no method of this
                // exact name, so receivers must use the same spelling.
                tGO.gameObject.SendMessage("RecievedAndroidBackMessage");

                if (_touchesForcedToEndMidFrame)
                {
                    return;
                }
            }
        }


        CleanUpTouches();
    }     

    void HandleMouseTouches()
    {
    }

    /// <summary>
    /// A touch enters the list only on its Began phase; later phases update the entry with the same
    /// fingerId.
    /// </summary>
    void AddNewTouches()
    {
        for(int i = 0; i < Input.touchCount; i++)
        {
            if(Input.touches[i].phase == TouchPhase.Began)
            {
                _touchList.Add(new TouchData(Input.touches[i]));
            }

            UpdateTouchList(Input.touches[i]);
        }
    }

    void UpdateTouchList(Touch newTouch)
    {
        for(int i = 0; i < _touchList.Count; i++)
        {
            if(_touchList[i].fingerId == newTouch.fingerId)
            {
                _touchList[i].SetTouch(newTouch);
                break;
            }
        }
    }

    RaycastHit[] GetSortedRaycastHits(TouchData touchData, Camera cam)
    {
        //Set the camera we are using
        touchData.cameraCurrent = cam;
        // Also stores the camera and ray on touchData, so receivers such as TouchDrag read the ray
        // of the camera currently being processed.
        Ray screenRay = cam.ScreenPointToRay(touchData.position);

        //Set the camera ray
        touchData.ray = screenRay;

        //Get a list of all the raycast hit objects
        RaycastHit[] raycastHits = Physics.RaycastAll(screenRay);

        //Z Sort all results to append a layer of depth system to the game view.. this makes sorting more reliable
        Array.Sort(raycastHits, (x, y) => x.distance.CompareTo(y.distance));

        return raycastHits;
    }

    void SendTouchHitMessages(TouchData touchData, RaycastHit hit)
    {
        //See if any of the registered TouchableGameObjects are on the raycast object
        foreach(TouchableGameObject tGO in _touchableGameObjects)
        {
            // Skips destroyed and inactive objects and any object whose validTouchStates excludes
            // the current state.
            if(tGO == null || tGO.gameObject == null || touchData == null || tGO.gameObject.activeSelf == false || tGO.validTouchStates.Contains(_currentTouchState) == false)
            {
                continue;
            }
            
            //Send the correct touch message depending on the phase it is in..
            if(tGO.gameObject.Equals(hit.transform.gameObject))
            {
                // Canceled touches get no message here; CleanUpTouches removes them.
                switch(touchData.phase)
                {
                    case TouchPhase.Began:
                        tGO.gameObject.SendMessage("ReceivedHitTouchBeganMessage", touchData);
                        break;
                    case TouchPhase.Moved:
                        tGO.gameObject.SendMessage("ReceivedHitTouchMovedMessage", touchData);
                        break; 
                    case TouchPhase.Stationary:
                        tGO.gameObject.SendMessage("ReceivedHitTouchStationaryMessage", touchData);
                        break; 
                    case TouchPhase.Ended:
                        tGO.gameObject.SendMessage("ReceivedHitTouchEndedMessage", touchData);
                        break; 
                }

                if(_touchesForcedToEndMidFrame)
                {
                    return;
                }
            }           
        }
    }

    void SendTouchAnyMessages(TouchData touchData)
    {
        //Send to all registered TouchableGameObjects
        foreach (TouchableGameObject tGO in _touchableGameObjects)
        {
            if (tGO == null || tGO.gameObject == null || touchData == null || tGO.gameObject.activeSelf == false || tGO.validTouchStates.Contains(_currentTouchState) == false)
            {
                continue;
            }

            //Send the correct touch messageafter hit messages..
            switch (touchData.phase)
            {
                case TouchPhase.Began:
                    tGO.gameObject.SendMessage("ReceivedAnyTouchBeganMessage", touchData);
                    break;
                case TouchPhase.Moved:
                    tGO.gameObject.SendMessage("ReceivedAnyTouchMovedMessage", touchData);
                    break;
                case TouchPhase.Stationary:
                    tGO.gameObject.SendMessage("ReceivedAnyTouchStationaryMessage", touchData);
                    break;
                case TouchPhase.Ended:
                    tGO.gameObject.SendMessage("ReceivedAnyTouchEndedMessage", touchData);
                    break;
            }

            if (_touchesForcedToEndMidFrame)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Ended and Canceled touches are removed only after this frame's messages, so receivers see
    /// the Ended phase exactly once.
    /// </summary>
    void CleanUpTouches()
    {       
        //Remove ended or cancelled touches from current frame
        _touchList.RemoveAll(item => item.phase == TouchPhase.Ended || item.phase == TouchPhase.Canceled);
               
        
        // Each removal is followed at once by break, so the modified list is never enumerated
        // further; one entry is removed per dead object.
        foreach(GameObject deadGameObject in _deadObjects)
        {
            foreach (TouchableGameObject tGO in _touchableGameObjects)
            {
                if (tGO.gameObject == deadGameObject)
                {
                    _touchableGameObjects.Remove(tGO);
                    break;
                }
            }
        }
        _deadObjects.Clear (); 

        // If Input reports no touches while entries remain tracked, receivers get ForceEndTouch
        // and the list is cleared.
        if (!_isUsingMouse && Input.touchCount == 0 && _touchList.Count > 0) 
        {
            ForceEndAllTouches();
        }
    }

    //Useful to tell game elements that the touch ended, giving the touch data isnt safe. Also can be used to force mouse touchs etc
    public void ForceEndAllTouches()
    {
        // Every registered object with a live GameObject gets ForceEndTouch, whatever its active
        // flag or touch state.
        foreach(TouchableGameObject tGO in _touchableGameObjects)
        {
            if(tGO.gameObject != null)
            {
                tGO.gameObject.SendMessage("ForceEndTouch");
            }
        }

        _touchList.Clear(); 

        // Tells the Update loops to stop immediately, since _touchList was just cleared.
        _touchesForcedToEndMidFrame = true; 
    }
}
