/*
 * A persistent singleton that keeps a stack of UI modules parented to a base canvas, with the last
 * one added on top. Each frame it passes touches from the top module downward until one blocks
 * input. When the view-blocking state changes, it hides the modules under the topmost
 * view-blocking one and turns the main and UI cameras off or on. Adding or removing a module
 * checks again whether any module blocks input and disables or re-enables the app's touch
 * controller; a scene load resets that state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
	static UIManager _instance;
	Canvas _baseCanvas;
    Camera _cam;

	List<UIModule> _modules = new List<UIModule>();
    bool _isBlockingOtherInputsToApp;
    bool _wasBlocking;
    bool _stopProcessingInput;

	//======================================================
	public static UIManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<UIManager>();
			}

			//If theres no Instance in the scene, add one.
			if(_instance == null)
			{
				Debug.LogWarning("No UIManager Script in scene. Creating One");
				// The created instance is returned without being cached, so later calls have to
				// find it through the scene search.
				GameObject go = st.Utils.Instantiate("Prefabs/CanvasUI/UIManager");
				UIManager instance = go.GetComponent<UIManager>();
				return instance;
			}
			return _instance;
		}
	}

	void Awake()
	{
		// Needs a child named BaseCanvas with a Canvas and a Camera on this object; the object is
		// kept across scene loads.
		_baseCanvas = transform.Find("BaseCanvas").GetComponent<Canvas>();
        _cam = GetComponent<Camera>();
        DontDestroyOnLoad(this.gameObject);
	}

	public GameObject CreateMessageBox(string messageStringID, UIModule.OnModuleExitDelegate exitDelegate = null)
	{
		GameObject box = InstantiateUIModule("Prefabs/CanvasUI/MessageBox");

		MessageBox boxComponenet = box.GetComponent<MessageBox>();
        boxComponenet.SetMessageTextByStringID(messageStringID);
        boxComponenet.SetOnExitDelegate(exitDelegate);
		return box;
	}
	
	public GameObject CreateYesNoMessageBox(string messageStringID, UIModule.OnModuleExitDelegate exitDelegate = null, MessageBoxYesNo.OnYesDelegate yesDelegate = null, MessageBoxYesNo.OnNoDelegate noDelegate = null)
	{
		GameObject box = InstantiateUIModule("Prefabs/CanvasUI/MessageBoxYesNo");
		MessageBoxYesNo boxComponenet = box.GetComponent<MessageBoxYesNo>();
		
		boxComponenet.SetMessageTextByStringID(messageStringID);
		
		boxComponenet.SetOnExitDelegate(exitDelegate);
		boxComponenet.SetOnYesDelegate(yesDelegate);
		boxComponenet.SetOnNoDelegate(noDelegate);

		return box;
	}

	public GameObject InstantiateUIModule(string prefabPath)
	{
		GameObject module = st.Utils.Instantiate(prefabPath);
		// On failure the object is returned as it is and nothing is registered, so the caller may
		// get null or an object the manager does not track.
		if(module == null)
		{
			Debug.LogError("UIManager failed to Instantiate : " + prefabPath);
			return module;
		}

		UIModule moduleComponenet = module.GetComponent<UIModule>();
		if(moduleComponenet == null)
		{
			Debug.LogError("No UIModule script on instatiated ui prefab! : " + prefabPath);
			return module;
		}

		//Parent to canvasBase.
		module.transform.SetParent(_baseCanvas.transform, false);
		// The last sibling draws on top, which matches its place at the end of _modules.
		module.transform.SetAsLastSibling();

		//Add to modules list.
		_modules.Add(moduleComponenet);

        UpdateInitBlocking();

        // If this runs inside a module's ProcessTouches, ProcessInput stops after that module, so
        // the changed stack gets no more touches this frame.
        _stopProcessingInput = true;

        return module;
	}

	public void RemoveAllModules()
	{
        //We need to go backwards to call ExitPanel() because these things have coroutines to get removed
        for (int i = _modules.Count - 1; i > -1; i--)
        {
            // Each base ExitPanel removes its module from _modules, so going backwards keeps the
            // remaining indices valid.
            _modules[i].gameObject.SendMessage("ExitPanel");
        }
	}

	public void RemoveModule(UIModule module)
	{
		// A module missing from the list only logs an error; input blocking is still checked
		// again.
		if(!_modules.Remove(module))
		{
			Debug.LogError("Failed to remove module from module stack!!");
		}
		_stopProcessingInput = true;
		UpdateInitBlocking();
	}

	public bool HasModule(string moduleName)
	{
		foreach(UIModule module in _modules)
		{
			if(module.gameObject.name.Contains(moduleName))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsBlockingView()
	{
		foreach(UIModule module in _modules)
		{
			if(module.BlocksView())
			{
				return true;
			}
		}
		return false;
	}

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    void OnLevelLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
	{
        // The flag is cleared first, so a load with no blocking module does not re-enable touches;
        // only a blocking module disables them again.
        _isBlockingOtherInputsToApp = false;

        UpdateInitBlocking();
    }

    void UpdateInitBlocking()
    {
        //go through all modules until one of them claims to be blocking inputs to the actual app.
        bool foundBlocker = false;
        foreach (UIModule module in _modules)
        {
            if (module.BlocksInput())
            {
                foundBlocker = true;
                // The first input-blocking module from the bottom of the stack disables touches
                // and also refreshes which modules are hidden.
                DisableBlockedModules();
                break;
            }
        }

        // Touches are re-enabled only if this manager itself had disabled them.
        if (!foundBlocker && _isBlockingOtherInputsToApp)
        {
            ReEnableOtherAppInput();
        }
        else if(foundBlocker)
        {
            DisableOtherAppInput();
        }
    }

    void DisableOtherAppInput()
    {
        _isBlockingOtherInputsToApp = true;
        if (TouchController.Instance == null )
        {
            return;
        }

        TouchController.Instance.DisableAllTouches();
    }

    void ReEnableOtherAppInput()
    {
        _isBlockingOtherInputsToApp = false;
        if (TouchController.Instance == null)
        {
            return;
        }

        TouchController.Instance.EnableAllTouches();
    }

    public Camera GetCamera()
    {
        return _cam;
    }

    void Update()
    {
        ProcessInput();

        DisableBlockedStuff();
    }

    void DisableBlockedStuff()
    {
        bool isBlocking = IsBlockingView();
        // Module visibility and the cameras change only on the frame the view-blocking state
        // changes.
        if ( isBlocking != _wasBlocking)
        {
            DisableBlockedModules();


            if (CameraInstance_Main.Instance != null && CameraInstance_Main.Instance.GetCamera() != null)
            {
                UpdateBlockedCamera(CameraInstance_Main.Instance.GetCamera(), isBlocking);
            }

            if (CameraInstance_UI.Instance != null && CameraInstance_UI.Instance.GetCamera() != null)
            {
                UpdateBlockedCamera(CameraInstance_UI.Instance.GetCamera(), isBlocking);
            }
        }
        _wasBlocking = isBlocking;
    }

    void DisableBlockedModules()
    {
        //Loop through everything, disabling any gameobject that's behind the UIWindow.
        bool blocked = false;
        // Walks down from the top: modules down to and including the topmost view-blocking one
        // stay active, and all below it are deactivated, so [A, B(blocks view), C] keeps C and B
        // and hides A.
        for (int i = _modules.Count - 1; i >= 0; i--)
        {
            _modules[i].gameObject.SetActive(!blocked);

            if (_modules[i].BlocksView())
            {
                blocked = true;
            }
        }
    }

    void UpdateBlockedCamera(Camera cam, bool isBlocking)
    {
        if (isBlocking)
        {
            cam.enabled = false;
        }
        else
        {
            cam.enabled = true;
        }
    }

    //Loop through all touches, eat the inputs.
    void ProcessInput()
    {
        _stopProcessingInput = false;

        for (int i = _modules.Count - 1; i >= 0; i--)
        {
            // The top module always gets touches, and the loop only moves down past modules that
            // do not block input.
            _stopProcessingInput = _modules[i].BlocksInput();

            UIModule module = _modules[i];

            _modules[i].ProcessTouches();

            if (_stopProcessingInput)
            {
                return;
            }
        }
    }
}
