/*
 * Looks up the device's country through a web service and caches the answer in the GeoipDb model
 * from the datastore. Once a lookup has succeeded, DetectCountry answers from that stored model.
 * Otherwise it starts a coroutine that sends an authenticated request, passes the parsed JSON to
 * GeoipDb.SaveToDisk and reports through the callback. Init must run before DetectCountry, since
 * both paths read m_db. Debug-menu buttons print the cached data and trigger a lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJSON;

public class OGGeoip : BasePlugin, IOGGeoip
{	
	public GeoipDb m_db;

	public override void Init() {
		m_db = TechMgr.Datastore.GetModel<GeoipDb> ();
	}

	private static OnCountryDetect awd;

	public void DetectCountry(OnCountryDetect onCountryDetect) {

		// When disabled, the callback gets false, empty strings and null names without any network
		// call.
		if (!OGKey.EnableAllTech || !OGKey.EnableOGGeoip) {
			Debug.Log ("[OGGeoip] DetectCountry :: EnableAllTech or EnableOGGeoip false");
			onCountryDetect(false, string.Empty, string.Empty, null);
			return;
		}

		// A stored success skips the network from then on; a failure retries on every call, and
		// overlapping calls each start their own request.
		if (!(m_db.isDetectSuccess)) {		
			StartCoroutine ("DetectCountryCoroutine", onCountryDetect);
		} else {
			onCountryDetect (m_db.isDetectSuccess, m_db.country.iso_code, m_db.country.geoname_id, m_db.country.names);
		}
	}

	private IEnumerator DetectCountryCoroutine(OnCountryDetect onCountryDetect)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		// HTTP Basic auth: the header carries the base64 of "userId:licenseKey" encoded as ASCII.
		headers.Add("Authorization", "Basic " + System.Convert.ToBase64String(
			System.Text.Encoding.ASCII.GetBytes(OGKey.OGGeoipUserID + ":" + OGKey.OGGeoipLicenseKey)));

		// With null post data and custom headers, WWW sends a GET request.
		WWW www = new WWW(OGKey.OGGeoipUrl, null, headers);

		yield return www;

		// check for errors
		if (!string.IsNullOrEmpty(www.error)) {
			if (m_logEnabled) {
				Debug.LogWarning ("[OGGeoip] :: DetectCountry - www.error = \n\n" + www.error + "\n");
			}
			onCountryDetect (false, m_db.country.iso_code, m_db.country.geoname_id, m_db.country.names);
			yield break;
		}

		// If parsing throws, SaveToDisk is never reached and the stored flag keeps its value.
		// Exceptions are only logged, and the callback still fires below.
		try {
			m_db.SaveToDisk (JSONNode.Parse (www.text));
		} catch (Exception e) {
			Debug.LogWarning("Exception caught: " + e);
		}

		// This reports whatever SaveToDisk recorded, so a response without an iso_code yields
		// false here.
		onCountryDetect (m_db.isDetectSuccess, m_db.country.iso_code, m_db.country.geoname_id, m_db.country.names);
		
	}

	public override void _RegisterBackdoor() {

		// When the feature is off, no debug section is added at all.
		if (!OGKey.EnableAllTech || !OGKey.EnableOGGeoip) {
			return;
		}

		TechMgr.Backdoor.AddTitle("[ OGGeoip ]");
		
		TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate {
			m_logEnabled		= !m_logEnabled;
			TechMgr.Backdoor.SetStatus("Geoip LogEnabled = " + m_logEnabled);
		});


		TechMgr.Backdoor.AddButton("Print GeoipDb", delegate {
			
			if (!OGKey.EnableAllTech || !OGKey.EnableOGGeoip) {
				Debug.Log ("[OGGeoip] DetectCountry :: EnableAllTech or EnableOGGeoip false");
				return;
			}
			
			TechMgr.Backdoor.SetStatus("Print GeoipDb");
			
			Debug.Log ("[OGGeoip] :: Print GeoipDb " +
				"\n\n" +
				" ==  isDetectSuccess " + m_db.isDetectSuccess +
				"\n" +
				" ==  iso_code " + m_db.country.iso_code +
				"\n" +
				" ==  geoname_id " + m_db.country.geoname_id +
				"\n" +
				" ==  names.ja " + m_db.country.names.ja +
				"\n" +
				" ==  names.es " + m_db.country.names.es +
				"\n" +
				" ==  names.zh_CN " + m_db.country.names.zh_CN +
				"\n" +
				" ==  names.en " + m_db.country.names.en +
				"\n" +
				" ==  names.de " + m_db.country.names.de +
				"\n" +
				" ==  names.fr " + m_db.country.names.fr +
				"\n" +
				" ==  names.pt_BR " + m_db.country.names.pt_BR +
				"\n" +
				" ==  names.ru " + m_db.country.names.ru +
				"\n\n"
			);
		});

		// This button goes through DetectCountry, so after a stored success it prints the cached
		// answer and makes no new request.
		TechMgr.Backdoor.AddButton("Detect Country", delegate {
			
			TechMgr.Backdoor.SetStatus("Detect ...");

			this.DetectCountry ((bool isDetectSuccess, string iso_code, string geoname_id, GeoipData.Names names) => {
				TechMgr.Backdoor.SetStatus("Detect Done");
				Debug.Log ("[OGGeoip] :: DetectCountry isDetectSuccess " + isDetectSuccess +
					"\n\n" +
					" ==  iso_code " + iso_code +
					"\n" +
					" ==  geoname_id " + geoname_id +
					"\n" +
					" ==  names.en " + names.en +
					"\n\n"
				);
			});
		});
	}
}
