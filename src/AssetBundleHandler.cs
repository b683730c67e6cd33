using UnityEngine;
using System.Collections;

/*
 * Singleton to manage loading a new AssetBundle when the language is changed
 */
public class AssetBundleHandler : MonoBehaviour
{
	private static AssetBundleHandler _instance;
	
	private AssetBundle _localisedAssetBundle = null;
	
	private bool _isLoadingAssetsFromCache = false;

	private IEnumerator _checkForUpdatedContentCoroutine = null;
	private IEnumerator _loadRemoteConfigCoroutine = null;
	private IEnumerator _loadTemporaryConfigCoroutine = null;
	
	// --------------------------------------------
	// INIT
	// --------------------------------------------
	public static AssetBundleHandler Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (AssetBundleHandler)FindObjectOfType(typeof(AssetBundleHandler));
			}
			
			if (_instance == null)
			{
				Debug.Log("No LocalisedAssetBundleHandler Script in scene! tried to get an Instance of it");
			}
			
			return _instance;
		}
	} // End of Instance property

	// --------------------------------------------
	// ASSET BUNDLE FUNCTIONS
	// --------------------------------------------
	
	public AssetBundle GetAssetBundle()
	{
		return _localisedAssetBundle;
	} // End of GetAssetBundle

	/// <summary>
	/// Unload(true) also destroys objects already loaded from the old bundle, so callers must stop
	/// using them before a swap.
	/// </summary>
	public void SetAssetBundle(AssetBundle assetBundle)
	{
		if ( _localisedAssetBundle != null )
		{
			_localisedAssetBundle.Unload( true );
		}

		_localisedAssetBundle = assetBundle;
	} // End of SetAssetBundle

	// --------------------------------------------
	// OTHER FUNCTIONS
	// --------------------------------------------

	public bool ShouldOverrideLocalisedMoviesOnDevice( Locale language )
	{
    return AssetBundleConfigHandler.Instance.VersionNumberHasChanged( language );
	} // End of ShouldOverrideLocalisedMoviesOnDevice

	public bool IsLoadingAssetsFromCache()
	{
		return _isLoadingAssetsFromCache;
	} // End of IsLoadingAssetsFromCache

	/// <summary>
	/// LOCAL and REMOTE check only their own config. PREFER_REMOTE falls back to LOCAL when the
	/// remote config is missing or its version is not cached. ANY always ends up checking LOCAL.
	/// </summary>
	public bool ValidAssetBundleExists(Locale language, ConfigLocation configLocation)
	{
		AssetBundleConfigData configData = AssetBundleConfigHandler.Instance.GetConfig( language, configLocation );

		if ( configData == null )
		{
			switch (configLocation)
			{
				case ConfigLocation.LOCAL:
				case ConfigLocation.REMOTE:
				{
					return false;
				}

				case ConfigLocation.PREFER_REMOTE:
				case ConfigLocation.ANY:
				{
					if ( configLocation == ConfigLocation.PREFER_REMOTE )
					{
						Debug.LogWarning( "Couldn't find remote config. Using local config to check for valid asset bundle" );
					}

					return ValidAssetBundleExists(language, ConfigLocation.LOCAL );
				}

				default:
				{
					return false;
				}
			}
		}

		// Checks by url and version only. The crc is not part of this check.
		bool isVersionCached = Caching.IsVersionCached( configData.url, configData.versionNumber );

		if ( (!isVersionCached && configLocation == ConfigLocation.PREFER_REMOTE) ||
			 configLocation == ConfigLocation.ANY )
		{
			return ValidAssetBundleExists( language, ConfigLocation.LOCAL );
		}

		return isVersionCached;
	}

	public IEnumerator LoadInitialLocalisedAssetBundleCoroutine()
	{	
		LoadConfigs();
		
		Locale language = LocalisationManager.Instance.GetCurrentLocale();

		// The default language needs no bundle, so nothing is loaded and no update check runs.
		if ( LocalisationManager.Instance.CurrentLocaleIsDefault() )
		{
			yield break;
		}

		if ( ValidAssetBundleExists(language, ConfigLocation.LOCAL) )
		{
			// Stays true for the whole cache load, so callers can tell a startup load from a
			// user-triggered download.
			_isLoadingAssetsFromCache = true;
			
			yield return StartCoroutine( AssetBundleLoader.Instance.LoadFromCacheOrDownloadLocalisedAssetBundleCoroutine(language, ConfigLocation.LOCAL) );

			_isLoadingAssetsFromCache = false;

			//now check for updates to the content
			CheckForUpdatedContent( language );
		}
		else
		{
			// No cached local bundle exists for the saved language, so the app falls back to the
			// default rather than blocking startup on a download.
			LocalisationManager.Instance.SetLanguageToDefault();
		}
	} // End of LoadInitialLocalisedAssetBundleCoroutine 

	/// <summary>
	/// The local config is loaded first so startup can go ahead at once. The remote config then
	/// loads in the background.
	/// </summary>
	private void LoadConfigs()
	{
		//load local, then load remote
		AssetBundleConfigHandler.Instance.LoadLocalConfig();

		StopLoadRemoteConfigCoroutine();
		_loadRemoteConfigCoroutine = AssetBundleConfigHandler.Instance.LoadRemoteConfig();
		StartCoroutine( _loadRemoteConfigCoroutine );		
	}

	public void CheckForUpdatedContent(Locale language)
	{
		// Only one update check runs at a time. A new request stops the previous check.
		StopCheckForUpdatedContentCoroutine();
		_checkForUpdatedContentCoroutine = CheckForUpdatedContentCoroutine( language );
		StartCoroutine( _checkForUpdatedContentCoroutine );
	}

	private void StopCheckForUpdatedContentCoroutine()
	{
		if ( _checkForUpdatedContentCoroutine != null )
		{
			StopCoroutine( _checkForUpdatedContentCoroutine );
		}
	}

	private void StopLoadRemoteConfigCoroutine()
	{
		if ( _loadRemoteConfigCoroutine != null )
		{
			StopCoroutine( _loadRemoteConfigCoroutine );
		}
	}

	private void StopLoadTemporaryConfigCoroutine()
	{
		if ( _loadTemporaryConfigCoroutine != null )
		{
			StopCoroutine( _loadTemporaryConfigCoroutine );
		}
	}

	//need to check if there is updated content remotely
	private IEnumerator CheckForUpdatedContentCoroutine(Locale language)
	{
		//first see if there are any remote config data available
		StopLoadTemporaryConfigCoroutine();
		_loadTemporaryConfigCoroutine = AssetBundleConfigHandler.Instance.LoadTemporaryRemoteConfig();
		yield return StartCoroutine( _loadTemporaryConfigCoroutine );

		AssetBundleConfigData remoteConfigData = AssetBundleConfigHandler.Instance.GetTemporaryRemoteConfig( language );

		// Downloads only when a temporary remote config exists and the REMOTE version is not
		// cached yet.
		if ( remoteConfigData != null && !ValidAssetBundleExists(language, ConfigLocation.REMOTE) )
		{
			//there was a remote config found so attempt to cache the asset bundle it points to, and onDownloadSucceeded
			//- if valid it will replace the local content
			AssetBundleLoader.Instance.SetOnDownloadFailedAndSucceededDelegates(null, new AssetBundleLoader.OnDownloadSucceededDelegate(BackgroundDownloadSucceeded));

			// This is not awaited. It runs in the background and calls BackgroundDownloadSucceeded
			// when it is done.
			StartCoroutine( AssetBundleLoader.Instance.LoadFromCacheOrDownloadLocalisedAssetBundleCoroutine( language, ConfigLocation.REMOTE ) );
		}
	}

	/// <summary>
	/// Listeners are told before the remote config is replaced by the temporary one.
	/// </summary>
	public void BackgroundDownloadSucceeded()
	{
		//tell listeners that the localised content should reload itself
		LocalisationManager.Instance.BroadcastOnLocalisedAssetsUpdatedMessage();

		//then put it into effect by setting the remote config to the temporary config
		AssetBundleConfigHandler.Instance.SetRemoteConfigToTemporaryConfig();
	}
	
} // End of AssetBundleHandler
