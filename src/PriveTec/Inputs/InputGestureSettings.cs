/*
 * Fixed gesture time thresholds plus screen size and an unscaled clock, read live from the engine
 * on each access.
 */
using UnityEngine;

namespace PriveTec.Inputs
{
    public class InputGestureSettings : IInputGestureSettings
    {
        #region Class Properties
        public float TapTimeThreshold
        {
            get { return 0.25f; }
        }

        public float HoldTimeThreshold
        {
            get { return 1.0f; }
        }

        public float LongHoldTimeThreshold
        {
            get { return 2.0f; }
        }

        public float DragBeginThreshold
        {
            // Five percent of the shorter screen side; for example, 1920 by 1080 gives 54.
            get { return Mathf.Min(Screen.width, Screen.height) * 0.05f; }
        }

        public float ScreenHeight
        {
            get { return Screen.height; }
        }

        public float ScreenWidth
        {
            get { return Screen.width; }
        }

        public float CurrentTime
        {
            // Real time since startup, unaffected by time scale.
            get { return Time.realtimeSinceStartup; }
        }
        #endregion
    }
}
