using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the analytics record (AnalyticsAutoDB) and posts it to the game's server for the users in
/// the sample.
/// </summary>
public class OGAnalytics : BasePlugin
{
	const string AnalyticsApi = "/analytics";

	public AnalyticsAutoDB m_autoDb;

	bool m_isPosting = false;

	public override void Init()
	{
		m_autoDb = TechMgr.Datastore.GetModel<AnalyticsAutoDB>();
		if (string.IsNullOrEmpty(m_autoDb.userGuid))
		{
			m_autoDb.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
		}
	}

	/// <summary>
	/// Posts the record when tech and analytics are on and this user is in the sample. A post still
	/// in flight makes this call do nothing.
	/// </summary>
	public void PostDataToServerIfOk()
	{
		if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalytics)
			return;

		if (TechMgr.Stats.db == null || !TechMgr.Stats.db.isUserInSampleRange)
			return;

		if (m_autoDb == null || m_isPosting)
			return;

		StartCoroutine(PostDataCoroutine());
	}

	IEnumerator PostDataCoroutine()
	{
		m_isPosting = true;

		string url = OGKey.OGServerApiPath + AnalyticsApi;

		WWWForm form = new WWWForm();
		form.AddField("sku", OGKey.Sku);
		form.AddField("user_guid", m_autoDb.userGuid);
		form.AddField("data", OGTechUtil.ConvertObjectToXmlString<AnalyticsAutoDB>(m_autoDb));

		Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
		headers["api_key"] = OGKey.OGServerApiKey;

		using (WWW www = new WWW(url, form.data, headers))
		{
			yield return www;
			m_isPosting = false;

			if (!string.IsNullOrEmpty(www.error))
			{
				if (m_logEnabled)
					Debug.LogWarning("[OGAnalytics] PostDataToServerIfOk - www.error = " + www.error);
				yield break;
			}

			if (m_logEnabled)
				Debug.Log("[OGAnalytics] PostDataToServerIfOk :: Server Response: " + www.text);
		}
	}
}
