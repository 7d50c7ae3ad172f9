// Stand-in for the Unity engine (no rendering/sound/physics): WWW and WWWForm doing real HTTP through one shared HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IHostWaitable, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		// The host points an outside service's root (e.g. https://sheets.googleapis.com) at a stand-in on this machine.
		static readonly Dictionary<string, string> s_Redirects = new Dictionary<string, string>();
		public static void HostRedirect(string fromRoot, string toRoot) { lock (s_Redirects) s_Redirects[fromRoot] = toRoot; }

		public WWW(string url) : this(url, null, null) { }

		// No post data: GET; else POST with the data as body. Headers that belong to the body (Content-Type) go on the content.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			lock (s_Redirects)
				foreach (KeyValuePair<string, string> r in s_Redirects)
					if (url.StartsWith(r.Key, StringComparison.OrdinalIgnoreCase)) url = r.Value + url.Substring(r.Key.Length);
			_ = Run(url, postData, headers);
		}

		bool IHostWaitable.IsDone => m_Done;
		public byte[] bytes => m_Done ? m_Bytes : new byte[0];
		public string text => m_Done ? Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF') : "";
		public string error => m_Done ? m_Error : null;
		public int bytesDownloaded => m_Done ? m_Bytes.Length : 0;

		async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using (var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							{
								req.Content.Headers.Remove(h.Key);
								req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
					using (HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false))
					{
						m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (Exception e) { m_Error = e.Message; }
			finally { m_Done = true; }
		}

		// The game disposes a request only after it is done: nothing to release.
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
