/*
 * Sets up the app before the first scene loads. It makes sure one persistent EventSystem exists,
 * registers a remote-config service and sets the Localytics customer ID from a config resource. It
 * then turns on Localytics event registration and creates the named app-wide handler services. A
 * static flag keeps this setup to one run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using PriveTec.Inputs;
using PriveTec.UI;
using PriveTec.Core;
using PriveTec.Logs;
using PriveTec.Utils;
using PriveTec.Configuration.Services;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LocalyticsUnity;

public class GameLoader : Singleton<GameLoader>
{
	#region Class members
	private static bool SceneInitialized = false;
	#endregion
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	private static void InitializeGameLoader()
	{
		Instance.Initialize();
	}

	protected override void OnInitialize()
	{
		// The flag is static, so it also blocks a second setup from another instance.
		if (SceneInitialized) return;

		// Reuses an EventSystem that is already in the scene, or instantiates the prefab, then
		// renames it and keeps it across scene loads.
		Object eventSystem = GameObject.FindObjectOfType(typeof(EventSystem));
		if (null == eventSystem)
		{
			eventSystem = Object.Instantiate(Resources.Load("Prefabs/EventSystem"));
		}
		eventSystem.name = "(Singleton) Event System";
		DontDestroyOnLoad(eventSystem);

		AppSetup();

		SceneInitialized = true;

		base.OnInitialize();
	}

	private void ConfigureKonsole()
	{
		Object.Instantiate(Resources.Load("Prefabs/ConsoleUI"));
		FileSystemLog.Instance.Initialize();
		ConfigurationService.Instance.Initialize();
	}

	private void SetCustomerID()
	{
		// Without this resource, no customer ID or profile attribute is set.
		XElement rootElement = LoadXmlRoot("STExternalsConfig");

		if (rootElement == null)
		{
			Debug.LogError("settings xml file not found");
			return;
		}

		//Localytics
		long[] _attribValues = new long[] { 12345 };

		// The default array stays unless the config names an app ID, which is parsed as a 32-bit
		// integer.
		XElement localyticsElement = GetFirstElementWithName(rootElement, "Localytics");
		if (localyticsElement != null)
		{
			_attribValues = new long[] { XmlConvert.ToInt32(localyticsElement.Attribute("localyticsAppID").Value) };
		}

		// The callback runs later and uses only advertisingId, together with the attribute array
		// chosen above.
		Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error) =>
		{
			Localytics.CustomerId = advertisingId;

			Localytics.AddProfileAttributesToSet(LocalyticsUnity.LocalyticsProperties.InstalledAppsKey,
										_attribValues, Localytics.ProfileScope.Organization);
		});
	}

	/// <summary>
	/// Returns null when the resource is missing; the implicit bool check on the Unity object
	/// detects that case.
	/// </summary>
	private static XElement LoadXmlRoot(string path)
	{
		TextAsset textAsset = Resources.Load<TextAsset>(path);

		if (!textAsset)
		{
			Debug.LogError("Failed to load XML file : " + path);
			return null;
		}

		return XElement.Parse(textAsset.text);
	}

	/// <summary>
	/// Searches every descendant below the root, matching the local name in any namespace, and
	/// returns the first in document order or null.
	/// </summary>
	private static XElement GetFirstElementWithName(XElement rootElement, string name)
	{
		var elements = rootElement.Descendants().Where(element => element.Name.LocalName == name);

		if (elements == null || elements.Count() == 0)
		{
			return null;
		}

		return elements.First();
	}

	private void AppSetup()
	{
		ServiceContainer.AddService<IRemoteConfig>(RemoteConfigFactory.Construct());
		SetCustomerID();
			Localytics.LoggingEnabled = true;
			Localytics.RegisterForAnalyticsEvents ();
			Localytics.RegisterForMessagingEvents ();
			Localytics.RegisterForLocationEvents ();
			AppStoreHandlerFactory.ConstructService("AppStoreHandler");
			SwipGateHandlerFactory.ConstructService("SwipeGateHandler");
			DeepLinkSystemFactory.ConstructService("DeepLinkSystem");
			LocalyticsRecieverFactory.Construct("Localytics_Object");
			DeepLinksNativeHandlerFactory.Construct("DeepLinksHandler");
			EndpointPollerFactory.Construct ("EndpointPoller");
	}
}
