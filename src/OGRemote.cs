/*
 * Keeps a RemoteConfig in memory, loaded at start from an XML file under persistent data or else
 * built fresh, and refreshes it from a server once that file is older than a set number of hours.
 * Init must run first, because it fills in the key, the server path and the refresh interval and
 * then checks for a refresh. Refresh checks also run on resume from pause, and downloads can be
 * forced from backdoor buttons. A download posts the key and environment, deserializes the reply,
 * replaces the in-memory config, rewrites the file and calls the refresh delegate if one is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class OGRemote : BasePlugin, IOGRemote
{
	/// <summary>
	/// Receives true when the downloaded config differs in version or source from the previous one,
	/// or when the previous one was the local config.
	/// </summary>
	public delegate void OnRemoteConfigRefreshedDelegate( bool isNewVersion );

	/// <summary>
	/// Prepended to the key in the request, so a key "abc" is sent as "cc_abc".
	/// </summary>
	const string RemoteConfigKeyPrefix = "cc_";

	public const string ConfigSourceLocal = "local";		// internal used value, config is loaded from internal local setting from C# class
	public const string ConfigSourceStaging = "staging"; 	// value comes from OGServer config.environment
	public const string ConfigSourceLive = "live";			// value comes from OGServer config.environment

	private int m_downloadConfigOnlyAfterXHours = 4;

	private RemoteConfig m_config;
	private string m_key;
	private string m_serverApiPath;

	/// <summary>
	/// Set false again during Init, so if loading throws, the download entry points keep refusing
	/// to run.
	/// </summary>
	private bool m_initCompleted = false;

	/// <summary>
	/// Makes a second DownloadAndLoadConfig exit at once while another request is in flight.
	/// </summary>
	private bool m_isDownloading = false;

	string PersistentPath { get { return Application.persistentDataPath + "/OGRemote"; } }
	string ConfigFilePath { get { return PersistentPath + "/RemoteConfig.xml"; } }
	public RemoteConfig Config { get { return m_config; } }

	public override void Init()
	{
		m_key = OGKey.OGRemoteSku;
		m_serverApiPath = OGKey.OGRemoteServerPath;

		m_initCompleted = false;

		m_config = LoadConfigFromDiskOrCreateNew();

		// In dev mode the interval is 0 hours, so every check sees the file as too old. The
		// interval is read from the config that is on disk at Init, so a newly downloaded rate
		// only takes effect at the next Init.
		m_downloadConfigOnlyAfterXHours = OGKey.IsDevMode ? 0 : m_config.OGRemoteConfigRefreshRateInHours;

		m_initCompleted = true;
		DownloadLiveConfigIfNeeded();
	}

	/// <summary>
	/// Returns true only when a download coroutine was started. It returns false when tech is
	/// disabled, when Init has not completed, when the file is still fresh or when the check
	/// throws. A true result does not guarantee a request went out, because the coroutine quits if
	/// another download is already running.
	/// </summary>
	public bool DownloadLiveConfigIfNeeded()
	{
		if( !OGKey.EnableAllTech )
		{
			return false;
		}

		if( !m_initCompleted )
		{
			Debug.LogWarning("[OGRemote] :: Please call TechMgr.Remote.init() first before using.");
			return false;
		}

		try
		{
			if( IsConfigTooOld() )
			{
				StartCoroutine( DownloadAndLoadConfig( isLive: true ) );
				return true;
			}
		}
		catch(Exception e)
		{
			Debug.LogError( "[OGRemote] :: Exception caught: " + e.ToString() );
		}
		return false;
	}

	public OnRemoteConfigRefreshedDelegate onRemoteConfigRefreshedDelegate { get; set; }

	/// <summary>
	/// A missing file or XML that fails to deserialize both fall back to a default RemoteConfig, so
	/// the returned config is not null.
	/// </summary>
	private RemoteConfig LoadConfigFromDiskOrCreateNew()
	{
		RemoteConfig config = null;
		string xml = null;

		if( File.Exists( ConfigFilePath ) )
		{
			xml = File.ReadAllText( ConfigFilePath );	
			config = DeserializeXmlToConfig( xml );
		}

		if( config == null )
		{
			config = new RemoteConfig();

			if ( m_logEnabled )
			{
				Debug.LogFormat("[OGRemote] :: Config not downloaded yet.\nSKU: [ {0} ], VERSION: [ {1}-v{2} ], InReview=[ " + config.InReview + " ]\n\n", m_key, config.ConfigSource, config.ConfigVersion );
			}
		}

		return config;
	}

	/// <summary>
	/// Returns null for null input or on any deserialization error, and logs the offending text in
	/// that case; callers treat null as a failure.
	/// </summary>
	private RemoteConfig DeserializeXmlToConfig(string xmlStr)
	{
		RemoteConfig config = null;
		if( xmlStr != null )
		{
			try
			{
				XmlSerializer serializer = new XmlSerializer( typeof( RemoteConfig ) );
				XmlReader reader = XmlReader.Create( new StringReader( xmlStr ) );
				config = (RemoteConfig)serializer.Deserialize( reader );
			}
			catch (Exception e)
			{
				Debug.LogError( "[OGRemote] :: DeserializeXmlToObject() - exception: " + e.StackTrace + "\n\nFailed to serialize this xml:\n==========\n" + xmlStr + "\n==========\n" );
			}
		}
		return config;
	}

	/// <summary>
	/// isLive picks the environment field, "live" or "staging", but both write to the same file and
	/// replace the same in-memory config.
	/// </summary>
	private IEnumerator DownloadAndLoadConfig( bool isLive )
	{
		if( m_isDownloading )
		{
			yield break;
		}
		m_isDownloading = true;

		if( m_serverApiPath == null )
		{
			if ( m_logEnabled )
			{
				Debug.Log("[OGRemote] :: Downloading Config ... FAILED. ServerHost is null.");
			}
		}

		string environment = ConfigSourceLive;
		if ( !isLive )
		{
			environment = ConfigSourceStaging;
		}

		string url = m_serverApiPath + "/config";

		bool isSuccess = true;

		WWWForm form = new WWWForm();

		form.AddField( "key" , RemoteConfigKeyPrefix + m_key );
		form.AddField( "environment" , environment );

		// Copying form.headers keeps the form's own headers and adds the API key header alongside
		// them.
		Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
		headers.Add("api_key", OGKey.OGServerApiKey);

		using (WWW www = new WWW(url, form.data, headers ))
		{
			yield return www;
			// Cleared as soon as the response arrives and before parsing, so a parsing exception
			// cannot leave later downloads blocked.
			m_isDownloading = false;

			try
			{
				// A reply fails on a non-empty transport error or on a body beginning with
				// "Error:", which the log reports as the key not being found on the server.
				if( www.error != null && www.error != string.Empty )
				{
					isSuccess = false;
					if ( m_logEnabled )
					{
						Debug.LogWarning( "[OGRemote] :: DownloadAndLoadConfig - HTTP www.error = " + www.error );
					}
				}

				if( isSuccess && www.text != null && www.text.StartsWith( "Error:" ) )
				{
					isSuccess = false;
					Debug.LogWarningFormat( "[OGRemote] :: DownloadAndLoadConfig() :: Download Failed :: Remote Config with Key [ {0} ] not found in OGServer. Error message=[ {1} ]\n\n", m_key, www.text );
				}

				bool newVersionAvailable = false;

				if( isSuccess )
				{
					RemoteConfig config = DeserializeXmlToConfig( www.text );

					if( config == null )
					{
						Debug.LogWarning( "[OGRemote] :: DownloadAndLoadConfig() :: Download Failed :: Unable to deserialize remote config: \n\n" + www.text );
						isSuccess = false;
					}
					else
					{
						// A previous local-source config always counts as new; otherwise a
						// different ConfigVersion or ConfigSource does. For example, live v3
						// replaced by live v3 gives false, while live v3 replaced by staging v3
						// gives true.
						if ( m_config != null )
						{
							if ( m_config.ConfigSource == ConfigSourceLocal )
							{
								newVersionAvailable = true;
							}
							else if ( m_config.ConfigVersion != config.ConfigVersion )
							{
								newVersionAvailable = true;
							}
							else if ( m_config.ConfigSource != config.ConfigSource )
							{
								newVersionAvailable = true;
							}
						}

						m_config = config;

						if( !Directory.Exists( PersistentPath ) )
						{
							Directory.CreateDirectory( PersistentPath );
						}
						string xml = www.text;
						// Writing the raw reply also updates the file's write time, which restarts
						// the refresh interval used by IsConfigTooOld.
						File.WriteAllText( ConfigFilePath, xml );
					}
				}

				// The delegate runs only on success; a failure keeps the old config and calls
				// nothing.
				if ( isSuccess && onRemoteConfigRefreshedDelegate != null ) 
				{
					if ( newVersionAvailable )
					{
						if ( TechMgr.Remote.LogEnabled )
						{
							Debug.LogFormat("<<<<< [CALLBACK OGRemote] OnRemoteConfigRefreshed :: New Version Available:\nTechMgr.Remote.configSource=[ {0}-v{1} ], inReview=[ {2} ]\n\n", TechMgr.Remote.Config.ConfigSource, TechMgr.Remote.Config.ConfigVersion, TechMgr.Remote.Config.InReview );
						}
					}
					else
					{
						if ( TechMgr.Remote.LogEnabled )
						{
							Debug.LogFormat("<<<<< [CALLBACK OGRemote] OnRemoteConfigRefreshed :: No new config version.\n" );
						}
					}

					onRemoteConfigRefreshedDelegate.Invoke( newVersionAvailable );
				}
			}
			catch (Exception e)
			{
				Debug.LogError( "[OGRemote] :: Exception caught: " + e.ToString() );
			}
		}
		m_isDownloading = false;
        yield return null;
	}

	/// <summary>
	/// Compares local time against the file's last write time plus the interval, and with no file
	/// the base is DateTime.MinValue, so it reports too old. With 4 hours, a file written at 10:00
	/// is fresh at 13:59 and too old from 14:00.
	/// </summary>
	private bool IsConfigTooOld()
	{
		DateTime configLastWriteTime = DateTime.MinValue;

		if( File.Exists( ConfigFilePath ) )
		{
			configLastWriteTime = File.GetLastWriteTime( ConfigFilePath );
		}

		if( DateTime.Now >= configLastWriteTime.AddHours( m_downloadConfigOnlyAfterXHours ) )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Replaces the in-memory config with a newly constructed RemoteConfig; the file on disk is
	/// neither read nor changed, so IsConfigTooOld is unaffected.
	/// </summary>
	public void _LoadLocalConfig()
	{
		try
		{
			m_config = new RemoteConfig();

			if ( m_logEnabled )
			{
				Debug.LogFormat("[OGRemote] :: Local Remote Config read from disk: Version: [ {0}-v{1} ], InReview=[ " + m_config.InReview + " ]\n", m_config.ConfigSource, m_config.ConfigVersion );
			}
			TechMgr.Backdoor.SetStatus( "Config loaded from disk." );
		}
		catch (Exception e)
		{
			Debug.LogError( "[OGRemote] :: Exception caught: " + e.ToString() );
		}
	}

	/// <summary>
	/// Deletes the whole OGRemote folder and then resets to the default config; with the file gone,
	/// the next refresh check downloads.
	/// </summary>
	public void _ClearData()
	{
		if( Directory.Exists( PersistentPath ) )
		{
			Directory.Delete( PersistentPath, true );
		}
		_LoadLocalConfig();
		if ( m_logEnabled )
		{
			Debug.Log( "[OGRemote] :: ClearData() :: Completed!" );
		}
		TechMgr.Backdoor.SetStatus( "OGRemote Data Reset!" );
	}

	public void _DownloadLiveConfig()
	{
		try
		{
			_DownloadConfig( true );
		}
		catch (Exception e)
		{
			Debug.LogError( "[OGRemote] :: Exception caught: " + e.ToString() );
		}
	}

	public void _DownloadStagingConfig()
	{
		try
		{
			_DownloadConfig( false );
		}
		catch (Exception e)
		{
			Debug.LogError( "[OGRemote] :: Exception caught: " + e.ToString() );
		}
	}

	public void _PrintConfig()
	{
		try
		{
			string xml = OGTechUtil.ConvertObjectToXmlString<RemoteConfig>( m_config );
			Debug.LogFormat("[OGRemote] :: Current Config: server=[ {0} ], version=[ {1}-{2} ], inReview=[ {3} ]\nCONFIG FROM [ {1} ]:{4}", m_serverApiPath, Config.ConfigSource, Config.ConfigVersion, Config.InReview, xml);
			TechMgr.Backdoor.SetStatus( "See log for remote config." );
		}
		catch (Exception e)
		{
			Debug.LogError( "[OGRemote] :: Exception caught: " + e.ToString() );
		}
	}

	/// <summary>
	/// Serializes a newly constructed RemoteConfig, not the file on disk, for pasting into the
	/// server.
	/// </summary>
	public void _PrintDiskConfig()
	{
		try
		{
			RemoteConfig diskConfig = new RemoteConfig();

			string xml = OGTechUtil.ConvertObjectToXmlString<RemoteConfig>( diskConfig );
			Debug.LogFormat("[OGRemote] Copy and Paste following Remote Config XML to OGServer AddConfig:\n==================================\n{0}\n\n==================================\n\n", xml );
			TechMgr.Backdoor.SetStatus( "Copy and Paste to OGServer." );
		}
		catch (Exception e)
		{
			Debug.LogError( "[OGRemote] :: Exception caught: " + e.ToString() );
		}
	}

	/// <summary>
	/// Forced downloads skip the age check but still require Init and still quit while another
	/// download is in flight.
	/// </summary>
	private void _DownloadConfig( bool isLive )
	{
		if( !m_initCompleted )
		{
			Debug.LogWarning( "[OGRemote] :: Please call TechMgr.Remote.init() first before using." );
			return;
		}

		StartCoroutine( _DownloadConfigCoroutine( isLive ) );
	}

	/// <summary>
	/// Waits for the download to finish before setting the status, which it sets whether or not the
	/// download succeeded.
	/// </summary>
	private IEnumerator _DownloadConfigCoroutine( bool isLive )
	{
		yield return StartCoroutine( DownloadAndLoadConfig( isLive ) );
		TechMgr.Backdoor.SetStatus( "[OGRemote] :: Config downloaded." );
	}
		
	/// <summary>
	/// Checks whether a refresh is due only on resume, when pauseStatus is false, and only outside
	/// the editor.
	/// </summary>
	public override void _OnApplicationPause(bool pauseStatus)
	{	
		if( Application.isEditor )
		{
			return;
		}
		if( !pauseStatus )
		{
			DownloadLiveConfigIfNeeded();
		}
	}

	/// <summary>
	/// Registers buttons to toggle logs, load, download, print and reset; they call through
	/// TechMgr.Remote rather than through this instance directly.
	/// </summary>
	public override void _RegisterBackdoor ()
	{
		TechMgr.Backdoor.AddTitle( "[ OGRemoteConfig ]" );
		TechMgr.Backdoor.AddButton( "Enable/Disable Logs", delegate { 
			TechMgr.Remote.LogEnabled = !TechMgr.Remote.LogEnabled; 
			TechMgr.Backdoor.SetStatus( "Remote Log Enabled = "+TechMgr.Remote.LogEnabled );
		});

		TechMgr.Backdoor.AddButton( "Load Local", TechMgr.Remote._LoadLocalConfig );
		TechMgr.Backdoor.AddButton( "Download Staging", TechMgr.Remote._DownloadStagingConfig );
		TechMgr.Backdoor.AddButton( "Download Live", TechMgr.Remote._DownloadLiveConfig );
		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton( "Copy Remote Config for Upload", TechMgr.Remote._PrintDiskConfig );
		TechMgr.Backdoor.AddButton( "Print Current Remote Config", TechMgr.Remote._PrintConfig );
		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton( "Reset Data", TechMgr.Remote._ClearData );
		TechMgr.Backdoor.AddSpacing();

	}

}
