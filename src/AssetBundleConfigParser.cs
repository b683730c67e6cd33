/*
 * Turns an XML asset bundle config into one AssetBundleConfigData per locale for the platform the
 * app is running on. ParseConfigXML finds the first AssetBundleConfig element, then the child
 * element whose name matches the current platform name. It parses each element under that platform
 * into a dictionary entry. The dictionary is a field that is cleared and refilled on each matching
 * parse, so callers get back the same instance each time.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using UnityEngine;
using UnityEngine.Purchasing;

public class AssetBundleConfigParser
{
	// --------------------------------------------
	// VARIABLES
	// --------------------------------------------

	// Platforms

	private bool _platformIDToNameDictionaryFilled = false;
	/// <summary>
	/// Filled lazily by FillPlatformIDToNameDictionary; the flag on the line above stops a second
	/// fill, which would make Add throw on duplicate keys.
	/// </summary>
	private Dictionary<RuntimePlatform, string> _platformIDToName = new Dictionary<RuntimePlatform, string>();

	// ConfigData

	private Dictionary<Locale, AssetBundleConfigData> _configData = new Dictionary<Locale, AssetBundleConfigData>();

	// --------------------------------------------
	// INIT
	// --------------------------------------------

	public AssetBundleConfigParser()
	{

	}

	private void FillPlatformIDToNameDictionary()
	{
		if ( _platformIDToNameDictionaryFilled )
		{
			return;
		}

		_platformIDToName.Add( RuntimePlatform.Android, "Android" );
		_platformIDToName.Add( RuntimePlatform.IPhonePlayer, "iOS" );

		_platformIDToNameDictionaryFilled = true;
	}

	// --------------------------------------------
	// PARSE
	// --------------------------------------------	

	public Dictionary<Locale, AssetBundleConfigData> ParseConfigXML(XmlDocument configXMLDoc)
	{
		// A null document, a missing root or an unknown platform all return null rather than an
		// empty dictionary.
		if ( configXMLDoc == null )
		{
			return null;
		}

		string platformName = GetCurrentPlatformName();

		bool foundPlatform = false;

		XmlNode rootNode = GetRootNode( configXMLDoc );

		if ( rootNode == null )
		{
			return null;
		}

		// Only the first child whose name matches is used; the break below ignores any later
		// duplicates.
		foreach (XmlNode platformNode in rootNode.ChildNodes)
		{
			if ( platformNode.Name == platformName )
			{
				// Cleared only once a matching platform is found, so an unmatched document leaves
				// earlier results in place. A failure part way through returns null but leaves the
				// entries parsed so far.
				_configData.Clear();

				foreach (XmlNode node in platformNode.ChildNodes)
				{
					// Skips comments, whitespace and text nodes, so only real elements must carry
					// the required attributes.
					if ( node.NodeType != XmlNodeType.Element )
					{
						continue;
					}

					// One bad element aborts the whole parse rather than skipping that locale.
					if ( !ParseConfigNode( node ) )
					{
						Debug.LogError( "Failed to parse XML file" );
						return null;
					}
				}

				foundPlatform = true;

				break;
			}
		}

		if (foundPlatform)
		{
			Debug.Log( "Succesfully parsed asset bundle config for platform " + platformName );
			return _configData;
		}
		else
		{
			Debug.LogError( "Didn't find platform " + platformName + " in the asset bundle config xml" );
		}

		return null;
	}

	/// <summary>
	/// Platforms other than Android and IPhonePlayer map to "default", so the editor or a desktop
	/// build reads the "default" element.
	/// </summary>
	private string GetCurrentPlatformName()
	{
		FillPlatformIDToNameDictionary();

		string platformName = "default";

		if ( _platformIDToName.ContainsKey( Application.platform ) )
		{
			platformName = _platformIDToName[Application.platform];
		}

		return platformName;
	}

	private XmlNode GetRootNode(XmlDocument configXMLDoc)
	{
		if ( configXMLDoc == null )
		{
			Debug.LogError( "Tried to get root node from invalid asset bundle config xml" );
			return null;
		}

		// Searches the whole document in document order, so the root need not be the top element;
		// the first match wins.
		XmlNodeList assetBundleConfigNodeList = configXMLDoc.GetElementsByTagName( "AssetBundleConfig" );

		if ( assetBundleConfigNodeList != null &&
			 assetBundleConfigNodeList.Count > 0 )
		{
			return assetBundleConfigNodeList[0];
		}

		Debug.LogError( "No root node in asset bundle config xml" );

		return null;
	}

	/// <summary>
	/// All four attributes are parsed even when an earlier one fails; each parser returns a
	/// sentinel that ConfigDataIsValid rejects.
	/// </summary>
	private bool ParseConfigNode(XmlNode node)
	{
		Locale language = ParseLanguageAttribute( node );
		string url = ParseURLAttribute( node, language );
		int versionNumber = ParseVersionNumberAttribute( node, language );
		uint crc = ParseCRCAttribute( node, language );

		if ( ConfigDataIsValid( language, url, versionNumber, crc ) )
		{
			// A second element with the same language makes Dictionary.Add throw
			// ArgumentException, which escapes ParseConfigXML.
			_configData.Add( language, new AssetBundleConfigData( language, url, versionNumber, crc ) );

			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns Locale.INVALID when the attribute is missing or LocaleUtils does not recognise its
	/// value.
	/// </summary>
	private Locale ParseLanguageAttribute(XmlNode node)
	{
		string languageExtension = string.Empty;
		Locale language;

		XmlAttribute languageAttribute = node.Attributes["language"];
		if ( languageAttribute != null )
		{
			languageExtension = languageAttribute.Value;
			language = LocaleUtils.GetLocaleByExtension( languageExtension );
			if ( language == Locale.INVALID )
			{
				Debug.LogError( "Language attribute in config was invalid. Stopping parsing" );
				return Locale.INVALID;	
			}
		}
		else
		{
			Debug.LogError( "Couldn't find language attribute in config. Stopping parsing" );
			return Locale.INVALID;
		}

		return language;
	}

	private string ParseURLAttribute(XmlNode node, Locale nodeLanguage)
	{
		string url = string.Empty;

		XmlAttribute urlAttribute = node.Attributes["url"];
		if ( urlAttribute != null )
		{
			url = urlAttribute.Value;
			if ( url.Length <= 0 )
			{
				Debug.LogError( "URL attribute for config " + nodeLanguage + "is invalid. Stopping parsing" );
				return string.Empty;	
			}
		}
		else
		{
			Debug.LogError( "Couldn't find url attribute for config " + nodeLanguage + ". Stopping parsing" );
			return string.Empty;
		}

		return url;
	}

	private int ParseVersionNumberAttribute(XmlNode node, Locale nodeLanguage)
	{
		int versionNumber = -1;

		XmlAttribute versionNumberAttribute = node.Attributes["versionNumber"];
		if ( versionNumberAttribute != null )
		{
			// int.Parse throws FormatException on non-numeric text instead of returning -1. Zero
			// is accepted; only negatives are rejected.
			versionNumber = int.Parse( versionNumberAttribute.Value );
			if ( versionNumber < 0 )
			{
				Debug.LogError( "VersionNumber attribute for config " + nodeLanguage + "is invalid. Stopping parsing" );
				return -1;	
			}
		}
		else
		{
			Debug.LogError( "Couldn't find versionNumber attribute for config " + nodeLanguage + ". Stopping parsing" );
			return -1;
		}

		return versionNumber;
	}

	private uint ParseCRCAttribute(XmlNode node, Locale nodeLanguage)
	{
		uint crc = 0;

		XmlAttribute crcAttribute = node.Attributes["crc"];
		if ( crcAttribute != null )
		{
			// The value is read as hex without a "0x" prefix; for example "1A2B" gives 6699.
			// Non-hex text throws FormatException.
			crc = uint.Parse( crcAttribute.Value, NumberStyles.HexNumber );
			// Zero doubles as the "missing" sentinel, so a literal CRC of 0 cannot be configured.
			if ( crc == 0 )
			{
				Debug.LogError( "CRC attribute for config " + nodeLanguage + "is invalid. Stopping parsing" );
				return 0;	
			}
		}
		else
		{
			Debug.LogError( "Couldn't find crc attribute for config " + nodeLanguage + ". Stopping parsing" );
			return 0;
		}

		return crc;
	}

	/// <summary>
	/// Checks the sentinels returned by the attribute parsers: INVALID, an empty string, -1 and 0.
	/// </summary>
	private bool ConfigDataIsValid(Locale language, string url, int versionNumber, uint crc)
	{
		return language != Locale.INVALID && 
			   url.Length > 0 && 
			   versionNumber > -1 && 
			   crc != 0;
	}

} // End of AssetBundleConfigParser class

[System.Serializable]
public class AssetBundleConfigData
{
	/// <summary>
	/// These defaults match the parser's failure sentinels; the constructor overwrites them all.
	/// </summary>
	public int versionNumber = -1;
	public string url = string.Empty;
	public Locale language = Locale.INVALID;
	public uint crc = 0;

	public AssetBundleConfigData(Locale language, string url, int versionNumber, uint crc)
	{
		this.crc = crc;
		this.language = language;
		this.url = url;
		this.versionNumber = versionNumber;
	}

} // End of AssetBundleConfigData class
