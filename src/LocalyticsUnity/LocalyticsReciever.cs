using UnityEngine;

namespace LocalyticsUnity
{
	/// <summary>
	/// Creates the named, scene-persistent object that receives the Localytics SDK's callbacks.
	/// </summary>
	public static class LocalyticsRecieverFactory
	{
		public static GameObject Construct(string objectName)
		{
			GameObject gameObject = new GameObject(objectName);
			gameObject.AddComponent<LocalyticsReciever>();
			Object.DontDestroyOnLoad(gameObject);
			return gameObject;
		}
	}

	public class LocalyticsReciever : MonoBehaviour
	{
		/// <summary>
		/// An inbox campaign was closed: the spinner AppController put up while it showed is closed too.
		/// </summary>
		public void OnInboxClosed(string message)
		{
			GameObject spinner = GameObject.Find("NetworkConnectionSpinner");
			if (spinner != null)
			{
				spinner.SendMessage("OnInboxClosed", message);
			}
		}
	}
}
