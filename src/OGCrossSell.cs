using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Cross Sell of Apps. Mainly used for cross selling our own titles, but can be used by other apps.
/// This is an advanced AdNetwork with the capability of caching many apps of which it will promote for cross-sell.
/// 
/// Cross Sell can be handled by OGServer or a separate AdServer instance, but needs to have an additional cross_sell API with required data structure.
/// 
/// Before init of this plugin, you may choose to deactivate or disable Cross Sell.
/// 
/// Configuration settings such as IntroAd and FullAd/RedirectAd frequency and priority cross-sell apps are manageable at OGServer only.
/// </summary>
public partial class OGCrossSell : BasePlugin, IOGCrossSell
{
    // This is to check if OGCrossSell has been init() successfully.
    private bool initCompleted;

    // ========================================
    // Server API Path
    // ========================================
    private string serverApiPath;
    public const string EnvironmentStaging = "staging";
    public const string EnvironmentLive = "live";
    private string environment;

    private int downloadConfigOnlyAfterXHours;

    // ========================================
    // Prefab
    // ========================================
    GameObject prefab;
    public OGCrossSellPrefabScript prefabController;
    string CrossSellConfigKey = "cross_sell";
	string DefaultPriorityKeyword = "*"; 

	// ========================================
	// Local File Paths
	// ========================================
	private string CrossSellFolderPath { get { return Application.persistentDataPath + "/CrossSell"; } }
    private string ConfigFilePath { get { return CrossSellFolderPath + "/OGCrossSellConfig.xml"; } }

    OGCrossSellConfig config;
    OGCrossSellDb db;

    /// <summary>
    /// A list of crossable Apps, ordered in descending priority.
    /// </summary>
    public List<CsApp> crossableCsApps;
    public const string OGCrossSellShowTimingIdentifier = "OGCrossSellShowTimingId";

    string ourSku;
    string priorityKey;

    // The App that is currently promoting at the Page Ad.
    CsApp selectedCsApp = null;

    Sprite cachedSprite;
    string cachedSpriteHash;

    /// <summary>
    /// Optional AdPopup Delegate. Triggered when an cross-sell full-view ad-popup is ready to show.
    /// </summary>
    public OnAdPopupDelegate onAdPopupDelegate { get; set; }

    /// <summary>
    /// Optional Cross Button Clicked Delegate. Triggered when a ad-popup has been closed by clicking the cross.
    /// Passes the sku as well.
    /// </summary>
    public OnCrossButtonClickedDelegate onCrossButtonClickedDelegate { get; set; }

    /// <summary>
    /// Optional Tick Button Clicked Delegate. Triggered when a ad-popup has been clicked and redirected.
    /// Passes the sku as well.
    /// </summary>
    public OnTickButtonClickedDelegate onTickButtonClickedDelegate { get; set; }

    /// <summary>
    /// Optional App Installed Delegate. Triggered when an previously loaded Cross Sell App is detected as installed.
    /// Passes an instance of newly installed CsApp.
    /// </summary>
    public OnAppInstalledDelegate onAppInstalledDelegate { get; set; }

    /// <summary>
    /// Loads the saved data and any cached config, merges them into the crossable app list, then
    /// starts the network refresh. The flags must stay false until the merge is done, because the
    /// resume coroutine does nothing until initCompleted is true.
    /// </summary>
    public override void Init()
    {
        // Clears every cached field first, so a repeated Init from the data reset starts with no
        // config, list or sprite held over.
        Reset();

        ourSku = OGKey.Sku;

        priorityKey = OGKey.OGCrossSellPriorityKey;

        serverApiPath = OGKey.OGServerApiPath;

        environment = EnvironmentLive;

        // In dev mode the limit is zero hours, so IsConfigTooOld is always true and every resume
        // downloads the config again.
        downloadConfigOnlyAfterXHours = OGKey.IsDevMode ? 0 : TechMgr.Remote.Config.OGCrossSellDownloadConfigOnlyAfterXHours;

        initCompleted = false;

        // The ad prefab is created once for each Init and parented to OGTech with its world
        // position not kept; a repeated Init creates another one.
        prefab = Instantiate(Resources.Load<GameObject>("OGCrossSellAdPrefab")) as GameObject;
        prefab.transform.SetParent(OGTech.Instance.transform, false);
        prefab.SetActive(true);
        prefabController = prefab.gameObject.GetComponentInChildren<OGCrossSellPrefabScript>();

        if (!Directory.Exists(CrossSellFolderPath))
        {
            Directory.CreateDirectory(CrossSellFolderPath);
			// Backup exclusion is only applied when the folder is first created here. The folder
			// created again in DownloadAdImagesIfNeeded does not get it.
			TechMgr.NativeHelper.ExcludeFilePathFromICloudBackup (CrossSellFolderPath);
        }

        // Order matters: the db must exist before the merge adds or upgrades app entries, and the
        // config must be loaded so the merge can build the list.
        LoadDb();
        LoadConfig();
        MergeDbAndConfig();

        // Set before the coroutine starts, because OnAppResumeCoroutine skips all work while this
        // is false.
        initCompleted = true;

        if (m_logEnabled)
            Debug.Log("[OGCrossSell] Init Successful!." + "\nisPortrait = " + OGKey.IsPortrait);


        // Perform the full ad download and config check after this.
        StartCoroutine(OnAppResumeCoroutine());

        if (OGKey.IsDevMode)
            _TestThisAppCrossSellDetection();

        // Removing before adding keeps a single subscription when Init runs again.
        TechMgr.Remote.onRemoteConfigRefreshedDelegate -= OGCrossSell_OnRemoteConfigRefreshed;
        TechMgr.Remote.onRemoteConfigRefreshedDelegate += OGCrossSell_OnRemoteConfigRefreshed;
    }

