/*
 * Runs two endless coroutines on a persistent object. One posts to a profile endpoint keyed by
 * customer id, joins the returned installed-apps list with commas and stores the result as a
 * custom dimension. The other refreshes inbox campaigns. Both read their period in milliseconds
 * from the same remote config key, so one remote value sets both intervals. The endpoint URL and
 * the refresh key come from remote config, with the defaults held in LocalyticsProperties.
 */
using UnityEngine;
using System;
using System.Collections;
using PriveTec.Core;
using PriveTec.Utils;
using UnityEngine.Networking;

namespace LocalyticsUnity
{
	/// <summary>
	/// Holds the remote config key names, the default endpoint and the JSON key of the response.
	/// </summary>
	public class LocalyticsProperties
	{
		private static string _endpointURLID = "Utopia.Marketing.Localytics.EndpoinURL";
		public static string EndpointURLID
		{
			get{ return _endpointURLID; }
		}

		private static string _endpointURLIDDefault = "https://profile-lookup.services.53.localytics.com/prod/renbetec/";
		public static string EndpointURLIDDefault
		{
			get{ return _endpointURLIDDefault; }
		}

		private static string _installAppsKey = "com.renbetec.installedapps";
		public static string InstalledAppsKey
		{
			get{ return _installAppsKey; }
		}

		private static string _endpointRefreshID = "Utopia.Marketing.Endpoint.Refresh";
		public static string EndpointRefreshID
		{
			get{ return _endpointRefreshID;}
		}
	}

	public class EndpointPollerFactory : MonoBehaviour 
	{
		public static GameObject Construct(string objectName)
		{
			GameObject gameObject = new GameObject (objectName);
			gameObject.AddComponent<EndpointPoller> ();
			DontDestroyOnLoad (gameObject);
			return gameObject;
		}
	}

	public class EndpointPoller : MonoBehaviour 
	{
		public EndpointPoller()
		{
		}
	
		void Start () 
		{
			// The poller is started by name, so StopCoroutine("PollEndPoint") can stop it. The
			// inbox loop cannot be stopped that way.
			StartCoroutine("PollEndPoint");
			StartCoroutine(RefreshInboxCampaignsCoroutine());
		}

		IEnumerator PollEndPoint()
		{
			while(true)
			{
				// Reset on every pass, so when offline or when the refresh key is absent the next
				// try comes after 100000 ms, that is 100 s.
				int waitTimeMS = 100000;

				//Is the app connected to the net?
				if ( Application.internetReachability != NetworkReachability.NotReachable)
				{
					string endpointURL;
					if(ServiceContainer.GetService<IRemoteConfig>().TryGetValue<string>( LocalyticsProperties.EndpointURLID, out endpointURL ) == false)
					{
						endpointURL = LocalyticsProperties.EndpointURLIDDefault;
					}

					// If reading the customer id throws, a fixed digit string is appended so the
					// request is still sent.
					try
					{
						endpointURL += Localytics.CustomerId;
					}
					catch (Exception e)
					{
						UnityEngine.Debug.LogError("EndpointPoller - failed to get Customer ID");
						UnityEngine.Debug.LogException(e);
						endpointURL += "1234567890";
					}

					// Posts an empty body and then checks isDone once per frame until the request
					// finishes.
					UnityWebRequest request =  UnityWebRequest.Post(endpointURL, string.Empty);
					request.SendWebRequest();

					while(!request.isDone)
					{
						yield return null;
					}

					if(!request.isHttpError)
					{
						Hashtable jsonDictionary = (Hashtable)MiniJSON.jsonDecode(request.downloadHandler.text);
						if(jsonDictionary != null && jsonDictionary.ContainsKey(LocalyticsProperties.InstalledAppsKey))
						{
							// Example: ["a","b","c"] becomes "a,b,c", and an empty array gives an
							// empty string.
							object[] objArray = ((ArrayList)jsonDictionary[LocalyticsProperties.InstalledAppsKey]).ToArray();
							string resultString = string.Empty;

							for(int i=0; i < objArray.Length; i++)
							{
								if(i > 0)
									resultString += ",";

								resultString += objArray[i];
							}
							
							Localytics.SetCustomDimension(19, resultString);
						}
						else
						{
							UnityEngine.Debug.LogError("Localytics Endpoint - Key Not Found: " + LocalyticsProperties.InstalledAppsKey);
							UnityEngine.Debug.LogError("Localytics Endpoint - Recieved data: " + request.downloadHandler.text);
						}
					}
					else
					{
						UnityEngine.Debug.LogError("Localytics Endpoint - Download Failed with error: " + request.error);
					}

					int waitValue;
					// The value is in milliseconds, so 30000 gives a 30 s wait. When the key is
					// absent the 100 s default stays.
					if(ServiceContainer.GetService<IRemoteConfig>().TryGetValue<int>( LocalyticsProperties.EndpointRefreshID, out waitValue ) == true)
					{
						waitTimeMS = waitValue;
					}
				}

				yield return new WaitForSeconds(waitTimeMS/1000f);
			}
		}

		IEnumerator RefreshInboxCampaignsCoroutine()
		{
			while(true)
			{
				// The first refresh happens at once in Start, and later ones after each wait.
				Localytics.RefreshInboxCampaigns();

				int waitTimeMS;
				if(ServiceContainer.GetService<IRemoteConfig>().TryGetValue<int>( LocalyticsProperties.EndpointRefreshID, out waitTimeMS ) == false)
				{
					waitTimeMS = 100000;
				}
				yield return new WaitForSeconds(waitTimeMS/1000f);
			}
		}
	}
}
