/*
 * A mutable record of one finger, created by InputService and updated in place each frame.
 * InputGestureService reads the same instance and appends to its pathPositions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriveTec.Inputs
{
    public class TouchInfo
    {
        public int                 index;

        public float               startTime;
        public float               endTime;

        public TouchPhase          phase;

        public Vector2             startPosition;
        public Vector2             endPosition;
        public Vector2             deltaPosition;
        public Vector2             currentPosition;

        public List<Vector2>       pathPositions = new List<Vector2>();
    }
}
