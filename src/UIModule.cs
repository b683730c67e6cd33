/*
 * Base behaviour for the modules that UIManager stacks. ProcessTouches, called by the manager each
 * frame, dismisses the module when a touch ends outside an optional window rect, when any touch
 * ends if that flag is set, or when Escape is released. Dismissal goes through the overridable
 * DismissedByUser to ExitPanel, which unregisters from the manager, runs the exit delegate and
 * then destroys the object.
 */
using UnityEngine;

public class UIModule : MonoBehaviour
{
    public RectTransform touchOutsideToDismissWindow;
    public bool _dismissOnAnyTouchEnd;
    public bool _blocksViewCompletely;
    public bool _blocksInputToModulesBelow = true;
    protected bool _mouseButtonWasDownLastFrame = true;
    protected bool _atLeastOneTouchEndedEventRecieved = false;

    OnModuleExitDelegate _exitDelegate;
    public delegate void OnModuleExitDelegate();

    //==========================================================
    public bool BlocksView()
    {
        return _blocksViewCompletely;
    }

    public bool BlocksInput()
    {
        return _blocksInputToModulesBelow;
    }

    public virtual void ProcessTouches()
    {
        //Touch Phases never seem to register as ended, so check how many touches there are, and if one of them has ended...
        for (int i = 0; i < Input.touchCount; i++)
        {
            // The first ended touch this module sees is only recorded and skipped; only ended
            // touches after it can dismiss.
            if (Input.GetTouch(i).phase == TouchPhase.Ended && !_atLeastOneTouchEndedEventRecieved)
            {
                _atLeastOneTouchEndedEventRecieved = true;
                continue;
            }
            else
            {
                //We must have an up-stroke because in the earlier frame atLeastOne phase was marked as ended.
                //Which means they have finished tapping.
                if (!_atLeastOneTouchEndedEventRecieved || Input.GetTouch(i).phase != TouchPhase.Ended)
                {
                    continue;
                }
                else
                {
                    Vector2 touchPoint = Input.GetTouch(i).position;
                    // The window test runs before the any-touch flag, and either one returns at
                    // once.
                    if (touchOutsideToDismissWindow != null && !IsPointInsideWindow(touchPoint))
                    {
                        DismissedByUser();
                        return;
                    }
                    if (_dismissOnAnyTouchEnd)
                    {
                        DismissedByUser();
                        return;
                    }
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            DismissedByUser();
            return;
        }
    }

    protected bool IsPointInsideWindow(Vector2 point)
    {
        if (touchOutsideToDismissWindow == null)
        {
            Debug.LogWarning("IsPointInsideWindow called when no window assigned: " + gameObject.name);
            // With no window set, every point counts as inside, so nothing is dismissed as a touch
            // outside.
            return true;
        }
        return RectTransformUtility.RectangleContainsScreenPoint(touchOutsideToDismissWindow, point, UIManager.Instance.GetCamera());
    }

    public virtual void DismissedByUser()
    {
        ExitPanel();
    }

    public virtual void ExitPanel()
    {
        // Removal happens before the delegate runs, so a delegate that opens new modules sees the
        // stack without this one.
        UIManager.Instance.RemoveModule(this);
        if (_exitDelegate != null)
        {
            _exitDelegate();
        }
        Destroy(this.gameObject);
    }

    public void SetOnExitDelegate(OnModuleExitDelegate exitDelegate)
    {
        _exitDelegate = exitDelegate;
    }
}
