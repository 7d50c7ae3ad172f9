/*
 * Per-app cross-promotion counters, status and ad file details, plus a CsApp that pairs one app's
 * stored data with its config entry and a clicked flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class OGCrossSellDb
{
    public int dbCrossSellDsVersion;

    /// <summary>
    /// XmlIgnore affects only XmlSerializer, so in XML form this value is never written or read
    /// back and always starts at 3.
    /// </summary>
    [XmlIgnore]
    public int AppCrossSellDsVersion = 3;

    public bool isDisableFullAd;

    public List<CsAppData> appData = new List<CsAppData>();

    public string clickedYesStrings = String.Empty;
}

public class CsAppData
{
    public string sku;

    public int impressionCount;

    public int currentRotationLimit;

    public int clickCount;

    public CsAppStatus status;

    public string fullAdHash;
    public string fullAdFilename;

}

public class CsApp
{
    public CsAppData appData;
    public CsAppConfig appConfig;

    public bool IsClickedYes;

    public CsApp(){
    }

    /// <summary>
    /// Only the two references are stored, so later changes made through either object are seen
    /// through this CsApp.
    /// </summary>
    public CsApp(CsAppData appData, CsAppConfig appConfig){
         this.appData = appData;
         this.appConfig = appConfig;
    }

}
