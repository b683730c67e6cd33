/*
 * Keeps one TouchInfo per Unity finger id, updated from Input.touches on each Update, and exposes
 * the ones that have not ended as ActiveTouches. A touch moves from Began to Moved or Stationary,
 * then to Released when Unity reports Ended or Canceled, and to Ended on the following update. A
 * released touch therefore stays visible in ActiveTouches until the next Update. The records are
 * class instances changed in place, so callers holding one see later frames.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriveTec.Inputs.Services
{
    public class InputService : IInputService, IUpdatable
    {
        // Variables
        int touchIndex = 0;
        Dictionary<int, TouchInfo> touchesDict = new Dictionary<int, TouchInfo>();
        List<int>             toRemove    = new List<int>();
        List<TouchInfo>       activeTouches = new List<TouchInfo>(5);

        // Get Active touches
        public TouchInfo[] ActiveTouches
        {
            get
            {
                // The list is reused and refilled on each read, and ToArray hands out a fresh
                // array, so callers can keep the result.
                activeTouches.Clear();

                foreach (KeyValuePair<int, TouchInfo> touch in touchesDict)
                {
                    if (touch.Value.phase != TouchPhase.Ended)
                    {
                        activeTouches.Add(touch.Value);
                    }
                }

                return activeTouches.ToArray();
            }
        }

        // Get a touch from it's index
        public TouchInfo GetTouch(int index)
        {
           // Searches the list filled by the last ActiveTouches read, then the dictionary. An id
           // found in neither makes the indexer throw KeyNotFoundException.
           for (int i = 0; i < activeTouches.Count; i++)
            {
                if (activeTouches[i].index == index)
                {
                    return activeTouches[i];
                }
            }

            return touchesDict[index];
        }

        // Update
        public void Update()
        {
            UpdateInputs();
        }

        // Update Inputs
        void UpdateInputs()
        {
            // To Remove
            foreach (KeyValuePair<int, TouchInfo> keyvalue in touchesDict)
            {
                // Only fields of the stored objects change here, so the dictionary is not altered
                // during enumeration. Touches released on the last update become Ended now.
                if (touchesDict[keyvalue.Key].phase == TouchPhase.Released)
                {
                    var touch = GetTouch(keyvalue.Key);
                    touch.phase = TouchPhase.Ended;
                }
            }


            for (int i = 0; i < Input.touchCount; ++i)
            {
                var touches = Input.touches;

                if (touches[i].phase == UnityEngine.TouchPhase.Began)
                {
                    StartTouch(touches[i].fingerId, touches[i].position);
                }
                else if (touches[i].phase == UnityEngine.TouchPhase.Ended ||
                           touches[i].phase == UnityEngine.TouchPhase.Canceled)
                {
                    ReleaseTouch(touches[i].fingerId, touches[i].position);
                }
                else
                {
                    SetTouchPosition(touches[i].fingerId, touches[i].position);
                }
            }
        }

        // Get our index
        int GetIndex()
        {
            touchIndex++;

            if (touchIndex > 20)
            {
                toRemove.Add(touchIndex - 20);
            }

            return touchIndex;
        }

        // On Start Touch
        void StartTouch(int index, Vector2 position)
        {
           var touch = new TouchInfo();

            touch.startTime       = Time.realtimeSinceStartup;
            touch.startPosition   = position;
            touch.currentPosition = position;
            touch.index           = index;
            touch.phase           = TouchPhase.Began;
            touch.pathPositions.Add(position);

            // A finger id that begins again replaces its earlier record, so the new touch starts
            // with a fresh path.
            if (touchesDict.ContainsKey(index))
            {
                touchesDict[index] = touch;
            }
            else
            {
                touchesDict.Add(index, touch);
            }
        }

        // On Release Touch
        void ReleaseTouch(int index, Vector2 position)
        {
            var touch         = GetTouch(index);

            touch.endPosition = position;
            touch.endTime     = Time.realtimeSinceStartup;
            // The lift position is appended, so a released touch's path ends where the finger left
            // the screen.
            touch.pathPositions.Add(position);

            touch.phase       = TouchPhase.Released;
            return;
        }

        // On Set Touch Position
        void SetTouchPosition(int index, Vector2 position)
        {
            var touch = GetTouch(index);

            // Unity's own phase is not used for ongoing touches. An unchanged position counts as
            // Stationary, and the delta is measured from the position stored on the last update.
            if (position == touch.currentPosition)
            {
                touch.phase = TouchPhase.Stationary;
            }
            else
            {
                touch.phase = TouchPhase.Moved;
            }

            touch.deltaPosition   = position - touch.currentPosition;
            touch.currentPosition = position;
        }
    }
}
