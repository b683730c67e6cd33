/*
 * Turns horizontal drags on the UI camera into a scroll offset and animates that offset to item
 * positions. An item is centred when the offset equals minus its position. A touch records its
 * start point and offset when it begins. Once horizontal movement passes a threshold, it drags the
 * offset and claims the touch. On release it moves to a neighbouring item after a flick, or
 * otherwise to the nearest item. Update advances any animation, recomputes the current and
 * secondary item indexes and times held touches. AddItemPosition and SetClampPositions are called
 * by SlidingPanelMenu.AddPanel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drag logic for panels, per-item movement time
/// </summary>
public class SlidingPanelMotionControl : TouchBasic
{
    //========================================================================================
    //	INTERNAL
    //========================================================================================
    private float _currentOffset;

    private Vector3 _touchStart;
    private bool _swipeActive;
    
    private Camera _camera;

    //bounds of drag controller
    private float _minX;
    private float _maxX;

    private List<float> _itemPositions;
    private List<float> ItemPositions
    {
        get
        {
            if (_itemPositions == null)
            {
                _itemPositions = new List<float>();
            }
            return _itemPositions;
        }
    }

    private bool _hasTargetOffset;
    private float _targetOffset;
    private float _targetStartOffset;

    private float _targetMovementTime;
    /// <summary>
    /// Replaced each time SetTargetItem starts a new animation.
    /// </summary>
    private float _targetMovementTimeTotal = 1f;

    //auto scroll closest item on end touch functionality
    private bool _touchHeld;
    private float _touchDuration;
    /// <summary>
    /// A touch held longer than this snaps to the nearest item on release.
    /// </summary>
    private const float _maxTouchDurationBeforeMoveToClosestItem = 0.5f;
    private bool _goToClosestItemOnRelease;

    //current item
    private int _currentItemIndex;
    private int _secondClosestIndex;

    private float _offsetAtTouchBegan;
    private float _touchStartTime;
    private bool _isBeingTouched;

    public int GetCurrentItemIndex()
    {
        return _currentItemIndex;
    }

    public void SetStartingOffset( int itemIndex)
    {
        _currentOffset = -ItemPositions[itemIndex];
    }

    public void SetTargetItem( int itemIndex)
    {
        if(itemIndex < 0 || itemIndex >= ItemPositions.Count )
        {
            Debug.LogError("Invalid itemIndex passed to SlidingPanelMotionControl::SetTargetItem -> " + itemIndex);
            return;
        }

        // Targets are ignored while a swipe is active, so a drag is never interrupted.
        if( _swipeActive ) { return; }

        _hasTargetOffset = true;
        _targetStartOffset = _currentOffset;
        _targetOffset = -ItemPositions[itemIndex];
        _targetMovementTime = 0f;

        // more positions == more time
        float dist = Mathf.Abs(itemIndex - _currentItemIndex) / (float)ItemPositions.Count;
        _targetMovementTimeTotal = 0.25f + (dist * 1.5f);
    }

    public float GetOffset()
    {
        return _currentOffset;
    }

    public void SetOffset( float offset)
    {
        _currentOffset = offset;
    }

    public float GetMinX()
    {
        return _minX;
    }

    public float GetMaxX()
    {
        return _maxX;
    }

    bool _touchEnabled = true;
    public void SetTouch( bool enabled)
    {
        _touchEnabled = enabled;
    }

    int _firstTouchFingerId;

    public void AddItemPosition( float position)
    {
        ItemPositions.Add(position);

        // update bounds
        if (position > -_minX)
        {
            _minX = -position;
        }

        if (position < _maxX)
        {
            _maxX = position;
        }
    }

    //========================================================================================
    //	TOUCH LOGIC
    //========================================================================================
    protected override void OnTouchBegan_Unowned( TouchData data)
    {
        if( !_touchEnabled ) { return; }

        // Only the first finger is tracked. Other fingers are ignored until its touch ends.
        if( _isBeingTouched) { return; }
        else
        {
            _isBeingTouched = true;
            _firstTouchFingerId = data.fingerId;
        }

        // A touch during an animation cancels it (see below) and marks the release to snap to the
        // nearest item.
        if(_hasTargetOffset)
        {   _goToClosestItemOnRelease = true; }
        else
        {   _goToClosestItemOnRelease = false; }

        // Converts screen to viewport to world at depth 2, giving the start point in the same
        // world units as the offset.
        _touchStart = _camera.ScreenToViewportPoint( new Vector3(data.position.x, data.position.y, 2f));
        _touchStart = _camera.ViewportToWorldPoint(_touchStart);

        _offsetAtTouchBegan = _currentOffset;

        _touchStartTime = Time.time;

        _swipeActive = false;
        _hasTargetOffset = false;
        _touchHeld = true;
    }

    protected override void OnTouchMoved_Any( TouchData data)
    {
        if( !_touchEnabled ) { return; }

        if( _firstTouchFingerId != data.fingerId ) { return; }

        // Drags when the touch is not owned elsewhere or this swipe already owns it. A step only
        // counts if its deltaPosition.x exceeds 0.02.
        if (!data.isOwned || _swipeActive)
        {
            if (Mathf.Abs(data.deltaPosition.x) > 0.02f)
            {
                // Get screen point relative to sliding UI panel
                Vector3 screenPoint = _camera.ScreenToViewportPoint(new Vector3(data.position.x, data.position.y, 2f));
                screenPoint = _camera.ViewportToWorldPoint(screenPoint);
                // Get difference between touchStart point and current, apply to item currentOffset
                float diff = screenPoint.x - _touchStart.x;
                // The offset is set from the start point, not added step by step, so skipped move
                // events cause no drift.
                _currentOffset = _offsetAtTouchBegan + diff;

                _currentOffset = ClampOffset(_currentOffset);

                _swipeActive = true;
                // Claims the touch and records its finger in the inherited _ownedFingerID.
                data.isOwned = true;
                _ownedFingerID = data.fingerId;
            }
        }
    }
    
    protected override void OnTouchEnded_Any(TouchData data)
    {
        if( _firstTouchFingerId != data.fingerId ) { return; }

        // Runs whether or not touch is enabled, so a touch that began before DisableTouch is still
        // cleared.
        _isBeingTouched = false;

        // Snaps when the touch lasted over 0.5 s or began during an animation.
        if (_touchDuration > _maxTouchDurationBeforeMoveToClosestItem || _goToClosestItemOnRelease)
        {
            GoToClosestItem();
        }

        _touchHeld = false;
        _touchDuration = 0f;
    }

    protected override void OnTouchEnded_Owned( TouchData data)
    {
        if( !_touchEnabled ) { return; }

        if( _firstTouchFingerId != data.fingerId ) { return; }

        _touchHeld = false;
        _touchDuration = 0f;

        // Saves the nearest chapter at release, before the flick decides the final target, so it
        // can differ from where the menu settles. Item 0 is the arena, so chapter i is item i + 1.
        GameData.Instance.data.progress.SetMostRecentChapterStoppedOn( GetClosestItemIndex() - 1);

        if (_swipeActive)
        {
            // Get screen point relative to sliding UI panel
            Vector3 screenPoint = _camera.ScreenToViewportPoint ( new Vector3(data.position.x, data.position.y, 2f));
            screenPoint = _camera.ViewportToWorldPoint(screenPoint);
            // Get difference between touchStart point and current, apply to item currentOffset
            float diff = screenPoint.x - _touchStart.x;
            _currentOffset = _offsetAtTouchBegan + diff;
            
            _currentOffset = ClampOffset(_currentOffset);

            _swipeActive = false;

            // is this a flick?
            float distance = Mathf.Abs(_offsetAtTouchBegan - _currentOffset);
            float touchDelta = Time.time - _touchStartTime;

            // A flick is under 0.3 s and over 0.2 world units. For example, 0.2 s and 0.5 units
            // counts as one.
            bool isFlick = (touchDelta < 0.3f && distance > 0.2f);

            if (isFlick)
            {
                // go to next item
                int nextItem = _currentItemIndex;
                // A falling offset means a drag toward later items, so the target is the next one.
                // Each direction is clamped at the list ends.
                if (_currentOffset < _offsetAtTouchBegan)
                {
                    // go to next item
                    nextItem++;

                    // clamp at last item
                    if (nextItem >= ItemPositions.Count)
                    {
                        nextItem--;
                    }
                }
                else
                {
                    // go to prev item
                    nextItem--;

                    // clamp at first item
                    if (nextItem < 0)
                    {
                        nextItem++;
                    }
                }

                // _swipeActive is already false here, so SetTargetItem does not return early.
                SetTargetItem(nextItem);
            }
            else
            {
                GoToClosestItem();
            }
        }
    }
    
    private int GetClosestItemIndex()
    {
        // Starts from a large sentinel. On a tie the lower index wins, and with no items the
        // result is 0.
        float min = 10000f;
        int index = 0;
        for (int i = 0; i < _itemPositions.Count; ++i)
        {
            float diff = Mathf.Abs(-_itemPositions[i] - _currentOffset);
            if (diff < min)
            {
                min = diff;
                index = i;
            }
        }

        return index;
    }

    public void GoToClosestItem()
    {
        int index = GetClosestItemIndex();
        SetTargetItem(index);
    }

    //========================================================================================
    //	OVERRIDES
    //========================================================================================
    protected override void Start()
    {
        base.Start();

        // Set off so this script claims touches itself in OnTouchMoved_Any after the drag
        // threshold.
        _claimTouchOwnership = false;
        _camera = CameraInstance_UI.Instance.gameObject.GetComponent<Camera>();
        SetAssociatedCamera( _camera);
    }

    public void UpdateCurrentItemIndex()
    {
        float minDistance = 100000.0f;
        for( int i = 0; i < ItemPositions.Count; ++i )
        {
            float diff = Mathf.Abs(-ItemPositions[i] - _currentOffset);
            if (diff < minDistance)
            {
                minDistance = diff;
                _currentItemIndex = i;
            }
        }

        // secondary panel index
        if (_currentItemIndex < (ItemPositions.Count - 1) && (_currentItemIndex == 0 || _currentOffset < -ItemPositions[_currentItemIndex]))
        {
            _secondClosestIndex = _currentItemIndex + 1;
        }
        else
        {
            _secondClosestIndex = Mathf.Max(_currentItemIndex - 1, 0);
        }
    }

    void Update()
    {
        if( _hasTargetOffset )
        {
            UpdateTargetMovement();
        }

        UpdateCurrentItemIndex();

        if( _touchHeld )
        {
            _touchDuration += Time.deltaTime;
        }
    }

    public int GetSecondaryItem()
    {
        return _secondClosestIndex;
    }

    public float getCurrentSecondaryDiffT()
    {
        // Fraction of the way from the current item toward the secondary one, clamped to 0..1. In
        // the same example, (2.5 - 2) / 2 = 0.25. The sign is flipped when the secondary item
        // comes before the current one.
        float currentSecondaryT = (-_currentOffset - ItemPositions[_currentItemIndex]) / Mathf.Abs(ItemPositions[_secondClosestIndex] - ItemPositions[_currentItemIndex]);
        if (_currentItemIndex > _secondClosestIndex) { currentSecondaryT *= -1f; }
        currentSecondaryT = Mathf.Clamp(currentSecondaryT, 0, 1);

        return currentSecondaryT;
    }
    
    private void UpdateTargetMovement()
    {
        _targetMovementTime += Time.deltaTime;
        float t = _targetMovementTime / _targetMovementTimeTotal;
        t = Mathf.Clamp( t, 0f, 1f);

        // The animation ends here, but the Lerp below still runs this frame, so the offset lands
        // exactly on the target.
        if( t >= 1f ) { _hasTargetOffset = false; }

        // SmoothStep eases the motion in and out between the start and target offsets.
        _currentOffset = Mathf.Lerp( _targetStartOffset, _targetOffset, Mathf.SmoothStep( 0, 1f, t));
    }

    float _maximumClampPosition;
    float _minimumClampPosition;

    public void SetClampPositions( float lastPanelPosition)
    {
        float percent = 0.1f;
        // Allows 10% overscroll past each end. With the last panel at 4, the offset is kept
        // between -4.4 and 0.4.
        _maximumClampPosition = percent * lastPanelPosition;
        _minimumClampPosition = (-1f - percent) * lastPanelPosition;
    }

    private float ClampOffset( float offset)
    {
        return Mathf.Clamp( offset, _minimumClampPosition, _maximumClampPosition);
    }
}
