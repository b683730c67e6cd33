// Stand-in for the haptic Java plugin (com.st.haptic.HapticController): the device has no vibration unless a test says it has; the
// system haptic setting is on; each key click asked for is counted and logged.
using UnityEngine;

namespace Android
{
    public class HapticController
    {
        public static bool DeviceSupportsVibration { get; set; }
        public static int KeyClicks { get; set; }

        public void SetUp(AndroidJavaObject activity)
        {
        }

        public bool SupportsVibration()
        {
            return DeviceSupportsVibration;
        }

        public bool IsHapticFeedbackEnabled()
        {
            return true;
        }

        public void VirtualKey()
        {
            KeyClicks++;
            Debug.Log("[HapticController] key click");
        }
    }
}
