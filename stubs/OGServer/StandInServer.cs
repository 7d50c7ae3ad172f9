// Stands in for the game maker's server (OGServer: remote config, cross-sell config, backdoor, promotion,
// rate-us feedback, cloud data, analytics) and for the geoip web service, as a plain HTTP server on 127.0.0.1.
// Routes follow OGKey: <root>/api/..., <root>/remote/config, <root>/geoip, plus <root>/images/... for cross-sell images.
// It also stands in for the sheet service that OGTuner reads (<root>/v4/spreadsheets/<id>/values/<range>).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace OGServer
{
	public sealed class StandInServer
	{
		public record Feedback(string Comment);
		public record AnalyticsPost(IReadOnlyDictionary<string, string> Form);
		public record RequestRecord(string Path, IReadOnlyDictionary<string, string> Form);

		// Settings: OG_SERVER_PORT (the game's OGKey reads the same one), OG_GEOIP_COUNTRY and OG_BACKDOOR_PASSWORD.
		static int PortSetting => int.TryParse(Environment.GetEnvironmentVariable("OG_SERVER_PORT"), out int p) ? p : 18080;
		static string CountrySetting => Environment.GetEnvironmentVariable("OG_GEOIP_COUNTRY") is { Length: > 0 } c ? c.ToUpperInvariant() : "US";

		readonly object m_lock = new object();
		readonly List<Feedback> m_feedback = new List<Feedback>();
		readonly List<AnalyticsPost> m_analytics = new List<AnalyticsPost>();
		readonly Dictionary<string, string> m_store = new Dictionary<string, string>();
		readonly List<RequestRecord> m_requests = new List<RequestRecord>();
		HttpListener m_listener;
		string m_root;

		static readonly string DataDirectory = Path.Combine(AppContext.BaseDirectory, "OGServerData");
		public string Country { get; } = CountrySetting;
		public string Root => m_root;
		public bool IsRunning => m_listener != null && m_listener.IsListening;

		public IReadOnlyList<Feedback> FeedbackReceived { get { lock (m_lock) return m_feedback.ToList(); } }
		public IReadOnlyList<AnalyticsPost> AnalyticsReceived { get { lock (m_lock) return m_analytics.ToList(); } }
		public IReadOnlyDictionary<string, string> CloudStore { get { lock (m_lock) return new Dictionary<string, string>(m_store); } }
		public IReadOnlyList<RequestRecord> Requests { get { lock (m_lock) return m_requests.ToList(); } }

		public void Start()
		{
			m_root = "http://127.0.0.1:" + PortSetting;
			m_listener = new HttpListener();
			m_listener.Prefixes.Add(m_root + "/");
			m_listener.Start();
			HttpListener listener = m_listener;
			Task.Run(() => Serve(listener));
			Console.WriteLine("[OGServer stand-in] listening on " + m_root);
		}

		public void Stop()
		{
			HttpListener listener = m_listener;
			m_listener = null;
			if (listener != null) listener.Close();
		}

		void Serve(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try { Handle(ctx); }
				catch (Exception e)
				{
					Console.WriteLine("[OGServer stand-in] " + e);
					try { Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes("Error: " + e.Message)); } catch (Exception) { }
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string path = req.Url.AbsolutePath.TrimEnd('/');
			byte[] body;
			using (var ms = new MemoryStream()) { req.InputStream.CopyTo(ms); body = ms.ToArray(); }
			string contentType = req.ContentType ?? "";
			Dictionary<string, string> form = ParseForm(contentType, body);

			(int status, string type, byte[] bytes) = Route(req.HttpMethod, path, form);
			lock (m_lock) m_requests.Add(new RequestRecord(path, form));
			Console.WriteLine("[OGServer stand-in] " + req.HttpMethod + " " + path
				+ (form.Count > 0 ? " {" + string.Join(", ", form.Select(kv => kv.Key + "=" + Shorten(kv.Value))) + "}" : "")
				+ " -> " + status + " (" + bytes.Length + " bytes)");
			Reply(ctx, status, type, bytes);
		}

		(int, string, byte[]) Route(string method, string path, Dictionary<string, string> form)
		{
			if (path == "/geoip") return Json(200, Geoip());
			if (path.StartsWith("/images/") && method == "GET") return (200, "image/png", BlankPng(Path.GetFileName(path)));
			if (path.StartsWith("/v4/spreadsheets/") && method == "GET") return SheetValues(path.Split('/'));
			if (method != "POST") return Text(404, "Error: not found");
			switch (path)
			{
				case "/remote/config":
				case "/api/config":
					return Config(Get(form, "key"), Get(form, "environment"));
				case "/api/backdoor/authenticate":
					return Text(200, Environment.GetEnvironmentVariable("OG_BACKDOOR_PASSWORD") is { Length: > 0 } pw && Get(form, "password") == pw ? "success" : "password failed");
				case "/api/promotion/redeem":
					return Json(200, "{\"isSuceess\":false,\"isDifferentSku\":false,\"isDisableCode\":false,\"isExceed\":false,\"isExpired\":false}");
				case "/api/rate-us/feedback":
					lock (m_lock) m_feedback.Add(new Feedback(Uri.UnescapeDataString(Get(form, "comment") ?? "")));
					return Text(200, "success");
				case "/api/analytics":
					lock (m_lock) m_analytics.Add(new AnalyticsPost(form));
					return Text(200, "success");
				case "/api/clound-data/put-user-data":
					lock (m_lock) m_store[Get(form, "key") ?? ""] = Get(form, "value") ?? "";
					return Text(200, "success");
				case "/api/clound-data/get-user-data":
				{
					string value;
					lock (m_lock) if (!m_store.TryGetValue(Get(form, "key") ?? "", out value)) value = null;
					return value == null ? Text(404, "Data could not be found.") : Text(200, value);
				}
				case "/api/clound-data/put-multiple-user-data":
				{
					JsonArray items = JsonNode.Parse(Get(form, "json_str") ?? "[]").AsArray();
					lock (m_lock)
						foreach (JsonNode item in items)
							m_store[(string)item["key"]] = (string)item["value"] ?? "";
					return Text(200, "success");
				}
				case "/api/clound-data/get-multiple-user-data":
				{
					var found = new JsonArray();
					lock (m_lock)
						foreach (JsonNode key in JsonNode.Parse(Get(form, "json_str") ?? "[]").AsArray())
							if (m_store.TryGetValue((string)key, out string value))
								found.Add(new JsonObject { ["key"] = (string)key, ["value"] = value });
					return Json(200, new JsonObject { ["result_set"] = found }.ToJsonString(PlainJson));
				}
			}
			return Text(404, "Error: not found");
		}

		// Config files: Data/config/<key>.<environment>.xml; "{SERVER}" in them becomes this server's root URL.
		(int, string, byte[]) Config(string key, string environment)
		{
			string file = Path.Combine(DataDirectory, "config", key + "." + (environment ?? "live") + ".xml");
			if (!File.Exists(file))
				return Text(200, "Error: config [" + key + "] for environment [" + environment + "] not found");
			return (200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("{SERVER}", m_root)));
		}

		// The sheet service: /v4/spreadsheets/<id>/values/<range> answers one cell's text from Data/sheets/<id>.json
		// (cell name to text); an unknown spreadsheet or cell is not found.
		(int, string, byte[]) SheetValues(string[] parts)
		{
			string file = parts.Length == 6 && parts[4] == "values" ? Path.Combine(DataDirectory, "sheets", parts[3] + ".json") : null;
			if (file != null && File.Exists(file) && JsonNode.Parse(File.ReadAllText(file))[parts[5]] is JsonNode cell)
				return Json(200, new JsonObject { ["range"] = parts[5], ["majorDimension"] = "ROWS", ["values"] = new JsonArray(new JsonArray((string)cell)) }.ToJsonString(PlainJson));
			return Json(404, "{\"error\":{\"code\":404,\"message\":\"Requested entity was not found.\",\"status\":\"NOT_FOUND\"}}");
		}

		// Country names and ids come from Data/geoip-countries.json; an unlisted code is answered with its code only.
		string Geoip()
		{
			JsonObject countries = JsonNode.Parse(File.ReadAllText(Path.Combine(DataDirectory, "geoip-countries.json"))).AsObject();
			// Unlike a real geoip service, which looks up the caller's address, this stub always
			// answers the OG_GEOIP_COUNTRY setting, read once when the server is built (US when
			// unset), with the address 127.0.0.1.
			var country = new JsonObject { ["iso_code"] = Country };
			if (countries[Country] is JsonObject known)
				foreach (var kv in known) country[kv.Key] = kv.Value?.DeepClone();
			return new JsonObject { ["country"] = country, ["traits"] = new JsonObject { ["ip_address"] = "127.0.0.1" } }.ToJsonString(PlainJson);
		}

		static readonly JsonSerializerOptions PlainJson = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static string Get(Dictionary<string, string> form, string key) => form.TryGetValue(key, out string v) ? v : null;

		static Dictionary<string, string> ParseForm(string contentType, byte[] body)
		{
			var form = new Dictionary<string, string>();
			if (contentType.StartsWith("application/x-www-form-urlencoded"))
			{
				NameValueCollection nv = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
				foreach (string k in nv.AllKeys) if (k != null) form[k] = nv[k];
			}
			return form;
		}

		static (int, string, byte[]) Text(int status, string text) => (status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
		static (int, string, byte[]) Json(int status, string json) => (status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
		static string Shorten(string s) => s == null ? "null" : s.Length > 80 ? s.Substring(0, 77) + "..." : s;

		static void Reply(HttpListenerContext ctx, int status, string type, byte[] bytes)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		// A fully transparent RGBA PNG; a name ending in _<W>x<H>.png gives that size, any other name 1x1.
		static byte[] BlankPng(string name)
		{
			int w = 1, h = 1;
			string stem = Path.GetFileNameWithoutExtension(name);
			string[] size = stem.Substring(stem.LastIndexOf('_') + 1).Split('x');
			if (size.Length == 2 && int.TryParse(size[0], out int pw) && int.TryParse(size[1], out int ph) && pw is > 0 and <= 4096 && ph is > 0 and <= 4096)
			{
				w = pw; h = ph;
			}
			var raw = new byte[(w * 4 + 1) * h];
			byte[] idat;
			using (var ms = new MemoryStream())
			{
				using (var z = new ZLibStream(ms, CompressionLevel.Optimal)) z.Write(raw, 0, raw.Length);
				idat = ms.ToArray();
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", idat);
			Chunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BigEndian(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head);
			s.Write(data);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in head.Skip(4).Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			var tail = new byte[4];
			BigEndian(tail, 0, (int)~crc);
			s.Write(tail);
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
	}
}
