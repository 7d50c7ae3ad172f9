/// <summary>
/// Callback with a country lookup's success, ISO code, geoname id and names.
/// </summary>
public delegate void OnCountryDetect(bool isDetectSuccess, string iso_code, string geoname_id, GeoipData.Names names);

public interface IOGGeoip : IPlugin
{
}
