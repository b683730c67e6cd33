/*
 * Builds a persistent object that receives deep link strings. Each string is parsed through the
 * registered IDeepLinkSystem service and, if the result is not null, executed.
 */
using UnityEngine;

namespace LocalyticsUnity
{
	public class DeepLinksNativeHandlerFactory : MonoBehaviour
	{
		/// <summary>
		/// Adds the handler to a new object and marks it DontDestroyOnLoad, so links can still be
		/// received after scene changes.
		/// </summary>
		public static GameObject Construct(string objectName)
		{
			GameObject gameObject = new GameObject (objectName);
			gameObject.AddComponent<DeepLinksNativeHandler> ();
			DontDestroyOnLoad (gameObject);
			return gameObject;
		}
	}

	public class DeepLinksNativeHandler : MonoBehaviour 
{
		public DeepLinksNativeHandler()
		{
		}

		void Start () 
		{
			Debug.Log("DeepLinkHandler Info: Start");
            if (Application.isEditor == false)
            {
            }
            else
            {
                Debug.Log("DeepLinkHandler Info: Cannot open AppStore in Editor");
            }
        }

		public void OnDeepLinks(string deeplink)
		{
			DeepLink _deepLink = PriveTec.Core.ServiceContainer.GetService<IDeepLinkSystem>().Parse(deeplink);
			// DeepLinkSystem.Parse returns an InvalidDeepLink instead of null for unrecognised
			// input, so with that service a bad link still reaches Execute and logs an error.
			if(_deepLink != null)
			{
				_deepLink.Execute();
			}
		}
	}
}
