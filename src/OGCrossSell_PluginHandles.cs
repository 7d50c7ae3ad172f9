using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// OGCrossSell_PluginHandles
/// </summary>
public partial class OGCrossSell
{
    /// <summary>
    /// Determines if cross sell should show ads. FullAssuming <see cref="OGTechUtil.CheckShouldShowAd(OGCrossSell.OGCrossSellShowTimingIdentifier)"/> returns true.
    /// 
    /// ShowFullAd and load Full CrossSell Ad, the ad can be shown if cross sell config allows, sufficient time has been elapsed
    /// between last checks, and filters have been satisfied.
    /// </summary>
    /// <param name="identifier">Identifier.</param>
    public void ShowFullAdIfConditionsAndTimingOk(string identifier)
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell)
        {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell false");
            return;
        }

		// Always checks the timing with the cross-sell identifier. The identifier passed in is
		// never used.
		bool isShouldShowAd = TechMgr.Util.CheckShouldShowAd (OGCrossSellShowTimingIdentifier);

		if (isShouldShowAd)
			base.ShowFullAdIfConditionsAndTimingOk (OGCrossSellShowTimingIdentifier);
	}

    /// <summary>
    /// Perform an immediate display of Full CrossSell Ad. The latest app will be displayed if any of the apps have no current rotation limit.
    /// </summary>
    public override void ShowFullAd()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGCrossSell)
        {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell false");
            return;
        }

        // Installed apps are marked first, so they are never chosen in the loop below.
        CheckDeviceInstalledApps();

        try
        {
            if (crossableCsApps != null)
            {
                // Search for orphan or first ad which haven't reached rotation limit
                foreach (CsApp csApp in crossableCsApps)
                {
                    // Picks the first app in priority order that is ready and still has
                    // impressions left. At most one ad is shown per call.
                    if (csApp.appData.status == CsAppStatus.ReadyToServe)
                    {
                        if (csApp.appData.impressionCount < csApp.appData.currentRotationLimit)
                        {
                            // The sprite comes from the first ReadyToServe app with a loadable
                            // image. That can be an app other than csApp, while the counts shown
                            // and updated belong to csApp.
                            selectedCsApp = LoadCachedImageFromDisk();
                            if (m_logEnabled)
                            {
                                Debug.Log("<<<<< [OGCrossSell] ShowFullAd() :: Showing CrossSell for App [ " + csApp.appConfig.appTitle + " (" + csApp.appConfig.sku + ") ] - impressionCount (" + csApp.appData.impressionCount + ") is less than rotationLimit (" + csApp.appData.currentRotationLimit + ")");
                                Debug.Log("<<<<< [OGCrossSell] ShowFullAd() :: This is the CallBack when ad-popup ready to show.\n");
                            }

                            // If the delegate is set, the caller shows the popup and the prefab is
                            // not used.
                            if (onAdPopupDelegate != null)
                            {
                                onAdPopupDelegate(csApp.appData.sku);
                            }
                            else
                                prefabController.DisplayCrossSellAd(cachedSprite, csApp.appData.clickCount, csApp.appData.impressionCount, csApp.appData.currentRotationLimit, csApp.IsClickedYes);

                            // Increment impression counter and save to DB
                            csApp.appData.impressionCount++;

                            // Determine if limit reached
                            if (csApp.appData.impressionCount >= csApp.appData.currentRotationLimit)
                                csApp.appData.status = CsAppStatus.LimitReached;

                            PerformAdRotationCheck();
                            TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();

                            // End of my show, I don't want to show any other ad
                            break;
                        }
                        else
                        {
                            if (m_logEnabled)
                                Debug.Log("[OGCrossSell] ShowFullAd()  :: " + csApp.appData.sku + " cannot be shown coz impression [ " + csApp.appData.impressionCount + " ] is >= currentRotationLimit [ " + csApp.appData.currentRotationLimit + " ]. Configured limit is " + csApp.appConfig.rotationLimit + ".\n");
                        }
                    }
                }

                // selectedCsApp is not cleared at the start, so an earlier selection can still be
                // here when no app was chosen on this call.
                if (selectedCsApp == null)
                {
                    if (m_logEnabled)
                        Debug.Log("[OGCrossSell] ShowFullAd :: cannot find any ad passing display filter..");
                }
            }
            else
            {
                if (m_logEnabled)
                    Debug.Log("[OGCrossSell] ShowFullAd :: crossableCsApps == null, we cannot show any CrossSell ad.");
            }
        }
        catch (Exception e)
        {
            if (m_logEnabled)
                Debug.LogError("[OGCrossSell] Exception caught: " + e);            
        }
    }
}
