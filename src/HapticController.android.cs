/*
 * A singleton wrapper over a Java haptic controller, reached through Unity's Android bridge. The
 * constructor gets the current activity, fetches the Java controller instance and passes it the
 * activity through SetUp. It enables haptics only when the device reports vibration support.
 * VirtualKey plays feedback only when enabled and when the Java side reports haptic feedback as
 * on.
 */
using UnityEngine;

public class AndroidHapticController
{
	private static AndroidHapticController _instance;
	
	private AndroidJavaObject _hapticJavaController;
	private AndroidJavaObject _activityContext;

	private bool _hapticEnabled;


	AndroidHapticController() 
	{
		// The using blocks dispose the class wrappers, while the objects fetched from them are
		// kept in fields.
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			_activityContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}

		using (AndroidJavaClass javaController = new AndroidJavaClass("com.st.haptic.HapticController"))
		{
			Debug.Log(javaController.ToString());
			
			if ( javaController != null )
			{
				_hapticJavaController = javaController.CallStatic<AndroidJavaObject>("Instance");
				_hapticJavaController.Call("SetUp", _activityContext);
			}
		}
		
		// Vibration support is checked once here, and _hapticEnabled does not change afterwards.
		if (SupportsVibration())
		{
			_hapticEnabled = true;
		}
	}
	
	public static AndroidHapticController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AndroidHapticController();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Asks the Java side on every call instead of caching the answer.
	/// </summary>
	public bool IsHapticFeedbackEnabled()
	{
		return _hapticJavaController.Call<bool>("IsHapticFeedbackEnabled");
	}

	public bool SupportsVibration()
	{
		return _hapticJavaController.Call<bool>("SupportsVibration");
	}
	
	public void VirtualKey()
	{
		if (_hapticEnabled && IsHapticFeedbackEnabled())
		{
			_hapticJavaController.Call("VirtualKey");
		}
	}
}