    /// <summary>
    /// Any Apps cross-sold from this provider will disable any future Apps being promoted on this App, 
    /// regarless of the configuration on OGServer/AdServer
    /// </summary>
    public void DisableFullAd()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell)
        {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell false");
            return;
        }

		// Writes the flag and saves it at once, so it survives restarts. Nothing in this class
		// reads the flag.
		db.isDisableFullAd = true;
		TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
	}

    /// <summary>
    /// This function should be called upon user ticking the cross or "no-thanks" button.
    /// This should be internally called, not to be used as public function by developers.
    /// No need to call this.
    /// </summary>
    public void CrossButtonClicked()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell)
        {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell false");
            return;
        }

        // The exception handler also covers a null selectedCsApp when the delegate is set, since
        // the sku is read from it.
        try
        {
            // Call callback to inform the public that ad popup cross button clicked
            if (onCrossButtonClickedDelegate != null)
            {
                if (m_logEnabled)
                    Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellCrossButtonClicked() :: This is the CallBack when user clicked the cross button.");
                onCrossButtonClickedDelegate(selectedCsApp.appData.sku);
            }

            // Clearing the selection ends the current impression, so a later tick does nothing
            // until ShowFullAd selects an app again.
            selectedCsApp = null;
        }
        catch (Exception e)
        {
            if (m_logEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }
    }

    /// <summary>
    /// This function should be called upon user ticking the tick.
    /// This should be internally called, not to be used as public function by developers.
    /// No need to call this.
    /// </summary>
    public void TickButtonClicked()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell)
        {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell false");
            return;
        }

        try
        {
            if (selectedCsApp != null)
            {
                // The click is counted in memory only. It is written to disk later, through
                // SaveIsClickedYes or the next database save.
                selectedCsApp.appData.clickCount++;

                TechMgr.NativeHelper.OpenDeviceAppStore(selectedCsApp.appConfig.itunesAppId, selectedCsApp.appConfig.androidPackage);

                // Call button tick callback
                if (onTickButtonClickedDelegate != null)
                {
                    if (m_logEnabled)
                        Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellTickButtonClicked() :: This is the CallBack when ad is clicked.\n");
                    onTickButtonClickedDelegate(selectedCsApp.appData.sku);
                }

                // Runs after the store is opened and the callback is called, so an exception in
                // either one skips recording the click.
                SaveIsClickedYes(selectedCsApp.appData.sku);

            }
        }
        catch (Exception e)
        {
            if (m_logEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }
    }

    private bool IsClickedYes(string sku)
    {
        // The db keeps clicked skus as one comma-separated string. The match is exact and
        // case-sensitive, unlike the sku lookups that ignore case.
        string[] split = db.clickedYesStrings.Split(',');

        foreach (string item in split)
        {
            if (item == sku)
                return true;
        }

        return false;
    }

    private void SaveIsClickedYes(string sku)
    {
        // Duplicates are skipped, so each sku appears at most once. For example, "a" followed by
        // "b" gives "a,b".
        if (IsClickedYes(sku))
        {
            return;
        }

        if (string.IsNullOrEmpty(db.clickedYesStrings))
        {
            db.clickedYesStrings = sku;
        }
        else
        {
            db.clickedYesStrings = string.Format("{0},{1}", db.clickedYesStrings, sku);
        }
        TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
    }

    private void OGCrossSell_OnRemoteConfigRefreshed (bool isNewVersion)
    {
        if (!OGKey.EnableAllTech)
            return;

        // Only a new remote config version triggers a refresh. It goes through the same lock as
        // app resume.
        if (isNewVersion)
            StartCoroutine(OnAppResumeCoroutine());
    }

    #region Loading Of Files and Config
    /// <summary>
    /// Load our data from disk, check each schema, update them if not up-to-date, and save it to disk.
    /// Config data will be loaded from internal file and memory during Init.
    /// </summary>
    private void LoadDb()
    {
        // Get model from previous data in disk. Upgrade data structure if needed.
        db = TechMgr.Datastore.GetModel<OGCrossSellDb>();

        // Upgrade as needed.
        while (db.dbCrossSellDsVersion < db.AppCrossSellDsVersion)
        {
            // Each pass runs the step for the current version, then adds one, until it reaches the
            // app version. For example, stored version 1 with app version 3 runs case 1 and case 2
            // and ends at 3.
            switch (db.dbCrossSellDsVersion)
            {
                case 0:
                    break;
                case 1:
                    break;
                // Version 2 moves the clicked-skus record out of PlayerPrefs into the datastore.
                // An empty string is used when the key is absent.
                case 2:
                    //>= 1.5.0 port previous playerprefs of ad clicked to sqlite
                    db.clickedYesStrings = PlayerPrefs.GetString("OGCrossSell_isClickedYes", string.Empty);
                    break;
                default:
                    //  Any unhandled database upgrade.
                    db.dbCrossSellDsVersion = db.AppCrossSellDsVersion;
                    break;
            }

            // Do not remove this line :)
            db.dbCrossSellDsVersion++;
            TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
        }
    }


    void LoadConfig()
    {
        string configEncoded = null;

        // Read previously saved config from disk
        if (File.Exists(ConfigFilePath))
        {
            try
            {
                configEncoded = File.ReadAllText(ConfigFilePath);
                // A read or parse failure leaves config null. Download is then the only way to get
                // one.
                config = DeserializeXmlToConfig(configEncoded);
            }
            catch (Exception e)
            {
                Debug.LogError("[OGCrossSell] LoadConfig() :: Unable to serialize model [ " + ConfigFilePath + " ], error=" + e.Message);
            }
        }


        if (config != null)
        {
            if (m_logEnabled)
                Debug.LogFormat("[OGCrossSell] Config, Version: [ {0}-v{1} ] read from disk successfully!\n\n", config.configSource, config.configVersion);
        }
        else
        {
            if (m_logEnabled)
                Debug.Log("[OGCrossSell] LoadConfig :: Config file not downloaded yet. Waiting for downloading to complete before re-loading.");
        }
    }

    /// <summary>
    /// Builds crossableCsApps in the config's priority order and skips our own sku and any sku
    /// without an AppConfig. Missing db entries are created, and rotation limits are raised to
    /// match the config. Does nothing while either the config or the db is null.
    /// </summary>
    void MergeDbAndConfig()
    {
        if (config != null && db != null)
        {
            // Generate crossable cs app list.
            crossableCsApps = null;

            // Determine priority list (internal or from server)
            List<string> skuPriorities = DetermineSkuPriorityFromConfig();

            // With no usable priority list the crossable list stays null, and the ad paths treat
            // that as nothing to show.
            if (skuPriorities != null)
            {
                crossableCsApps = new List<CsApp>();

                // Match from db
                foreach (var sku in skuPriorities)
                {
                    // Exclude ourselves from cross sell.
                    if (sku == ourSku)
                        continue;

                    // Grab AppConfig from xml
                    CsAppConfig csAppConfig = GetAppConfigFromConfig(sku);

                    if (csAppConfig == null)
                    {
                        if (m_logEnabled)
                            Debug.LogWarning("[OGCrossSell] There's a sku [ " + sku + " ] in our priority list but without an AppConfig defined in xml, let's skip this sku.");

                        continue;
                    }

                    // Try get app data from db
                    CsAppData csAppData = GetAppDataFromDb(sku);

                    // =================================================
                    // Ensure app data is present
                    // =================================================
                    // Create one if not present.
                    if (csAppData == null)
                    {
                        // A new entry starts with one full rotation window, taken from the config.
                        csAppData = new CsAppData();
                        csAppData.sku = sku;
                        csAppData.currentRotationLimit = csAppConfig.rotationLimit;
                        db.appData.Add(csAppData);  // Add to internal db 
                    }
                    // Upgrade rotation limit if remote config is higher than our internal limit.
                    else
                    {
                        // The limit is only ever raised here. A lower value in the config does not
                        // shrink a running window.
                        if (csAppData.currentRotationLimit < csAppConfig.rotationLimit)
                        {
                            csAppData.currentRotationLimit = csAppConfig.rotationLimit;
                        }
                    }

                    CsApp csApp = new CsApp(csAppData, csAppConfig);
                    crossableCsApps.Add(csApp);
                }

                // Runs before the save, so a window that is already used up is reopened in the
                // saved state.
                PerformAdRotationCheck();

                // Save internal db
                TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
            }

            if (crossableCsApps != null && crossableCsApps.Count > 0)
            {
                if (m_logEnabled)
                    Debug.Log("[OGCrossSell] Config Loaded. \n[ " + crossableCsApps.Count + " ] crossable apps available!\n\n");
            }
            else if (m_logEnabled)
                Debug.Log("[OGCrossSell] Config Loaded. \nNo available apps for crossing under [ " + ourSku + " ].\n");
        }
    }

    List<CsApp> newInstallCsApps;

    void CheckDeviceInstalledApps()
    {
        try
        {
            // Rebuilt on every check, so it holds only the apps newly detected as installed in
            // this call.
            newInstallCsApps = null;

            if (crossableCsApps != null)
            {
                foreach (var csApp in crossableCsApps)
                {
                    if (csApp.appData.status != CsAppStatus.Installed)
                    {
                        // Checks both the plain deep link scheme and the iOS 9 index scheme.
                        // Either one counts as installed, and Installed is never reset here.
                        if (IsAppInstalled(csApp.appConfig.deepLinkScheme, csApp.appConfig.androidPackage) ||
                            IsAppInstalledIndex(csApp.appConfig.deepLinkSchemeIOS9Index, csApp.appConfig.androidPackage))
                        {
                            // App already installed. Tag as such.
                            csApp.appData.status = CsAppStatus.Installed;

                            // Delete unused image files.
                            string fullAdPath = csApp.appData.fullAdFilename != null ? Path.Combine(CrossSellFolderPath, csApp.appData.fullAdFilename) : null;
                            // The image of an installed app is deleted and its hash is cleared, so
                            // DownloadAdImagesIfNeeded never fetches it again while it stays
                            // installed.
                            if (fullAdPath != null && File.Exists(fullAdPath))
                                File.Delete(fullAdPath);

                            csApp.appData.fullAdFilename = null;
                            csApp.appData.fullAdHash = null;

                            csApp.IsClickedYes = IsClickedYes(csApp.appConfig.sku);

                            if (newInstallCsApps == null)
                                newInstallCsApps = new List<CsApp>();

                            newInstallCsApps.Add(csApp);
                        }
                    }
                }

                // Installed apps stop counting toward the available impressions, so the window may
                // need to reopen now.
                PerformAdRotationCheck();
            }

            if (newInstallCsApps != null && newInstallCsApps.Count > 0)
            {
                // Notify delegate that an app is installed
                if (onAppInstalledDelegate != null)
                {
                    if (m_logEnabled)
                        Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellAppInstalled() :: Number of Apps Installed = " + newInstallCsApps.Count);
                    onAppInstalledDelegate(newInstallCsApps);
                }

                foreach (var item in newInstallCsApps)
                {
                    if (m_logEnabled)
                        Debug.LogFormat("CrossSell App installed: [ {0} ({1}) ]\n", item.appConfig.appTitle, item.appConfig.sku);
                }
            }
        }
        catch (Exception e)
        {
            if (m_logEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }
    }

    #endregion

    // Check for image in disk to reload, return CsApp which image exist.
    private CsApp LoadCachedImageFromDisk()
    {
        try
        {
            // =================================================
            // Load Full Ad Image from disk
            // =================================================
            if (crossableCsApps != null)
            {
                // Returns the first app that is ReadyToServe and whose image loads, in priority
                // order. This is not always the app that ShowFullAd picked.
                foreach (var csApp in crossableCsApps)
                {
                    if (csApp.appData.status == CsAppStatus.ReadyToServe)
                    {
                        // Check if image has been loaded (cached), don't recache, just use cached.
						if (cachedSpriteHash != null && cachedSpriteHash.Equals (csApp.appData.sku + csApp.appData.fullAdHash) && cachedSprite != null)
						{
							if(m_logEnabled)
								Debug.Log("[OGCrossSell] LoadAdImageFromDisk :: Image [ " + csApp.appData.fullAdFilename + " ] texture loaded previously. Returning previous texture.");

							return csApp;
						}

                        // Prepare paths
						string imgPath = null;

						if (csApp.appData.fullAdFilename != null)
							imgPath = Path.Combine(CrossSellFolderPath, csApp.appData.fullAdFilename);

                        if (imgPath == null || !File.Exists(imgPath))
                        {
                            if (m_logEnabled)
                                Debug.LogWarningFormat("[OGCrossSell] PrepareFullAd :: [ {0} ] App Status = readyToServe but cannot find file in [ {1} ]. Resetting status to PreparingAd.", csApp.appData.sku, imgPath);

                            // A missing file sends the app back to PreparingAd and clears its
                            // hash, so the next image pass downloads it again.
                            csApp.appData.status = CsAppStatus.PreparingAd;
                            csApp.appData.fullAdHash = null;
                            csApp.appData.fullAdFilename = null;
                            continue;
                        }
                        else
                        {
                            try
                            {
                                byte[] fileData = File.ReadAllBytes(imgPath);
                                // The 2x2 size is a placeholder; LoadImage replaces it with the
                                // real image size.
                                Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
                                tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
                                cachedSprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                                cachedSpriteHash = csApp.appData.sku + csApp.appData.fullAdHash;

                                if (m_logEnabled)
                                    Debug.Log("[OGCrossSell] ProcessCsAppForFullPageAd :: Image [ " + csApp.appData.fullAdFilename + " ] texture loaded successfully!");

                                return csApp;
                            }
                            catch (Exception e)
                            {
                                if (m_logEnabled)
                                    Debug.LogError("[OGCrossSell] Error during loading of texture [ " + csApp.appData.fullAdFilename + " ] : " + e);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            if (m_logEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);
        }

        return null;
    }

    IEnumerator OnAppResumeCoroutine()
    {
        // The lock keeps a config refresh and an app resume from running the download chain at the
        // same time. Calls while it is held, or before Init finishes, do nothing.
        if (initCompleted && !AppResumeCoroutineLock)
        {
            AppResumeCoroutineLock = true;

            // Staging always downloads again. Live downloads only when the file is missing or
            // older than the hour limit; otherwise only the install check and image refresh run.
            if (IsConfigTooOld() || environment == EnvironmentStaging)
            {
                yield return StartCoroutine(DownloadConfig_MergeConfigAndDb_CheckInstall_DownloadImages());
            }
            else
            {
                yield return StartCoroutine(CheckInstall_DownloadImages());
            }

            // If the coroutine is stopped before this line, the lock stays set and every later
            // resume is skipped.
            AppResumeCoroutineLock = false;
        }

        yield return null;
    }

    #region Backdoor

    /// <summary>
    /// Backdoor action. Switches the environment and forces a download without the lock or the age
    /// check.
    /// </summary>
    void _DownloadLiveConfig()
    {
        environment = EnvironmentLive;
        StartCoroutine(_DownloadConfigCoroutine());
    }

    void _DownloadStagingConfig()
    {
        // Staging stays selected afterwards, so every later resume downloads the staging config
        // again.
        environment = EnvironmentStaging;
        StartCoroutine(_DownloadConfigCoroutine());
    }

    IEnumerator _DownloadConfigCoroutine()
    {
        yield return StartCoroutine(DownloadConfig_MergeConfigAndDb_CheckInstall_DownloadImages());

        TechMgr.Backdoor.SetStatus("Cross Sell Config Downloaded");
    }
    #endregion

    #region Directory and File Manipulations

    IEnumerator DownloadConfig_MergeConfigAndDb_CheckInstall_DownloadImages()
    {
        // The merge runs even when the download fails. It then rebuilds the list from the config
        // already in memory.
        yield return StartCoroutine(DownloadAndLoadConfig());
        MergeDbAndConfig();
        CheckDeviceInstalledApps();
        yield return StartCoroutine(DownloadAdImagesIfNeeded());

        yield return null;
    }

    /// <summary>
    /// Downloads the config from staging or production based on environment variable. Config is server by an OGServer instance running a cross_sell API.
    /// </summary>
    IEnumerator DownloadAndLoadConfig()
    {
        if (m_logEnabled)
            Debug.Log("[OGCrossSell] :: DownloadAndLoadConfig () :: Downloading Config ... [ START ]");

        // A null api path logs and returns without changing config, so the caller goes on with
        // what it already has.
        if (serverApiPath == null)
        {
            if (m_logEnabled)
                Debug.LogError("[OGCrossSell] :: DownloadAndLoadConfig () :: Downloading Config ... FAILED. ServerHost is null.");

            yield break;
        }

        string url = serverApiPath + "/config";

        WWWForm form = new WWWForm();
        form.AddField("key", CrossSellConfigKey);
        form.AddField("environment", environment); 

        // Copies the form headers so the api key can be added without changing the form.
        Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
        headers.Add("api_key", OGKey.OGServerApiKey);

        if (m_logEnabled)
            Debug.Log("[OGCrossSell] Downloading config.\nURL=[ " + url + " ]\n\n");

        // Download the config using WWW class
        using (WWW www = new WWW(url, form.data, headers))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                // Config download has failed, skip further downloading
                if (m_logEnabled)
                    Debug.LogWarning("[OGCrossSell] :: DownloadAndLoadConfig - www.error = " + www.error);

                // On an HTTP error the saved file is not touched. Its old write time keeps
                // IsConfigTooOld true, so the next resume tries again.
                yield break;
            }

            // The server text is parsed before anything is saved, so a reply that cannot be parsed
            // never replaces the good file on disk.
            OGCrossSellConfig tempConfig = DeserializeXmlToConfig(www.text);

            if (tempConfig == null)
            {
                // Config download has failed, skip further downloading
                if (m_logEnabled)
                    Debug.LogWarning("[OGCrossSell] :: DownloadAndLoadConfig() - Unable to deserialize cross sell config: \n\n" + www.text);

                yield break;
            }

            // Successfully downloaded and deserialized config, save config into public variable and store into memory cache.
            config = tempConfig;
            string configString = www.text;

            // Writing the file also resets its write time, and that time is the start of the next
            // age check.
            File.WriteAllText(ConfigFilePath, configString);
        }

        if (config != null && m_logEnabled)
        {
            if (m_logEnabled)
                Debug.Log("[OGCrossSell] :: Download Config from OGServer successful.\n");
        }

        yield return null;
    }

    IEnumerator CheckInstall_DownloadImages()
    {
        CheckDeviceInstalledApps();
        yield return StartCoroutine(DownloadAdImagesIfNeeded());
        yield return null;
    }

    /// <summary>
    /// Downloads the full ad images that are missing or outdated.
    /// </summary>
    IEnumerator DownloadAdImagesIfNeeded()
    {
        if (crossableCsApps == null || crossableCsApps.Count == 0)
        {
            if (m_logEnabled)
                Debug.Log("[OGCrossSell] No priority found in config or Config is not downloaded yet.\nSkip Download Image routine.");

            yield break;
        }

        // Prepare directories
        if (!Directory.Exists(CrossSellFolderPath))
        {
            Directory.CreateDirectory(CrossSellFolderPath);
        }

        int downloadCount = 0;
        foreach (var app in crossableCsApps)
        {
            string imageUrl = OGKey.IsPortrait ? app.appConfig.fullAdPortraitUrl : app.appConfig.fullAdLandscapeUrl;
            string imageHash = OGKey.IsPortrait ? app.appConfig.fullAdPortraitHash : app.appConfig.fullAdLandscapeHash;

            if (imageUrl == null || imageUrl.Length == 0)
            {
                if (m_logEnabled)
                    Debug.LogWarningFormat("[OGCrossSell] :: DownloadAdImagesIfNeeded() - imageUrl of [ {0} ] is empty in config.\nVerify OGServer cross sell config.", app.appConfig.sku);

                continue;
            }

            if (imageHash == null || imageHash.Length == 0)
            {
                if (m_logEnabled)
                    Debug.LogWarningFormat("[OGCrossSell] :: DownloadAdImagesIfNeeded() - imageHash of [ {0} ] is empty in config.\nVerify OGServer cross sell config.", app.appConfig.sku);

                continue;
            }

            // Downloads only when the saved hash differs from the config hash for the current
            // orientation, and never for installed apps.
            if (app.appData.fullAdHash == null || !app.appData.fullAdHash.Equals(imageHash))
            {
                if (app.appData.status != CsAppStatus.Installed)
                {
                    if (m_logEnabled)
                        Debug.Log("[OGCrossSell] :: DownloadAdImagesIfNeeded () :: Downloading [ " + imageUrl + " ]...");

                    // Download the image using WWW class
                    using (WWW www = new WWW(imageUrl))
                    {
                        yield return www;

                        try
                        {
                            if (!string.IsNullOrEmpty(www.error))
                            {
                                if (m_logEnabled)
                                    Debug.LogWarning("[OGCrossSell] :: DownloadAdImagesIfNeeded() - www.error = " + www.error);
                                // Inside the loop, continue moves on to the next app. The WWW is
                                // still disposed when the using block ends.
                                continue;
                            }

                            // The file name comes from the URL, so two apps whose URLs end in the
                            // same name would overwrite each other's file.
                            string productImageFilename = Path.GetFileName(imageUrl);
                            string productImagePath = Path.Combine(CrossSellFolderPath, productImageFilename);
                            File.WriteAllBytes(productImagePath, www.bytes);
                            app.appData.fullAdHash = imageHash;
                            app.appData.fullAdFilename = productImageFilename;
                            // The status is set to ReadyToServe only after the bytes are written.
                            // This also takes a LimitReached app back to ReadyToServe whenever its
                            // image changes.
                            app.appData.status = CsAppStatus.ReadyToServe;
                            downloadCount++;

                            if (m_logEnabled)
                                Debug.Log("[OGCrossSell] Image [ " + imageUrl + " ] downloaded successfully. File size = " + (Mathf.RoundToInt(www.bytesDownloaded / 1024f)) + " kb");
                        }
                        catch (Exception e)
                        {
                            if (m_logEnabled)
                                Debug.LogError("[OGCrossSell] Exception caught: " + e);
                        }
                    }
                }
            }
        }

        if (m_logEnabled)
            Debug.Log("[OGCrossSell] :: Download Images rountine completed! Downloaded [ " + downloadCount + " ] images.\n");

        yield return null;
    }

    #endregion

    /// <summary>
    /// Reset this instance.
    /// </summary>
    private void Reset()
    {
        config = null;
        db = null;
        crossableCsApps = null;
        selectedCsApp = null;
        cachedSprite = null;
        cachedSpriteHash = null;
        initCompleted = false;
    }

    #region Test functions

    void _TestThisAppCrossSellDetection()
    {
        if (Application.isEditor)
            return;

        // Checks whether this app can detect itself through its own deep link scheme and package.
        // In the editor the check is skipped.
        var androidPackageExists = TechMgr.NativeHelper.DetectApp(OGKey.DeepLinkScheme, OGKey.AndroidPackageName);

        if (androidPackageExists)
        {
            if (LogEnabled)
                Debug.Log("========= > PackageName Found [ " + OGKey.AndroidPackageName + " ].\n");
            TechMgr.Backdoor.SetStatus("Android PackageName FOUND: " + OGKey.AndroidPackageName);
        }
        else
        {
            Debug.LogError("========= > Deeplink Install Test :: Deeplink setup [ " + OGKey.DeepLinkScheme + " ] FAILED. Please verify settings.");
            TechMgr.Backdoor.SetStatus("Deeplink FAILED. Scheme " + OGKey.DeepLinkScheme + " not found in app.");
        }
    }

    void _TestThisAppCrossSellDetectionIndex()
    {
        if (Application.isEditor)
            return;

        // Same self-check as above, but with the iOS 9 index scheme.
        var androidPackageExists = TechMgr.NativeHelper.DetectApp(OGKey.DeepLinkSchemeIOS9Index, OGKey.AndroidPackageName);

        if (androidPackageExists)
        {
            if (LogEnabled)
                Debug.Log("========= > PackageName Found [ " + OGKey.AndroidPackageName + " ].\n");
            TechMgr.Backdoor.SetStatus("Android PackageName FOUND: " + OGKey.AndroidPackageName);
        }
        else
        {
            Debug.LogError("========= > Deeplink Install Test :: Deeplink setup [ " + OGKey.DeepLinkSchemeIOS9Index + " ] FAILED. Please verify settings.");
            TechMgr.Backdoor.SetStatus("Deeplink FAILED. Scheme " + OGKey.DeepLinkSchemeIOS9Index + " not found in app.");
        }
    }

    void _OpenThisAppDeepLink()
    {
        Application.OpenURL("http://www.crosssell.example/testdeeplink.html?deeplink=" + OGKey.DeepLinkScheme);
    }

    #endregion

    #region Functions For Cross Sell PlugIn ONLY

    /// <summary>
    /// Gets the app status summary.
    /// </summary>
    /// <returns>The app status summary.</returns>
    string GetAppStatusSummary()
    {
        if (config == null)
        {
            return string.Format("[OGCrossSell] 0 available app, config not found!");
        }

        // Follows the same skipping rules as MergeDbAndConfig, but reads db and config directly
        // and does not build any CsApp.
        List<string> skuPriorities = DetermineSkuPriorityFromConfig();

        if (skuPriorities == null)
        {
            return string.Format("[OGCrossSell] 0 available app, Priority not found or not available for this sku {0}!", ourSku);
        }

        // Match from DB
        int i = 0;
        int availableCount = 0;
        string priorityList = string.Empty;
        
        foreach (var sku in skuPriorities)
        {
            if (sku == ourSku)
                continue;

            // Try get app data from db
            CsAppData csAppData = GetAppDataFromDb(sku);
            CsAppConfig csAppConfig = GetAppConfigFromConfig(sku);

            if (csAppData != null && csAppConfig != null)
            {
                // Each line shows its rank, the sku, the status, and the impressions against the
                // current limit. For example, "[1]: sku [ReadyToServe, impression=3/5]".
                priorityList += string.Format("[{0}]: {1} \t[{2}, impression={3}/{4}]", ++i, sku, csAppData.status, csAppData.impressionCount, csAppData.currentRotationLimit);

                if (csAppData.status == CsAppStatus.ReadyToServe)
                    availableCount++;

                if (selectedCsApp != null && csAppData.sku == selectedCsApp.appConfig.sku)
                    priorityList += " <- CURRENTLY SHOWING THIS AD";

                priorityList += "\n";
            }
        }

        priorityList = string.Format("[OGCrossSell] Ads Summary: {0} of {1} available apps. Priority:\n{2}\n\n", availableCount, i, priorityList);
        return priorityList;
    }

    OGCrossSellConfig DeserializeXmlToConfig(string xmlStr)
    {
        OGCrossSellConfig data = null;

        if (xmlStr != null)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(OGCrossSellConfig));

                XmlReader reader = XmlReader.Create(new StringReader(xmlStr));

                // Any parse error is logged and returns null, so callers only have to check for
                // null.
                data = (OGCrossSellConfig)serializer.Deserialize(reader);
            }
            catch (Exception e)
            {
                // Error in XML parsing, do not save.
                Debug.LogError("[OGCrossSell] :: DeserializeXmlToObject() - exception: " + e.StackTrace + "\n\nFailed to serialize this xml:\n" + xmlStr);
            }
        }
        return data;
    }

    /// <summary>
    /// Determines if the config on disk is missing or older than downloadConfigOnlyAfterXHours hours.
    /// </summary>
    /// <returns><c>true</c>, if config should be downloaded again, <c>false</c> otherwise.</returns>
    bool IsConfigTooOld()
    {
        // A missing file uses DateTime.MinValue, so the age check always asks for a download.
        DateTime lastTime = DateTime.MinValue;

        if (File.Exists(ConfigFilePath))
        {
            lastTime = File.GetLastWriteTime(ConfigFilePath);
        }

        // Uses local time for both sides. A limit of zero hours returns true whenever the file
        // exists.
        if (DateTime.Now >= lastTime.AddHours(downloadConfigOnlyAfterXHours))
        {
            return true;
        }

        return false;
    }

    CsAppData GetAppDataFromDb(string sku)
    {
        if (db == null || db.appData == null)
            return null;
        
        foreach (CsAppData appData in db.appData)
        {
            // Skus are matched without regard to case here. Our own sku and clicked skus elsewhere
            // need an exact match.
            if (string.Equals(sku, appData.sku, StringComparison.OrdinalIgnoreCase))
                return appData;
        }

        return null;
    }

    CsAppConfig GetAppConfigFromConfig(string sku)
    {
        if (config == null || config.appConfigs == null)
            return null;

        foreach (CsAppConfig appData in config.appConfigs)
        {
            if (string.Equals(sku, appData.sku, StringComparison.OrdinalIgnoreCase))
                return appData;
        }

        return null;
    }

    /// <summary>
    /// Gets the priority list as splitted string. (From server)
    /// </summary>
    /// <returns>The priority list.</returns>
	List<string> DetermineSkuPriorityFromConfig()
    {
        List<string> result = null;

        try
        {
            if (config == null || config.crossPriorities == null)
            {
                return null;
            }

			string wildCardValue = null;
			string specificValue = null;

			foreach (string priority in config.crossPriorities)
			{
				// All spaces are removed before splitting on ':'. An entry with a second ':' does
				// not have exactly two parts and is ignored.
				string prio = priority.Replace(" ", string.Empty);
				string[] keyValue = prio.Split(':');

				if (keyValue != null && keyValue.Length == 2)
				{
					string key = keyValue[0].Trim();
					string value = keyValue[1].Trim();

					// Store wild card value
					if (string.Equals(key, DefaultPriorityKeyword, StringComparison.OrdinalIgnoreCase))
					{
						wildCardValue = value;
					}
					// Check if this playset contains our desired key
					else if (string.Equals(key, priorityKey, StringComparison.OrdinalIgnoreCase))
					{
						specificValue = value;
					}
				}
			}

			string retrievedParam = wildCardValue;
			// The entry for our own priority key wins over the wildcard entry. Among duplicate
			// keys, the last one wins.
			if (specificValue != null)
				retrievedParam = specificValue;

			if (retrievedParam == null)
			{ 
				if (m_logEnabled)
					Debug.LogError("[OGCrossSell] :: GetPriorityList() :: ERROR - Config file doesn't contain any priority list including wildcard *. Kindly check config file.");

				return null;
			}

			result = new List<string>();

			// For example, "b, a ,c" becomes [b, a, c] in that order. An empty value gives one
			// empty sku, which the merge skips for lack of a config.
			string[] mSkuList = retrievedParam.Split(',');

			foreach (string mString in mSkuList)
			{
				result.Add(mString.Trim());
			}
        }
        catch (Exception e)
        {
            if (m_logEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);            
        }

        return result;
    }

    /// <summary>
    /// CrossSell Installation Checker
    /// Check if a certain app was already installed by the user.
    /// 
    /// In iOS, the scheme to be detected needs to be listed under "LSApplicationQueriesSchemes" in "Info.plist".
    /// </summary>
    /// <returns><c>true</c>, if apps is installed, <c>false</c> otherwise.</returns>
    /// <param name="iOSDeepLink">Deep link for iOS scheme, example: oneplacecast:// or monetizemybrand://</param>
    /// <param name="androidPackage">Android package name.</param>
    public bool IsAppInstalled(string iOSDeepLink, string androidPackage)
    {
		return TechMgr.NativeHelper.DetectApp(iOSDeepLink, androidPackage);
    }

    public bool IsAppInstalledIndex(string iOSDeepLinkDetect, string androidPackage)
    {
        return TechMgr.NativeHelper.DetectApp(iOSDeepLinkDetect, androidPackage);
    }

    /// <summary>
    /// Check if the current ad rotation window just completed. 
    /// In a rotation window, every cross-sell app has a "currentRotationLimit", initially the rotationLimit set in the config.
    /// CrossSell provider will display ads of that Cross-Sell app only until its impression count reaches currentRotationLimit.
    /// 
    /// Installed apps are not counted in the rotation.
    /// 
    /// When no non-installed app has impressions left, the currentRotationLimit of every not-yet-installed, ready or
    /// limit-reached app is raised by its configured rotationLimit, and apps that reached their limit are served again.
    /// </summary>
    private void PerformAdRotationCheck()
    {
        try
        {
            if (crossableCsApps != null)
            {
                // Determine if we have run out of available ad for rotation - i.e. all images have been shown X amount of times.
                int availableCrossSellApps = 0;

                // Count how many apps are available for promotion
                foreach (CsApp csApp in crossableCsApps)
                {
                    if (csApp.appData.status != CsAppStatus.Installed)
                    {
                        // Remaining impressions of each app, counted as zero when below zero. The
                        // window is over only when their total across non-installed apps is zero.
                        int available = csApp.appData.currentRotationLimit - csApp.appData.impressionCount;

                        if (available < 0)
                            available = 0;

                        availableCrossSellApps += available;
                    }
                }

                // Every eligible app's limit grows by its configured rotationLimit. Apps with
                // impressions 5 and limit 5 and a rotation limit of 5 get a limit of 10, so each
                // can be shown 5 more times.
                if (availableCrossSellApps <= 0)
                {
                    // Re-set rotation limit of reached-limit app(s)
                    foreach (CsApp csApp in crossableCsApps)
                    {
                        // PreparingAd and Installed apps keep their limits, so an app still
                        // waiting for its image does not build up extra windows.
                        if (csApp.appData.status == CsAppStatus.LimitReached ||
                            csApp.appData.status == CsAppStatus.NotYetInstalled ||
                            csApp.appData.status == CsAppStatus.ReadyToServe)
                        {
                            csApp.appData.currentRotationLimit += csApp.appConfig.rotationLimit;

                            // If limit is reached, but not yet installed, refresh it to ready to serve.
                            if (csApp.appData.status == CsAppStatus.LimitReached)
                            {
                                csApp.appData.status = CsAppStatus.ReadyToServe;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            if (m_logEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);            
        }

    }
    #endregion

    void _ShowFullAd()
    {
        ShowFullAd();

        TechMgr.Backdoor.SetStatus("[OGCrossSell] Ad Popped up");
    }

    void _PrintMyCsConfig()
    {
        Debug.LogFormat("[OGCrossSell] Copy and Paste the following to OGServer Cross Sell Config\n===================================================\n\n" +
              "  <csAppConfig>" +
              "\n    <sku>" + OGKey.Sku + "</sku>" +
              "\n    <appTitle>" + OGKey.AppStoreTitle + "</appTitle>" +
              "\n    <shortAppTitle>" + OGKey.AppShortNameOnDevice + "</shortAppTitle>" +
              "\n    <itunesAppId>" + OGKey.IOSAppID + "</itunesAppId>" +
              "\n    <androidPackage>" + OGKey.AndroidPackageName + "</androidPackage>" +
              "\n    <deepLinkScheme>" + OGKey.DeepLinkScheme + "</deepLinkScheme>\n    <deepLinkSchemeIOS9Index>" + OGKey.DeepLinkSchemeIOS9Index + "</deepLinkSchemeIOS9Index>\n    <impressionLimit>10000</impressionLimit>" +
              "\n    <rotationLimit>5</rotationLimit>" +
              "\n    <fullAdPortraitUrl></fullAdPortraitUrl>" +
              "\n    <fullAdPortraitHash></fullAdPortraitHash>" +
              "\n  </csAppConfig>" +
              "\n\n");
    }

    void _PrintPriority()
    {
        Debug.LogFormat("[ OGCrossSell Priority List ]\n{0}\n", GetAppStatusSummary());
    }

    void _PrintPriorityConfig()
    {
        Debug.LogFormat("[ OGCrossSell Priority Config ]\n{0}\n", OGTechUtil.ConvertObjectToXmlString(crossableCsApps, "List of Crossable Apps (Prioritized)"));
    }

    void _PrintCrossSellConfig()
    {
        Debug.LogFormat("[ OGCrossSell ] Current Config: serverApiPath={0}\n============={1}\n", serverApiPath, OGTechUtil.ConvertObjectToXmlString(config, "CrossSell Config"));
    }

    void _ClearData()
    {
        if (Directory.Exists(CrossSellFolderPath))
        {
            // Deletes the images and the cached config, removes the stored db, then runs Init
            // again from a clean state.
            Directory.Delete(CrossSellFolderPath, true);
        }

        TechMgr.Datastore.__DeleteModelFromDisk<OGCrossSellDb>();

        Reset();

        TechMgr.Backdoor.SetStatus("[OGCrossSell] Data Reset.");

        Init();
    }

    /// <summary>
    /// Register back door button
    /// </summary>
    public override void _RegisterBackdoor()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell)
            return;
        TechMgr.Backdoor.AddTitle("[ OGCrossSell ]");

        TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => { m_logEnabled = !m_logEnabled; TechMgr.Backdoor.SetStatus("CrossSell Log Enabled = " + m_logEnabled); });

        TechMgr.Backdoor.AddButton("Show CrossSell Ad", _ShowFullAd);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Download Staging Config", _DownloadStagingConfig);
        TechMgr.Backdoor.AddButton("Download Live Config", _DownloadLiveConfig);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Copy CrossSell Config for Upload", _PrintMyCsConfig);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Print Priority Summary", _PrintPriority);
        TechMgr.Backdoor.AddButton("Print Priority Config", _PrintPriorityConfig);
        TechMgr.Backdoor.AddButton("Print Current CrossSell Config", _PrintCrossSellConfig);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Test CrossSell App Installed Detection", _TestThisAppCrossSellDetection);
        TechMgr.Backdoor.AddButton("Test URL Schemes Dectect Index in ios", _TestThisAppCrossSellDetectionIndex);

        TechMgr.Backdoor.AddButton("Open Deeplink in Browser", _OpenThisAppDeepLink);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddSpacing(); 
        TechMgr.Backdoor.AddButton("Re-Initialize Data", _ClearData);
    }

    /// <summary>
    /// Set and cleared only by OnAppResumeCoroutine.
    /// </summary>
    bool AppResumeCoroutineLock;

    /// <summary>
    /// On app resume, checks installed apps and refreshes the config and ad images as needed.
    /// </summary>
    public override void _OnApplicationPause(bool pauseStatus)
    {
        if (Application.isEditor)
            return;
        
        if (!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell)
            return;

        if (!initCompleted)
            return;

        // Only a resume (pauseStatus false) starts the refresh. Pausing does nothing.
        if (!pauseStatus)
        {
            StartCoroutine(OnAppResumeCoroutine());
        }
    }

    // Callback -- Ad Popup
    public delegate void OnAdPopupDelegate(string sku);
    // Callback -- Cross button clicked
    public delegate void OnCrossButtonClickedDelegate(string sku);
    // Callback -- Tick button clicked
    public delegate void OnTickButtonClickedDelegate(string sku);
    // Callback - Apps installed
    public delegate void OnAppInstalledDelegate(List<CsApp> newInstalledCsApps);
}
