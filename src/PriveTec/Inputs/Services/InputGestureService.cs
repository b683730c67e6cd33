/*
 * Turns the touch records from IInputService into gesture events: press, release, tap, long press,
 * drag start and a two-finger pinch. Update calls UpdateGestures, which reads ActiveTouches once,
 * fires per-touch events by phase and extends each moving touch's drag path, then runs the pinch
 * logic over the same array. Long-press and pinch state carry over between calls, and
 * GetPinchValue reads the pinch fields between updates. The TouchInfo objects are shared with the
 * input service, so path points added here stay on its records.
 */
using System.Collections.Generic;
using PriveTec.Events;
using PriveTec.Inputs;
using UnityEngine;

namespace PriveTec.Inputs.Services
{
    public class InputGestureService : IInputGestureService, IUpdatable
    {
        // Variables
        IInputService inputService;
        IInputGestureSettings inputGestureSettings;

        // On updates
        EventSlot<TouchInfo[]> onPinchBegan = new EventSlot<TouchInfo[]>();
        EventSlot      onPinchEnded = new EventSlot();
        EventSlot<TouchInfo> onPressed   = new EventSlot<TouchInfo>();
        EventSlot<TouchInfo> onReleased  = new EventSlot<TouchInfo>();
        EventSlot<TouchInfo> onTapped    = new EventSlot<TouchInfo>();
        EventSlot<TouchInfo> onLongPressed = new EventSlot<TouchInfo>();
        EventSlot<TouchInfo> onDragBegan = new EventSlot<TouchInfo>();

        /// <summary>
        /// Touches that have already fired LongPressed, so each touch fires it at most once.
        /// Entries are matched by reference, because TouchInfo does not override Equals, and are
        /// removed when the touch is released.
        /// </summary>
        List<TouchInfo> longPresses = new List<TouchInfo>();

        // Pinching
        bool  pinching = false;
        /// <summary>
        /// Finger separation when the pinch began. pinchDistance holds the latest separation, and
        /// both keep their last values after the pinch ends.
        /// </summary>
        float pinchZero;
        float pinchDistance;

        public InputGestureService(IInputService inputService, IInputGestureSettings gestureSettings)
        {
            this.inputService = inputService;
            inputGestureSettings = gestureSettings;
        }

        public IEventRegister<TouchInfo[]> PinchBegan
        {
            get { return onPinchBegan; }
        }

        public IEventRegister OnPinchEnded
        {
            get { return onPinchEnded; }
        }

        public IEventRegister<TouchInfo> Pressed
        {
            get { return onPressed; }
        }

        public IEventRegister<TouchInfo> Released
        {
            get { return onReleased; }
        }

        public IEventRegister<TouchInfo> LongPressed
        {
            get { return onLongPressed; }
        }

        public IEventRegister<TouchInfo> Tapped
        {
            get { return onTapped; }
        }

        public IEventRegister<TouchInfo> DragBegan
        {
            get { return onDragBegan; }
        }

        public void UpdateGestures()
        {
            var touches = inputService.ActiveTouches;

            for (int i = 0; i < touches.Length; i++)
            {
                if (touches[i].phase == TouchPhase.Began)
                {
                    onPressed.Trigger(touches[i]);
                }
                else if (touches[i].phase == TouchPhase.Released)
                {
                    onReleased.Trigger(touches[i]);

                    // A tap is judged only on duration, not on movement. With a 0.3 threshold, a
                    // touch from 1.0 to 1.2 fires Tapped even if it was dragged.
                    if (touches[i].endTime - touches[i].startTime < inputGestureSettings.TapTimeThreshold)
                    {
                        onTapped.Trigger(touches[i]);
                    }

                    longPresses.Remove(touches[i]);
                }
                else if (touches[i].phase == TouchPhase.Moved || touches[i].phase == TouchPhase.Stationary)
                {
                    // Have we held for the required time?
                    if (inputGestureSettings.CurrentTime - touches[i].startTime >= inputGestureSettings.HoldTimeThreshold)
                    {
                        // Is the press within the drag area?
                        if (!longPresses.Contains(touches[i]) && Vector2.Distance(touches[i].startPosition, touches[i].currentPosition) < inputGestureSettings.DragBeginThreshold)
                        {
                            longPresses.Add(touches[i]);

                            onLongPressed.Trigger(touches[i]);
                        }
                    }

                    // Create the path positions
                    if (touches[i].phase == TouchPhase.Moved)
                    {
                        // StartTouch puts the start point in every new path, so pathPositions is
                        // never empty and Count - 1 is a valid index.
                        var lastPos = touches[i].pathPositions[touches[i].pathPositions.Count - 1];
                        Vector2 dir = touches[i].currentPosition - lastPos;
                        dir.Normalize();

                        // Create a new point on the drag path here
                        if (Vector2.Distance(lastPos, touches[i].currentPosition) > inputGestureSettings.DragBeginThreshold)
                        {
                            // A path that still holds only its start point means the drag has not
                            // begun, so DragBegan fires once and the previous frame's position
                            // (current minus delta) is recorded. Example: last point (0,0),
                            // threshold 10, current (12,0) and delta (3,0) give a distance of 12 >
                            // 10 and append (9,0).
                            if (touches[i].pathPositions.Count == 1)
                            {
                                onDragBegan.Trigger(touches[i]);
                                touches[i].pathPositions.Add(touches[i].currentPosition - touches[i].deltaPosition);
                            }
                            else if (Vector2.Angle(dir, touches[i].deltaPosition.normalized) < 90)
                            {
                                // Later points are added only while this frame's motion points
                                // within 90 degrees of the direction from the last point. A finger
                                // that turns back stops extending the path until it heads away
                                // again.
                                touches[i].pathPositions.Add(touches[i].currentPosition - touches[i].deltaPosition);
                            }
                            
                        }
                    }
                }
            }

            // Pinch events
            if (touches.Length == 2)
            {
                // Only exactly two touches count, and the array still holds touches in their
                // Released frame, since only Ended ones are filtered out.
                if (pinching)
                {
                    pinchDistance = Vector2.Distance(touches[0].currentPosition, touches[1].currentPosition);
                }
                else
                {
                    for (int i = 0; i < touches.Length; i++)
                    {
                        if (touches[i].phase == TouchPhase.Moved)
                        {
                            // The pinch starts once either finger has moved more than
                            // DragBeginThreshold from where it went down. The break stops a second
                            // trigger in the same frame.
                            if (Vector2.Distance(touches[i].currentPosition, touches[i].startPosition) > inputGestureSettings.DragBeginThreshold)
                            {
                                pinching = true;

                                onPinchBegan.Trigger(touches);

                                pinchZero = Vector2.Distance(touches[0].currentPosition,
                                touches[1].currentPosition);

                                pinchDistance = pinchZero;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                if (pinching)
                {
                    pinching = false;
                    onPinchEnded.Trigger();
                }
            }
        }

        // Update
        public void Update()
        {
            UpdateGestures();
        }

        // Get Pinch Value
        public float GetPinchValue()
        {
            // Returns the change in separation relative to screen height, plus 1. Example:
            // pinchZero 200, pinchDistance 500 and ScreenHeight 1000 give 1.3, and fingers closing
            // to 100 give 0.9. With both fields still at 0 it returns 1.
            return 1f + ((pinchDistance - pinchZero) / inputGestureSettings.ScreenHeight);
        }
    }
}
