/*
 * Stores on/off settings in PlayerPrefs as the names of PrefSettings values, keyed by the
 * PrefTypes name.
 */
using UnityEngine;

namespace st
{
	public class PrivetecPrefs
	{
		public static bool IsEnabled(PrefTypes stPref, PrefSettings defaultValue)
		{
			string value = PlayerPrefs.GetString(stPref.ToString(), defaultValue.ToString());
			// A missing key falls back to defaultValue; any stored text other than the ENABLED
			// name counts as disabled.
			return value == PrefSettings.ENABLED.ToString();
		}

		public static void SetValue(PrefTypes stPref, PrefSettings newValue)
		{
			PlayerPrefs.SetString(stPref.ToString(), newValue.ToString());
			PlayerPrefs.Save();

			// Turning haptic feedback on also shows a confirmation message box.
			if (stPref == PrefTypes.ST_ANDROID_HAPTIC_FEEDBACK_STATUS)
			{
				if (newValue == PrefSettings.ENABLED)
				{
					UIManager.Instance.CreateMessageBox("U_STR_ANDROID_HAPTIC_ENABLED", null);
				}
			}
		}
	}
}
