/*
 * Holds the result of a country lookup. SaveToDisk takes a parsed JSON response and copies the
 * country code, id and localized names only when an iso_code is present. It sets isDetectSuccess
 * to match, then asks the datastore to persist this model in either case.
 */
using UnityEngine;
using SimpleJSON;

public class GeoipDb
{
	public bool isDetectSuccess = false;

	public CountryData country = new CountryData();

	// Country Data
	public class CountryData
	{
		public string iso_code = string.Empty;
		public string geoname_id = string.Empty;
		public GeoipData.Names names = new GeoipData.Names();
	}
	public void SaveToDisk (JSONNode body){
		if (body == null) {
			isDetectSuccess = false;
		} else {
			string country_iso_code = body ["country"]["iso_code"];

			// A missing or empty code counts as failure, and the country fields are left as they
			// were, not cleared.
			if (string.IsNullOrEmpty (country_iso_code)) {
				isDetectSuccess = false;
			} else {
				country.iso_code = body ["country"]["iso_code"];
				country.geoname_id = body ["country"]["geoname_id"];
				country.names.ja = body ["country"]["names"]["ja"];
				country.names.es = body ["country"]["names"]["es"];
				// The JSON keys use hyphens ("zh-CN", "pt-BR"), and these map onto the underscore
				// field names.
				country.names.zh_CN = body ["country"]["names"]["zh-CN"];
				country.names.en = body ["country"]["names"]["en"];
				country.names.de = body ["country"]["names"]["de"];
				country.names.fr = body ["country"]["names"]["fr"];
				country.names.pt_BR = body ["country"]["names"]["pt-BR"];
				country.names.ru = body ["country"]["names"]["ru"];				
				isDetectSuccess = true;
			}
		}

		// This runs on failure too, so a false flag is persisted as well as a true one.
		TechMgr.Datastore.SaveModelToDisk<GeoipDb>();
	}
}
