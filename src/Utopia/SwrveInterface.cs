/*
 * Wraps the Swrve SDK, reached through SwrveComponent.Instance, in static calls for user
 * attributes, named events, purchases and in-app messages. IsActive returns true unconditionally,
 * so every guard in this class passes. Message state lives in three static fields:
 * GetMessageForEvent fills them with a message and its first format, the getters read that
 * format's first button, PressMessageButton reports the button once per message, and
 * DismissMessage or ReloadCampaigns clears them. GetMessageForEvent must therefore come first;
 * until it succeeds the getters return null and the message actions do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Swrve;
using Swrve.Messaging;
using st;

namespace Utopia
{
public class SwrveInterface : MonoBehaviour
{ 
    /// <summary>
    /// Set only together with _currentMessageFormat; IsMessageActive needs both.
    /// </summary>
    private static SwrveMessage _currentMessage = null;
	
    private static SwrveMessageFormat _currentMessageFormat = null;
	
	/// <summary>
	/// Latch so PressMessageButton reports the button at most once per message; reset whenever a
	/// new message is fetched or the current one is dismissed.
	/// </summary>
	private static bool _currentMessageButtonHasBeenPressed = false;

    // Use this for initialization
    void Start ()
    {
    }

	// This feels like a bit of a hack
	public static void EnableDebugging()
	{
		Debug.Log ("---");
		Debug.Log ("--- Swrve Debugging Enabled!! Warning this should not be released in this form ---");
		Debug.Log ("---");
		// Redirects the SDK's events server setting to a debug address.
		SwrveComponent.Instance.Config.EventsServer = "http://debug.api.swrve.com";
	}

    public static bool IsActive()
    {
        return true;
    }
	

    /// <summary>
    /// Sends a single attribute; a null key makes Dictionary.Add throw ArgumentNullException.
    /// </summary>
    public static void UserUpdate(String key, String value)
    {
        if (IsActive() == false)
        {
            return;
        }
        Dictionary<String, String> attributes = new Dictionary<String, String>();
        attributes.Add(key, value);

        SwrveComponent.Instance.SDK.UserUpdate(attributes);
    }

    public static void SaveEventsToDisk()
    {
        if (IsActive() == false)
        {
            return;
        }

        SwrveComponent.Instance.SDK.FlushToDisk(false);
    }

    public static void sendQueuedEvents()
    {
        if (IsActive() == false)
        {
            return;
        }

        SwrveComponent.Instance.SDK.SendQueuedEvents();
    }

	public static void NamedEvent(String name)
	{
        if (IsActive() == false)
        {
			Debug.Log ("NamedEvent - Not active!");
            return;
        }
        SwrveComponent.Instance.SDK.NamedEvent(name, null);
	}

	public static void NamedEvent(String eventName, String key, String value)
    {
        if (IsActive() == false)
        {
            return;
        }
        Dictionary<String, String> attributes = new Dictionary<String, String>();
        attributes.Add(key, value);
        SwrveComponent.Instance.SDK.NamedEvent(eventName, attributes);
    }

	/// <summary>
	/// Dictionary.Add throws ArgumentException when two keys are equal, so the keys passed must be
	/// distinct; the three-pair overload below has the same rule.
	/// </summary>
	public static void NamedEvent(String eventName, String key1,String value1, String key2, String value2)
    {
        if (IsActive() == false)
        {
            return;
        }
        Dictionary<String, String> attributes = new Dictionary<String, String>();
        attributes.Add(key1, value1);
        attributes.Add(key2, value2);
        SwrveComponent.Instance.SDK.NamedEvent(eventName, attributes);
    }
	
	public static void NamedEvent(String eventName, String key1,String value1, String key2, String value2, String key3, String value3)
    {
        if (IsActive() == false)
        {
            return;
        }
        Dictionary<String, String> attributes = new Dictionary<String, String>();
        attributes.Add(key1, value1);
        attributes.Add(key2, value2);
		attributes.Add(key3, value3);
        SwrveComponent.Instance.SDK.NamedEvent(eventName, attributes);
    }

    /// <summary>
    /// Reached from PurchaseEvent.SendSwrve, whose float price widens to double here.
    /// </summary>
    public static void Iap(int quantity, string productId, double productPrice, string currency)
    {
        Debug.Log("SwrveInterface: IAP");
        if (IsActive() == false)
        {
            return;
        }
        Debug.Log("SwrveInterface: IAP (with isActive)");
        SwrveComponent.Instance.SDK.Iap(quantity, productId, productPrice, currency);
    }

    public static bool GetMessageForEvent(string eventName)
    {
		
		// Cleared first, so a lookup that finds no message or no format leaves no message active
		// instead of the previous one.
		_currentMessage = null;
		_currentMessageFormat = null;
		_currentMessageButtonHasBeenPressed = false;
		
		Debug.Log ("SwrveInterface::GetMessageForEvent()");
		
        SwrveMessage message = SwrveComponent.Instance.SDK.GetMessageForEvent(eventName);

		// if we have a message, process it.  
        if (message != null)
        {
		
			
            List<SwrveMessageFormat> formats = message.Formats;
			
			// Only use the first available message format.  Swrve messages can have multiple
			// formats.  
			
            if (formats.Count > 0)
            {
                // Only the first format is kept even when the message has several.
                SwrveMessageFormat format = formats[0];

                Debug.Log(string.Format("::Found message ['{0}'] with Format ['{1}'] and size: {2}, {3}",
                                        message.Name, format.Name, format.Size.X, format.Size.Y));
				
				_currentMessage = message;
				_currentMessageFormat = format;
            }
            else
            {
                Debug.LogError(string.Format("::Found no formats for message for event: {0}", eventName));
            }
        }
        else
        {
            Debug.LogError(string.Format("::Found no messages for event: {0}", eventName));
        }

		Debug.Log ("Before EventName call");
        // The named event is sent after the lookup whether or not a message was found.
        SwrveInterface.NamedEvent(eventName);
		Debug.Log ("After EventName call");
		
		// True only when a message with at least one format was stored.
		return SwrveInterface.IsMessageActive();
    }
	
	public static bool IsMessageActive()
	{
		return (_currentMessage != null && _currentMessageFormat != null);
	}
	
	public static string GetMessageImageFilename()
	{
		if( !IsMessageActive() )
		{
			return null;	
		}
		
		Debug.Log ("SwrveInterface::GetMessageImageFilename()");
		
		List<SwrveButton> buttons = _currentMessageFormat.Buttons;
		if (buttons.Count <= 0) 
		{
			Debug.LogError(":: no buttons found");
			return null;
		}
		
		// again only the first button stand.
		SwrveButton button = buttons[0];
		Debug.Log(string.Format(":: message image is: ['{0}']",button.Image));
		
		return button.Image;
	}
	
	public static  Texture2D GetMessageTexture()
	{
		if( !IsMessageActive() )
		{
			return null;	
		}
		
		Debug.Log ("SwrveInterface::GetMessageTexture()");		
		
		List<SwrveButton> buttons = _currentMessageFormat.Buttons;
		if (buttons.Count <= 0) 
		{
			Debug.LogError(":: no buttons found");
			return null;
		}
		
		// again only the first button stand.
		SwrveButton button = buttons[0];		
		
		// does the button already have a texture?
		if (button.Texture != null) 
		{
			// A texture already held by the button is returned without reading the file again.
			Debug.Log(":: Button already has texture!");
			
			return button.Texture;
		}

		// A button without a texture is loaded from its image file under temporaryCachePath, or
		// under persistentDataPath when that path is empty.
		if( button.Image != null && button.Image != string.Empty )
		{
	        string dir = UnityEngine.Application.temporaryCachePath;
	        if ((dir == null) || (dir.Length == 0)) 
			{
	            dir = UnityEngine.Application.persistentDataPath;
	        }
	        string dataPath = dir + "/" + button.Image;
			
			Debug.Log("Loading: " + dataPath);
			
	        WWW imageLoader = new WWW("file://" + dataPath);
			// Spins until the local file load finishes, blocking the calling thread for that time.
			while( !imageLoader.isDone )
			{
			}

			// On a load error the method logs and falls through to return null.
			if( imageLoader != null && imageLoader.error == null )
			{
				Texture2D buttonImageTexture = imageLoader.texture;
			
				Debug.Log(string.Format("Texture2D w:{0} h:{1}",buttonImageTexture.width, buttonImageTexture.height) );
				
				return buttonImageTexture;
			}
			else
			{
				Debug.LogError("Could not load asset " + dataPath + ": " + imageLoader.error);
			}
		}
				
		return null;
	}
	
	public static string GetMessageURLScheme()
	{
		if( !IsMessageActive() )
		{
			return null;	
		}
		
		Debug.Log ("SwrveInterface::GetMessageURLScheme()");
		
		// Get the first button.
		List<SwrveButton> buttons = _currentMessageFormat.Buttons;
		if (buttons.Count <= 0) 
		{
			Debug.LogError(":: no buttons found");
			return null;
		}
		
		// Only first button is used.
		SwrveButton button = buttons[0];		
		// The button's game ID is turned into a store link by the SDK.
		int appId = button.GameId;
		
		// Get the button action.  Swrve hosts the store links.
		string appStoreLink = SwrveComponent.Instance.SDK.GetAppStoreLink(appId);
		Debug.Log(string.Format(":: Taget Game ID is: {0}", appId));
		Debug.Log(string.Format(":: App Store link is: {0}", appStoreLink));
		
		if (appStoreLink == null) 
		{
			Debug.LogError(":: App Store link is null");
			return null;
		}
		
		// parse out the uRLScheme.
		string LINK_URLSCHEME = "urlscheme=";
		// The scheme is the text after the first urlscheme= up to the next & or the end: for
		// x?urlscheme=abc&b=2 the index moves past the 10-character tag and the result is abc;
		// with no & it is everything after the tag.
		int URLSchemeIndex = appStoreLink.IndexOf(LINK_URLSCHEME);
		if (URLSchemeIndex == -1) 
		{
			Debug.LogError(string.Format(":: app store link ['{0}'] does not contain a URLScheme",appStoreLink));
			return null;
		}
		
		URLSchemeIndex += LINK_URLSCHEME.Length;
		int ampersandIndex = appStoreLink.IndexOf('&',URLSchemeIndex);
		string uRLScheme = string.Empty;
		
		if (ampersandIndex == -1) 
		{
			uRLScheme = appStoreLink.Substring(URLSchemeIndex);
		} 
		else 
		{
			uRLScheme = appStoreLink.Substring(URLSchemeIndex, ampersandIndex-URLSchemeIndex);
		}
		
		Debug.Log(string.Format(":: Product urlscheme is ['{0}']",uRLScheme) );

		return uRLScheme;
	}
	
	public static string GetMessageProductURL()
	{
		if( !IsMessageActive() )
		{
			return null;	
		}
		
		Debug.Log("SwrveInterface::GetMessageProductURL()");
		
		// Get the first button.
		List<SwrveButton> buttons = _currentMessageFormat.Buttons;
		if (buttons.Count <= 0) 
		{
			Debug.LogError(":: not buttons for message format");
			return null;
		}
		
		// Only the first button is used
		SwrveButton button = buttons[0];		

		// Unlike the URL scheme and product ID getters, this one requires the button's action to
		// be Install.
		if (button.ActionType != SwrveActionType.Install) 
		{
			Debug.LogError(":: button action type is not 'Install'");
			return null;
		}
		
		int appId = button.GameId;
		
		string appStoreLink = SwrveComponent.Instance.SDK.GetAppStoreLink(appId);
		if (appStoreLink == null) 
		{
			Debug.LogError(":: app store link is null");
			return null;
		}

		Debug.Log(string.Format(":: product url = {0}",appStoreLink));		
		
		return appStoreLink;

	}
	
	public static string GetMessageProductID()
	{
		if( !IsMessageActive() )
		{
			return null;	
		}
		
		Debug.Log ("SwrveInterface::GetMessageProductID()");
		
		// Get the first button.
		List<SwrveButton> buttons = _currentMessageFormat.Buttons;
		if (buttons.Count <= 0) 
		{
			Debug.LogError(":: No buttons for message format.");
			return null;
		}
		
		// Only the first button is used
		SwrveButton button = buttons[0];		
		int appId = button.GameId;
		
		// The ID is the text after the first occurrence of id= anywhere in the link, up to the
		// next & or the end: x?id=123&b=2 gives 123, and x?id=123 also gives 123.
		string PRODUCTID_TAG = "id=";		
		
		string appStoreLink = SwrveComponent.Instance.SDK.GetAppStoreLink(appId);
		
		if (appStoreLink == null) 
		{
			Debug.LogError(":: app store link is null");
			return null;
		}
		
		// parse out product ID.  
		int productIDIndex = appStoreLink.IndexOf(PRODUCTID_TAG);
		if (productIDIndex == -1) 
		{
			Debug.LogError(string.Format(":: button appStoreLink ['{0}'] does not contain an app id!",appStoreLink));
			return null;
		}
		productIDIndex += PRODUCTID_TAG.Length;
		
		int ampersandIndex = appStoreLink.IndexOf('&',productIDIndex);		
		string appid = string.Empty;

		// No & so grap from productIDIndex to end of string
		if (ampersandIndex == -1) 
		{
			appid = appStoreLink.Substring(productIDIndex);
		} 
		else 
		{
			appid = appStoreLink.Substring(productIDIndex, ampersandIndex-productIDIndex);
		}
		
		Debug.Log(string.Format(":: Action is ['{0}'] product ID is ['{1}']",appStoreLink,appid) );
		return appid;		
		
	}
	
	public static void MessageWasShown()
	{
		if( !IsMessageActive() )
		{
			return;	
		}
		
		// Reports the stored format as shown; does nothing without an active message.
		SwrveComponent.Instance.SDK.MessageWasShownToUser(_currentMessageFormat);
	}
	
	public static bool PressMessageButton()
	{
		if( !IsMessageActive() )
		{
			return false;	
		}
		
		// A second press for the same message returns false without notifying the SDK.
		if( _currentMessageButtonHasBeenPressed )
		{
			return false;
		}
		
		List<SwrveButton> buttons = _currentMessageFormat.Buttons;
		if (buttons.Count <= 0) 
		{
			return false;
		}
		
		SwrveButton button = buttons[0];	
		SwrveComponent.Instance.SDK.ButtonWasPressedByUser(button); 
		
		// Set only after the SDK call, so a press counts only when a first button exists.
		_currentMessageButtonHasBeenPressed = true;
		
		return true;
	}
	
	public static bool DismissMessage()
	{
		if( !IsMessageActive() )
		{
			return false;	
		}

		// Clears all three fields, so the getters return null until GetMessageForEvent finds
		// another message.
		_currentMessage = null;
		_currentMessageFormat = null;
		_currentMessageButtonHasBeenPressed = false;
		
		return true;
	}

	public static bool ReloadCampaigns(string lang)
	{
		// Any active message is dropped before the language changes and campaigns are refreshed;
		// the result is true in every case.
		DismissMessage();
		
		Debug.Log ("SwrveInterface::ReloadCampaigns()");
					
		SwrveComponent.Instance.SDK.Language = lang;
		SwrveComponent.Instance.SDK.RefreshUserResourcesAndCampaigns();
		
		return true;
	}
}
}
