/*
 * Sets up the Facebook SDK and the Swrve component from the STExternalsConfig XML in Resources.
 * Awake adds the SwrveComponent before Start looks for it; Start reads the verbose flag, runs each
 * service's setup in its own try block so one failure does not stop the other, and keeps the
 * object across scene loads. InitSwrve picks the game id, key and store name for the store named
 * in IAPDetails.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Xml.XPath;
using Facebook.Unity;


// Generic class for loading external services
public class STExternalsInit : MonoBehaviour 
{
	bool _verboseLogging = false;
	void Awake()
	{
		//Swrve
		gameObject.AddComponent <SwrveComponent>(); 
	}
	// Use this for initialization
	void Start () 
	{
		// Read before InitSwrve, which copies the flag into SwrveLog.Verbose.
		XElement rootElement = LoadXmlRoot("STExternalsConfig");

		if(rootElement != null)
		{
			XElement element = GetFirstElementWithName(rootElement, "Misc");
			if(element != null)
			{
				if(element.Attribute("verboseLogging") != null)
				{
					// Anything but true, false, 1 or 0 throws here, outside the try blocks, so
					// neither service is set up.
					_verboseLogging = XmlConvert.ToBoolean(element.Attribute("verboseLogging").Value);
				}
			}
		}

		try
		{
			InitFaceBook();
		}
		catch
		{
			Debug.LogError("Initing facebook failed");
		}

		
		try
		{

			InitSwrve();
		}
		catch
		{
			Debug.LogError("Initing swrve failed");
		}

		DontDestroyOnLoad(gameObject);
	}
	
#region faceBook
	void InitFaceBook()
	{
		FB.Init (SetInit, OnHideUnity);
	}
	
	/// <summary>
	/// Called by the SDK once FB.Init completes.
	/// </summary>
	void SetInit()
	{
		FB.ActivateApp ();
	}
	
	void OnHideUnity(bool isGameShown)
	{

	}
#endregion
#region Swrve
	void InitSwrve()
	{

		Debug.Log("Initialising Swrve");
		string activeStore = string.Empty;
		int gameID = 0;
		string appID = string.Empty;
		string appStoreString = string.Empty;

		XElement rootElement = LoadXmlRoot("STExternalsConfig");
		if(rootElement == null)
		{
			Debug.LogError("settings xml file not found" );
			return;
		}

		XElement swrveElement = GetFirstElementWithName(rootElement, "Swrve");
		
		XElement iapElement = GetFirstElementWithName(rootElement, "IAPDetails");		
		if(iapElement!=null)
		{
			// An IAPDetails element without ActiveStoreName throws here, and the catch in Start
			// logs it.
			activeStore=iapElement.Attribute("ActiveStoreName").Value; 
		}		
		// No IAPDetails or an unknown store name matches no case, leaving gameID 0 and the key and
		// store name empty; missing id or key attributes keep those defaults too.
		switch(activeStore) 
		{ 
		case "AppleAppStore": 
			//Get IOS Appid
			if(swrveElement!=null)
			{
				if(swrveElement.Attribute("iOS_GameId")!= null)
				{
					gameID = XmlConvert.ToInt32(swrveElement.Attribute("iOS_GameId").Value); 
				}
				if(swrveElement.Attribute("iOS_ApiKey")!= null)
				{
					appID = swrveElement.Attribute("iOS_ApiKey").Value; 
				}
			}
			
			appStoreString = "apple";
			
			break;
		case "AmazonApps": 
			//Get Amazon Appid
			if(swrveElement!=null)
			{
				if(swrveElement.Attribute("Amazon_GameId")!= null)
				{
					gameID = XmlConvert.ToInt32(swrveElement.Attribute("Amazon_GameId").Value); 
				}
				if(swrveElement.Attribute("Amazon_ApiKey")!= null)
				{
					appID = swrveElement.Attribute("Amazon_ApiKey").Value; 
				}
			}
						
			appStoreString = "amazon";
			
			break;
		case "GooglePlay":
			//Get Android Appid
			if(swrveElement!=null)
			{
				if(swrveElement.Attribute("GooglePlay_GameID")!= null)
				{
					gameID = XmlConvert.ToInt32(swrveElement.Attribute("GooglePlay_GameID").Value);
				}
				if(swrveElement.Attribute("GooglePlay_ApiKey")!= null)
				{
					appID = swrveElement.Attribute("GooglePlay_ApiKey").Value ; 
				}
				
			}
			appStoreString = "google";
			
			break; 
			
		} 
		
		Debug.Log("++ Swrve Game ID = "+ gameID);
		
		
		SwrveComponent swrve = gameObject.GetComponent<SwrveComponent>(); 
		
		swrve.GameId = gameID;
		swrve.ApiKey = appID;
		swrve.Config.AppStore = appStoreString;


		SwrveLog.Verbose = _verboseLogging;
		
		Debug.Log("Swrve Initialised"); 

	
}
#endregion 
	#region XML_Loader_Helpers
	//These help to find the xml elements which store export names
	private static XElement GetFirstElementWithName(XElement rootElement, string name)
	{ 
		// Descendants skips rootElement itself and only local names are compared, so this gives
		// the first match in document order, or null.
		var matchingElements = from element in rootElement.Descendants()
			where(element.Name.LocalName == name)
				select element;
		
		if(matchingElements == null || matchingElements.Count() == 0)
		{
			return null; 		
		}
		
		return matchingElements.First();
	}



	//Loads an xml file from the Resources folder based on the string given
	private static XElement LoadXmlRoot(string path)
	{
		// The path is relative to a Resources folder, without extension; a missing asset logs and
		// returns null, while malformed XML makes XElement.Parse throw.
		TextAsset textAsset = Resources.Load<TextAsset>(path);
		
		if(!textAsset)
		{
			Debug.LogError("Failed to load XML file : " + path);
			return null;
		}
		
		XElement topElement = XElement.Parse(textAsset.text);
		return topElement; 
		
	}
	#endregion	
}
