/*
 * Keeps asset bundle configuration per Locale from three sources: a local set read from saved data
 * or, failing that, a default XML resource; a remote set downloaded over HTTPS; and a temporary
 * remote set fetched without replacing the remote one. LoadLocalConfig fills the local set. The
 * LoadRemoteConfig and LoadTemporaryRemoteConfig coroutines fill the other two, and both routes
 * parse through the one shared parser. Successful remote loads are written out with
 * AssetBundleConfigSaveLoad. GetConfig reads the sets and can fall back from remote to local. The
 * temporary set becomes the remote set only when SetRemoteConfigToTemporaryConfig is called.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class AssetBundleConfigHandler : MonoBehaviour
{
	public string _configXmlUrl = string.Empty;
	public string _defaultConfigXMLPath = string.Empty;
	/// <summary>
	/// Shared by the default-resource and download paths; when it returns null, neither path
	/// changes any stored set.
	/// </summary>
	private AssetBundleConfigParser _parser = new AssetBundleConfigParser();
	private Dictionary<Locale, AssetBundleConfigData> _localConfigData;
	private Dictionary<Locale, AssetBundleConfigData> _remoteConfigData;
	/// <summary>
	/// Written only by temporary downloads, and cleared at the start of each one, so it stays null
	/// if that download fails.
	/// </summary>
	private Dictionary<Locale, AssetBundleConfigData> _temporaryConfigData;
	/// <summary>
	/// Holds the last download coroutine started. LoadRemoteConfig stops it before starting
	/// another, while LoadTemporaryRemoteConfig overwrites it without stopping it.
	/// </summary>
	private IEnumerator _loadRemoteCoroutine;

	private static AssetBundleConfigHandler _instance = null;
	
	/// <summary>
	/// Searches the scene only while the cached reference is null, so a missing component logs an
	/// error and returns null on every access until one exists.
	/// </summary>
	public static AssetBundleConfigHandler Instance 
	{
		get
		{
			if (_instance == null)
			{
				_instance =  GameObject.FindObjectOfType<AssetBundleConfigHandler>();
			}
			if (_instance == null)
			{
				Debug.LogError("No AssetBundleConfig Script in scene! tried to get an Instance of it");
			}
			return _instance;
		}
	}

	/// <summary>
	/// With no remote data there is nothing to compare, so the result is false. Remote data with no
	/// local data counts as changed. Otherwise the version numbers stored for this language in both
	/// sets are compared.
	/// </summary>
	public bool VersionNumberHasChanged(Locale language)
	{
		if (_remoteConfigData == null) {
			return false;
		}
		if (_localConfigData == null) {
			return true;
		}
		return _localConfigData [language].versionNumber != _remoteConfigData [language].versionNumber;
	}

	public bool ValidAssetBundleConfigExists ()
	{
		return _remoteConfigData != null || _localConfigData != null;
	}

	/// <summary>
	/// LOCAL and REMOTE read one set only. PREFER_REMOTE and ANY try remote first and fall back to
	/// local, differing only in the warning PREFER_REMOTE logs. The result is null when the chosen
	/// set is missing or lacks the language.
	/// </summary>
	public AssetBundleConfigData GetConfig(Locale language, ConfigLocation configLocation)
	{		
		switch (configLocation) {
		case ConfigLocation.LOCAL:
			return GetLocalConfig (language);
		case ConfigLocation.REMOTE:
			return GetRemoteConfig (language);
		case ConfigLocation.PREFER_REMOTE:
		case ConfigLocation.ANY:
			AssetBundleConfigData config = GetRemoteConfig (language);
			if (config == null) {				
				config = GetLocalConfig (language);
				if (configLocation == ConfigLocation.PREFER_REMOTE) {
					Debug.LogWarning ("Couldn't get remote config for language. Returning local config");
				}
			}
			return config;
		}
		return null;
	} 

	AssetBundleConfigData GetLocalConfig (Locale language)
	{
		if (_localConfigData == null || !_localConfigData.ContainsKey (language)) {			
			return null;
		}
		return _localConfigData [language];
	}

	AssetBundleConfigData GetRemoteConfig (Locale language)
	{
		if (_remoteConfigData == null || !_remoteConfigData.ContainsKey (language)) {
			return null;
		}
		return _remoteConfigData [language];
	}

	public AssetBundleConfigData GetTemporaryRemoteConfig (Locale language)
	{
		if (_temporaryConfigData == null || !_temporaryConfigData.ContainsKey (language)) {
			return null;
		}
		return _temporaryConfigData [language];
	}

	/// <summary>
	/// Promotes the last successful temporary download and saves it, so both fields then refer to
	/// the same dictionary; does nothing if no temporary download has succeeded.
	/// </summary>
	public void SetRemoteConfigToTemporaryConfig ()
	{
		if (_temporaryConfigData != null) {
			_remoteConfigData = _temporaryConfigData;
			AssetBundleConfigSaveLoad.SaveData (_remoteConfigData);
		}
	}

	public void LoadLocalConfig()
	{	
		//First try loading local data from saved data
		_localConfigData = AssetBundleConfigSaveLoad.GetSavedData ();
		// The bundled default is used only when nothing was saved, and it is saved at once so
		// later runs take the saved-data path.
		if (_localConfigData == null) {			
			if (LoadDefaultConfig ()) {
				AssetBundleConfigSaveLoad.SaveData (_localConfigData);
			}
		}
	}

	/// <summary>
	/// Returns false, leaving _localConfigData null, when the resource is missing, the XML is
	/// malformed or the parser returns null.
	/// </summary>
	bool LoadDefaultConfig()
	{
		XmlDocument doc = new XmlDocument ();		
		// A null resolver stops the parser from fetching external DTDs or entities referenced by
		// the XML.
		doc.XmlResolver = null;
		TextAsset configXml = (TextAsset)(Resources.Load(_defaultConfigXMLPath));
		if (configXml != null) {
			try {
				doc.LoadXml (configXml.text);
			} catch {
				Debug.LogError ("Local XML doc is invalid");
				return false;
			}
		} else {
			Debug.LogError ("Couldn't load config file " + _defaultConfigXMLPath);
			return false;
		}

		//Parse xml data into asset bundle configs
		Dictionary<Locale, AssetBundleConfigData> configDictionary = _parser.ParseConfigXML (doc);
		if (configDictionary == null) {
			return false;
		}
		_localConfigData = configDictionary;
		return true;
	}

	/// <summary>
	/// Returns at once if remote data is already loaded; otherwise it stops any running download
	/// and waits on a fresh one, so callers can yield on it.
	/// </summary>
	public IEnumerator LoadRemoteConfig()
	{
		if (_remoteConfigData != null)
			yield break;

		//Stop any potentially running instance of download coroutine
		if (_loadRemoteCoroutine != null) {
			StopCoroutine (_loadRemoteCoroutine);
		}
		_loadRemoteCoroutine = DownloadRemoteConfigCoroutine ();
		yield return StartCoroutine (_loadRemoteCoroutine);	
	}

	public IEnumerator LoadTemporaryRemoteConfig ()
	{
		_temporaryConfigData = null;
		_loadRemoteCoroutine = DownloadRemoteConfigCoroutine (true);
		yield return StartCoroutine (_loadRemoteCoroutine);	
	}

	IEnumerator DownloadRemoteConfigCoroutine (bool loadAsTemporaryData = false)
	{
		// A normal load is skipped once remote data exists, but a temporary load always downloads.
		if (_remoteConfigData != null && !loadAsTemporaryData) {
			yield break;
		}		

		if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.LogError ("No internet connection, failed to download asset bundle config xml");
			yield break;
		}

		// The scheme is prefixed once and stored back in the field, so later calls reuse the
		// prefixed URL.
		if (!_configXmlUrl.StartsWith ("https://")) {
			_configXmlUrl = "https://" + _configXmlUrl;
		}	

		// A random query value makes each request URL differ, for example ...?t=0.4271, so a
		// cached response isn't reused.
		string downloadURL = _configXmlUrl + "?t=" + Random.value;
		Debug.Log ("Attempting to download asset bundle config from: " + downloadURL);
		WWW www = new WWW (downloadURL);		

		// Polls once per frame until the request finishes or reports an error.
		while (!www.isDone && www.error == null) {
			yield return null;
		}

		if (www.error != null) {
			Debug.LogError ("Error downloading xml doc from server" + www.error);
			yield break;
		}

		XmlDocument configXMLDoc = new XmlDocument ();
		configXMLDoc.XmlResolver = null;
		try {
			configXMLDoc.LoadXml (www.text);
		} catch {
			// A parse failure becomes null, which HandleDownloadResult logs as a failed download.
			configXMLDoc = null;
		}
				
		HandleDownloadResult (configXMLDoc, loadAsTemporaryData);
	}

	/// <summary>
	/// A parsed result goes to either the temporary set or the remote set, and only the remote set
	/// is saved; a null parse result leaves both untouched.
	/// </summary>
	void HandleDownloadResult (XmlDocument configXMLDoc, bool loadAsTemporaryData)
	{
		if (configXMLDoc == null) {
			Debug.LogError ("Failed to download config XML");
			return;
		}		

		Debug.Log ("Downloaded config XML succesfully");
		//Parse the data
		Dictionary<Locale, AssetBundleConfigData> configDictionary = _parser.ParseConfigXML (configXMLDoc);
		if (configDictionary != null) {
			if (loadAsTemporaryData) {
				_temporaryConfigData = configDictionary;
			} else {
				_remoteConfigData = configDictionary;
				AssetBundleConfigSaveLoad.SaveData (_remoteConfigData);
			}
		}
	}
}
