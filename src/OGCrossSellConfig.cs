/*
 * Data shapes for cross-promotion settings: a config with its source, version, per-app entries and
 * a priority list. Each app entry carries store ids, deep-link schemes, a rotation limit, and
 * full-screen ad image URLs with hashes for portrait and landscape.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class OGCrossSellConfig
{
    public string configSource = "local";
    public int configVersion = 1;

    /// <summary>
    /// With XmlSerializer, each list element is written and read as a csAppConfig element instead
    /// of the default element name.
    /// </summary>
    [XmlArrayItem("csAppConfig")]
    public List<CsAppConfig> appConfigs = new List<CsAppConfig>();

    public List<string> crossPriorities = new List<string>();
}

public class CsAppConfig
{
    public string sku;
    public string appTitle;
    public string shortAppTitle;
    public string itunesAppId;
    public string androidPackage;
    public string deepLinkScheme;
    public string deepLinkSchemeIOS9Index;

    public int rotationLimit;

    public string fullAdPortraitUrl;
    public string fullAdPortraitHash;

    public string fullAdLandscapeUrl;
    public string fullAdLandscapeHash;
}
