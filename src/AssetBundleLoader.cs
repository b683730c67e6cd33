using System.Collections;

using UnityEngine;
using UnityEngine.Purchasing;

public class AssetBundleLoader : MonoBehaviour
{
	// --------------------------------------------
	// VARIABLES
	// --------------------------------------------
	private static AssetBundleLoader _instance;

	/// <summary>
	/// Called once and then set to null, so each download needs its own call to
	/// SetOnDownloadFailedAndSucceededDelegates.
	/// </summary>
	private OnDownloadFailedDelegate _onDownloadFailedDelegate = null;
	private OnDownloadSucceededDelegate _onDownloadSucceededDelegate = null;
	
	/// <summary>
	/// Held here until SucceedDownload passes ownership to AssetBundleHandler; ClearDownloadData
	/// unloads it along with its loaded objects.
	/// </summary>
	private AssetBundle _bundleBeingDownloaded;
	
	private AssetBundleConfigData _configDataForDownload;

	/// <summary>
	/// Also read by GetDownloadProgress, so it is set back to null whenever no request is active.
	/// </summary>
	private WWW _www = null;

	private IEnumerator _downloadCoroutine = null;
	private IEnumerator _loadRemoteConfigCoroutine = null;
	
	// --------------------------------------------
	// INIT
	// --------------------------------------------	
	public static AssetBundleLoader Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (AssetBundleLoader)FindObjectOfType(typeof(AssetBundleLoader));
			}
			
			if ( _instance == null )
			{
				Debug.Log("No LocalisedAssetBundleHandler Script in scene! tried to get an Instance of it");
			}
			
			return _instance;
		}
	} // End of Instance get

	// --------------------------------------------
	// DOWNLOAD FUNCTIONS
	// --------------------------------------------		

	public void SetOnDownloadFailedAndSucceededDelegates(OnDownloadFailedDelegate onDownloadFailedDelegate, OnDownloadSucceededDelegate onDownloadSucceededDelegate)
	{
		_onDownloadFailedDelegate = onDownloadFailedDelegate;
		_onDownloadSucceededDelegate = onDownloadSucceededDelegate;
	} // End of SetOnDownloadFailedAndSucceededDelegates

	/// <summary>
	/// Returns 0 between downloads as well as at the start of one.
	/// </summary>
	public float GetDownloadProgress()
	{
		if ( _www == null )
		{
			return 0;
		}

		return _www.progress;
	} // End of GetDownloadProgress

	/// <summary>
	/// Stops the transfer without calling either delegate.
	/// </summary>
	public void CancelDownload()
	{
		ClearDownloadData();
	} // End of CancelDownload

	public IEnumerator LoadFromCacheOrDownloadLocalisedAssetBundleCoroutine(Locale language, ConfigLocation configLocation)
	{
		// Ends any earlier transfer before the new config is chosen, so two requests never share
		// _www.
		ClearDownloadData();

		// Waits for the config choice, because PREFER_REMOTE may have to wait for the remote
		// config to load.
		yield return StartCoroutine( GetConfigForDownloadCoroutine( language, configLocation ) );

		_downloadCoroutine = LoadFromCacheOrDownloadCoroutine( language, configLocation );
		yield return StartCoroutine( _downloadCoroutine );
	} // End of LoadFromCacheOrDownloadLocalisedAssetBundleCoroutine

	private void ClearDownloadData()
	{
		if ( _bundleBeingDownloaded != null )
		{
			_bundleBeingDownloaded.Unload( true );
		}

		if ( _www != null )
		{
			_www.Dispose();
			_www = null;
		}

		if ( _downloadCoroutine != null )
		{
			StopCoroutine( _downloadCoroutine );
		}
	}

	/// <summary>
	/// Any location not handled below leaves the config null, which later fails with
	/// U_STR_DOWNLOAD_NO_CONFIG.
	/// </summary>
	private IEnumerator GetConfigForDownloadCoroutine(Locale language, ConfigLocation configLocation)
	{
		_configDataForDownload = null;

		switch (configLocation )
		{
			case ConfigLocation.LOCAL:
			case ConfigLocation.REMOTE:
			{
				_configDataForDownload = AssetBundleConfigHandler.Instance.GetConfig( language, configLocation );
				break;
			}

			// Tries the remote config already held, then reloads the remote config once and tries
			// again, then falls back to the local config.
			case ConfigLocation.PREFER_REMOTE:
			{
				//check each asset bundle location in order
				_configDataForDownload = AssetBundleConfigHandler.Instance.GetConfig( language, ConfigLocation.REMOTE );

				//if we fail the remote, get the local
				if ( _configDataForDownload == null )
				{

					// Stops an unfinished remote config load so only one runs at a time.
					if ( _loadRemoteConfigCoroutine != null )
					{
						StopCoroutine( _loadRemoteConfigCoroutine );
					}

					_loadRemoteConfigCoroutine = AssetBundleConfigHandler.Instance.LoadRemoteConfig();
					yield return StartCoroutine( _loadRemoteConfigCoroutine );

					_configDataForDownload = AssetBundleConfigHandler.Instance.GetConfig( language, ConfigLocation.REMOTE );

					if ( _configDataForDownload == null )
					{
						_configDataForDownload = AssetBundleConfigHandler.Instance.GetConfig( language, ConfigLocation.LOCAL );
					}
				}

				break;
			}

			// Unlike PREFER_REMOTE, this does not reload the remote config; it takes whichever
			// config is already held.
			case ConfigLocation.ANY:
			{
				//always get the remote config first or we'l never actually get any new assets (since the local copy is considered updated)
				_configDataForDownload = AssetBundleConfigHandler.Instance.GetConfig( language, ConfigLocation.REMOTE );

				if ( _configDataForDownload == null )
				{
					_configDataForDownload = AssetBundleConfigHandler.Instance.GetConfig( language, ConfigLocation.LOCAL );
				}

				break;
			}
		}
	}

	private IEnumerator LoadFromCacheOrDownloadCoroutine(Locale language, ConfigLocation configLocation)
	{
		if ( _configDataForDownload == null )
		{
			Debug.LogError( "Failed to get valid asset bundle config. Not downloading asset bundle" );
			FailDownload( "U_STR_DOWNLOAD_NO_CONFIG" );
			yield break;
		}

		// Caching.IsVersionCached and LoadFromCacheOrDownload need the cache to be ready first.
		while ( !Caching.ready )
		{
			yield return null;
		}
		
		Debug.Log( "Attempting to download asset bundle from: " + _configDataForDownload.url );
		
		// Start a download of the given URL
		using ( _www = WWW.LoadFromCacheOrDownload( _configDataForDownload.url, _configDataForDownload.versionNumber, _configDataForDownload.crc ) ) 
		{
			// Wait for download to complete
			while ( !_www.isDone && _www.error == null )
			{
				// The loop also ends as soon as an error is reported, so a failed request does not
				// wait for isDone.
				yield return null;
			}
			
			if( _www.error != null )
			{			
				Debug.LogError("Failed to load Asset Bundle from server. Error: " + _www.error);
				FailDownload( "U_STR_DOWNLOAD_FAILED" );
				yield break;
			}

			// A null bundle here is treated as a corrupted download rather than as a network
			// error.
			_bundleBeingDownloaded = _www.assetBundle;
			
			if ( _bundleBeingDownloaded == null )
			{
				Debug.LogError("AssetBundle loaded from server is null");
				FailDownload( "U_STR_DOWNLOAD_CORRUPTED" );
				yield break;
			}

			// Rechecks the cache with the same location, so the success path runs only once
			// Caching reports the configured version as stored.
			if ( !AssetBundleHandler.Instance.ValidAssetBundleExists(language, configLocation) )
			{
				Debug.LogError( "Failed to Cache AssetBundle" );
				FailDownload( "U_STR_DOWNLOAD_CORRUPTED" );
				yield break;
			}
		}
		//Memory is freed from the web stream
		_www = null;
		
		// Runs only after the using block has disposed the request and every check has passed.
		SucceedDownload();
	}

	/// <summary>
	/// The message is a string ID such as U_STR_DOWNLOAD_FAILED, passed to the listener instead of
	/// the raw WWW error.
	/// </summary>
	private void FailDownload(string errorMessageStringID)
	{
		_www = null;

		if ( _onDownloadFailedDelegate != null )
		{
			_onDownloadFailedDelegate( errorMessageStringID );
			_onDownloadFailedDelegate = null;
		}
	} // End of FailDownload
	
	private void SucceedDownload()
	{
		// SetAssetBundle unloads the bundle that was active before, so only one localised bundle
		// stays loaded.
		AssetBundleHandler.Instance.SetAssetBundle( _bundleBeingDownloaded );
		_bundleBeingDownloaded = null;

		if ( _onDownloadSucceededDelegate != null )
		{
			_onDownloadSucceededDelegate( );
			_onDownloadSucceededDelegate = null;
		}
	} // End of SucceedDownload
	
	public delegate void OnDownloadFailedDelegate(string errorMessage);
	public delegate void OnDownloadSucceededDelegate();
	
} // End of AssetBundleLoader
