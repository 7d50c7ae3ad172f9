/*
 * Stores and fetches per-user string values on a remote server, using the configured Sku joined by
 * a colon to the caller's key. Each public call first checks the OGKey feature switches and local
 * limits, reporting any failure through its delegate as a short code. It then builds a Request
 * form and posts it to an endpoint path. Request owns a temporary GameObject that runs a
 * coroutine, hands back the raw error and body, and destroys itself. Callbacks receive an empty
 * string on success; Util turns HTTP failures into DataNotFound or HttpFail and packs keys or
 * pairs into the json_str field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

namespace NOGCloudData {
	public class OGCloudData : BasePlugin, IOGCloudData {
		/// <summary>
		/// Endpoint paths are appended verbatim to OGKey.OGServerApiPath in
		/// Request.ServerCoroutine, so the server routes must use this exact spelling.
		/// </summary>
		const string PutUserDataApi = "/clound-data/put-user-data";
		const string GetUserDataApi = "/clound-data/get-user-data";
		const string PutMultipleUserDataApi = "/clound-data/put-multiple-user-data";
		const string GetMultipleUserDataApi = "/clound-data/get-multiple-user-data";

        /// <summary>
        /// Init override.
        /// </summary>
        public override void Init() {
        }

        /// <summary>
        /// Put user data into server.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="data">Data. max 1000000 string</param>
        /// <param name="onPutUserDataComplete">On put user data complete.</param>
		public void PutUserData(string key, string data, PutUserDataDelegate onPutUserDataComplete) {

			// Both switches must be on; otherwise the call ends at once with TechNotEnable and no
			// Request object is created.
			if(!OGKey.EnableAllTech || !OGKey.EnableOGCloudData){
				if(onPutUserDataComplete != null) onPutUserDataComplete("TechNotEnable");
				return;
			}

			// Data must not be null because IsValueTooLarge reads its Length; values over
			// 1,000,000 characters are rejected before any network work.
			if (data.IsValueTooLarge()) {
				if (onPutUserDataComplete != null) {
					onPutUserDataComplete ("DataTooLarge");
				}
				return;
			}

			// The stored key gets the Sku prefix, so with Sku "game" and key "save" the server
			// receives "game:save" in the key field and the data in the value field.
			Request.Create(string.Format("{0}:{1}", OGKey.Sku, key), data).Post(PutUserDataApi, (error, value) => {
				if (onPutUserDataComplete != null) {
					if (string.IsNullOrEmpty(error)) {
						onPutUserDataComplete("");
					} else {
						// The transport error text is replaced by a code that ToCapitalError picks
						// from the response body.
						onPutUserDataComplete(error.ToCapitalError(value));
					}
				}
			});
        }

        /// <summary>
        /// On get user data from server.
        /// </summary> 
        /// <param name="key">Key.</param>
        /// <param name="onGetUserDataComplete">On get user data complete.</param>
		public void GetUserData(string key, GetUserDataDelegate onGetUserDataComplete)
        {
			if(!OGKey.EnableAllTech || !OGKey.EnableOGCloudData){
				if(onGetUserDataComplete != null) onGetUserDataComplete("TechNotEnable", string.Empty);
				return;
			}


            // A get posts the same key/value form with an empty value, and the server's body text
            // is passed back as the data.
            Request.Create(string.Format("{0}:{1}", OGKey.Sku, key), string.Empty).Post(GetUserDataApi, (error, value) =>
            {
                if (onGetUserDataComplete != null)
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        onGetUserDataComplete("", value);
                    }
                    else
                    {
						// On failure the data argument is string.Empty rather than null.
						onGetUserDataComplete(error.ToCapitalError(value), string.Empty);
                    }
                }
            });
        }

        /// <summary>
        /// Put multiple user data into server.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="onPutMultipleUserDataComplete">On put multiple user data complete.</param>
		public void PutMultipleUserData(Dictionary<string, string> data, PutMultipleUserDataDelegate onPutMultipleUserDataComplete)
        {

			if(!OGKey.EnableAllTech || !OGKey.EnableOGCloudData){
				if(onPutMultipleUserDataComplete != null) onPutMultipleUserDataComplete("TechNotEnable");
				return;
			}
			// Prefixed copies go into a new dictionary while sizes are checked, so the caller's
			// dictionary is not modified.
			Dictionary<string, string> tempData = new Dictionary<string, string>();
			foreach (var d in data) {
				// The first oversized value stops the call with DataTooLarge, even when the
				// dictionary also has more than 100 entries, because the count is only checked
				// after this loop.
				if (d.Value.IsValueTooLarge ()) {
					if (onPutMultipleUserDataComplete != null) {
						onPutMultipleUserDataComplete ("DataTooLarge");
					}
					return;
				}
				tempData.Add (string.Format ("{0}:{1}", OGKey.Sku, d.Key), d.Value);
			}
			// More than 100 pairs reports TooMuchData, while exactly 100 is allowed; an empty
			// dictionary passes and is sent as "[]".
			if (data.Count > 100) {
				if (onPutMultipleUserDataComplete != null) {
					onPutMultipleUserDataComplete ("TooMuchData");
				}
				return;
			}
			// All pairs travel in one json_str field as an array of key/value objects built by
			// Util.ToJson.
			Request.Create(tempData.ToJson()).Post(PutMultipleUserDataApi, (error, value) =>
            {
                if (onPutMultipleUserDataComplete != null) {
                    if (string.IsNullOrEmpty(error)) {
                        onPutMultipleUserDataComplete("");
                    } else {
						onPutMultipleUserDataComplete(error.ToCapitalError(value));
                    }
                }
            });
        }

        /// <summary>
        /// Gets the multiple user data from server.
        /// </summary>
        /// <param name="keys">Keys.</param>
        /// <param name="onGetMultipleUserDataComplete">On get data complete.</param>
		public void GetMultipleUserData(List<string> keys, GetMultipleUserDataDelegate onGetMultipleUserDataComplete)
        {
			if(!OGKey.EnableAllTech || !OGKey.EnableOGCloudData){
				if(m_logEnabled) Debug.Log("OGCloudData.GetMultipleUserData() OGKey.EnableAllTech or OGKey.EnableOGCloudData false");
				// Failures here pass null for the dictionary, unlike the single get, which passes
				// an empty string.
				if(onGetMultipleUserDataComplete != null) onGetMultipleUserDataComplete("TechNotEnable", null);
				return;
			}
			// The count is checked before any prefixing, so 101 keys fail with TooMuchData.
			if (keys.Count > 100) {
				if (onGetMultipleUserDataComplete != null) {
					onGetMultipleUserDataComplete ("TooMuchData", null);
				}
				return;
			}
			List<string> temp = new List<string> ();
			for(int i = 0; i < keys.Count; i++){
				temp.Add (string.Format ("{0}:{1}", OGKey.Sku, keys[i]));
			}
			// Keys are sent as a JSON string array, for example ["game:a","game:b"].
			Request.Create(temp.ToJson()).Post(GetMultipleUserDataApi, (error, value) =>
            {
                if (onGetMultipleUserDataComplete != null) {
                    if (string.IsNullOrEmpty(error)) {
                        Dictionary<string, string> getData = new Dictionary<string, string>();
                        // A success body is read as a result_set array of objects with key and
                        // value; a missing or empty array still reports success with an empty
                        // dictionary, never null.
                        JSONNode jsonData = JSONNode.Parse(value);
                        if (jsonData != null)
                        {
                            JSONArray list = jsonData["result_set"] as JSONArray;
                            if (list != null && list.Count > 0)
                            {
                                for (int i = 0; i < list.Count; i++)
                                {
                                    JSONNode data = list[i];
                                    // Entries with an empty key are skipped.
                                    if (data["key"].Value.Length > 0)
                                    {
                                        // Replace removes every "Sku:" occurrence, so "game:level"
                                        // comes back as "level" and the caller sees its own key
                                        // names.
                                        getData.Add(data["key"].Value.Replace(OGKey.Sku + ":", string.Empty), data["value"].Value);
                                    }
                                }
                            }
                        }
						onGetMultipleUserDataComplete(string.Empty, getData);
                    }
                    else
                    {
						onGetMultipleUserDataComplete(error.ToCapitalError(value), null);
                    }
                }
            });
        }

		//[BACK_DOOR]
		public override void _RegisterBackdoor(){
			// The debug menu entries are added only when both switches are on.
			if (!OGKey.EnableAllTech || !OGKey.EnableOGCloudData) {
				return;
			}
			// The button lambdas capture these locals, so text typed once becomes the default for
			// the next keyboard prompt and is shared by the put and get buttons.
			string key = "key";
			string value = "value";
			TechMgr.Backdoor.AddTitle("[ OGCloudData ]");
			TechMgr.Backdoor.AddButton("Enable/Disable Logs", () =>
				{
					m_logEnabled = !m_logEnabled;
					TechMgr.Backdoor.SetStatus("OGCloudData Log Enabled = " + m_logEnabled);
				});
			TechMgr.Backdoor.AddButton("Put Data to Server", () =>
				{
					TechMgr.NativeHelper.OpenKeyboard(key, (text) =>
						{
							key = text;
							// The value keyboard opens through LeanTween half a second after the
							// key keyboard returns.
							LeanTween.delayedCall(0.5f, () =>
								{
									TechMgr.NativeHelper.OpenKeyboard(value, (text2) =>
										{
											value = text2;
											// This goes through the public PutUserData, so the
											// switch and size checks also apply to typed test
											// input.
											this.PutUserData(key, value, (error) =>
												{
													if (string.IsNullOrEmpty(error))
													{
														Debug.Log("[OGCloudData] Put Data to Server Complete");
													}
													else
													{
														Debug.Log("[OGCloudData] Put Data to Server error : " + error);
													}
												});
										});                            
								});
						});
				});
			TechMgr.Backdoor.AddButton("Get Data from Server", () =>
				{
					TechMgr.NativeHelper.OpenKeyboard(key, (text) =>
						{
							key = text;
							this.GetUserData(key, (error, data) =>
								{
									if (string.IsNullOrEmpty(error))
									{
										Debug.Log("[OGCloudData] Get Data From Server : " + data);
									}
									else
									{
										Debug.Log("[OGCloudData] Get Data From Server error : " + error);
									}
								});
						});
				});
			TechMgr.Backdoor.AddButton("Get Data from Server (not find)", () =>
				{
					// The button label refers to the not-found case, which ToCapitalError reports
					// as DataNotFound.
					this.GetUserData("9547", (error, data) =>
						{
							if (string.IsNullOrEmpty(error))
							{
								Debug.Log("[OGCloudData] Get Data From Server : " + data);
							}
							else
							{
								Debug.Log("[OGCloudData] Get Data From Server error : " + error);
							}
						});
				});
			TechMgr.Backdoor.AddButton("Put Multiple Data from Server", () =>
				{
					Dictionary<string, string> data = new Dictionary<string, string>() {
						{"key2", "319"},
						{"key", "Hello Tester !!"}
					};
					this.PutMultipleUserData(data, (error) =>
						{
							if (string.IsNullOrEmpty(error))
							{
								Debug.Log("[OGCloudData] Put Multiple Data to Server Complete");
							}
							else
							{
								Debug.Log("[OGCloudData] Put Multiple Data to Server error: " + error);
							}
						});
				});
			TechMgr.Backdoor.AddButton("Get Multiple Data from Server", () =>
				{
					List<string> keys = new List<string>() {
						"key4", "key2","key3","key"
					};
					this.GetMultipleUserData(keys, (error, data) =>
						{
							if (string.IsNullOrEmpty(error))
							{
								Debug.Log("[OGCloudData] Get Multiple Data From Server Complete");
								// Errors take the other branch and the success path always builds
								// a dictionary, so in practice this branch logs "data null" for an
								// empty result.
								if (data != null && data.Count > 0)
								{
									foreach (var d in data)
									{
										Debug.Log("[OGCloudData] G.M.D. key: " + d.Key + " data: " + d.Value);
									}
								}
								else
								{
									Debug.Log("data null");
								}
							}
							else
							{
								Debug.Log("[OGCloudData] Get Multiple Data From Server error : " + error);
							}
						});
				});
		}
	}

	/// <summary>
	/// Extension helpers that OGCloudData uses for request bodies, size checks and error codes.
	/// </summary>
	static class Util{
		public static string ToJson(this List<string> keys){
			// A null or empty list gives "[]"; otherwise each key becomes a JSON string element.
			string json = "[]";
			if (keys != null && keys.Count > 0) {
				JSONArray jsonData = new JSONArray ();
				foreach (var key in keys) {
					jsonData.Add (new JSONData(key));
				}
				return jsonData.ToString ();
			}
			return json;
		}

		/// <summary>
		/// Each pair becomes an object, so {"a":"1"} is sent as [{"key":"a","value":"1"}]; a null
		/// or empty dictionary gives "[]".
		/// </summary>
		public static string ToJson(this Dictionary<string, string> data){
			string json = "[]";
			if (data != null && data.Keys.Count > 0) {
				JSONArray jsonData = new JSONArray ();
				foreach (var d in data) {
					JSONNode j = new JSONClass ();
					j.Add ("key", new JSONData (d.Key));
					j.Add ("value", new JSONData (d.Value));
					jsonData.Add (j);
				}
				json = jsonData.ToString ();
			}
			return json;
		}

		/// <summary>
		/// The incoming str is discarded and the response body alone decides: DataNotFound when it
		/// contains the server's not-found sentence, and HttpFail otherwise, including for a null
		/// or empty body.
		/// </summary>
		public static string ToCapitalError(this string str, string value){
			if (!string.IsNullOrEmpty(value) && value.Contains("Data could not be found.")) {
				str = "DataNotFound";
			} else {
				str = "HttpFail";
			}

			return str;
		}

		/// <summary>
		/// The limit counts UTF-16 characters, not bytes; a value of exactly 1,000,000 characters
		/// passes.
		/// </summary>
		public static bool IsValueTooLarge(this string value){
			if (value.Length > 1000000) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// One Request serves one server call: it is created, posted once, and destroyed with its
	/// GameObject when the coroutine ends.
	/// </summary>
	public class Request : MonoBehaviour {
		private UnityEngine.WWWForm form;
		private OnRequestComplete onRequestComplete;
		/// <summary>
		/// A static counter shared by all requests, used only to give each GameObject a distinct
		/// name.
		/// </summary>
		private static int idx = 0;

		private static Request Create () {
			GameObject gameObject = new GameObject ();
			// Pre-increment makes the first name Request00001, with D5 padding the number to five
			// digits.
			gameObject.name = typeof (Request).Name + string.Format ("{0:D5}", ++idx);
			// TechMgr.CloudData must already exist, because every request is parented under its
			// transform.
			gameObject.transform.parent = TechMgr.CloudData.gameObject.transform;

			Request request = gameObject.AddComponent<Request> ();
			request.form = new WWWForm ();
			return request;
		}

		/// <summary>
		/// Builds the key/value form used by the single put and get calls.
		/// </summary>
		public static Request Create (string key, string value) {
			Request request = Request.Create();
			request.form.AddField ("key", key);
			request.form.AddField ("value", value);
			return request;
		}

		/// <summary>
		/// Builds the json_str form used by the multiple put and get calls.
		/// </summary>
		public static Request Create (string jsonStr) {
			Request request = Request.Create();
			request.form.AddField ("json_str", jsonStr);
			return request;
		}

		/// <summary>
		/// Call this once after Create; the coroutine is started by name, with api passed as its
		/// single argument.
		/// </summary>
		public void Post (string api, OnRequestComplete onRequestComplete) {
			this.onRequestComplete = onRequestComplete;
			this.StartCoroutine ("ServerCoroutine", api);
		}

		IEnumerator ServerCoroutine (string api) {
			// The form's headers are copied into a new dictionary before api_key is added.
			Dictionary<string, string> headers = new Dictionary<string, string> (form.headers);
			headers.Add ("api_key", OGKey.OGServerApiKey);
			// Because form data is supplied, WWW sends a POST to the base path plus the endpoint.
			WWW www = new WWW (OGKey.OGServerApiPath + api, form.data, headers);
			yield return www;

			if (null != onRequestComplete) {
				// The callback receives the raw error, which is null or empty on success, and the
				// body text, which callers inspect.
				onRequestComplete (www.error, www.text);
			}

			if (TechMgr.CloudData.LogEnabled) {
				Debug.LogFormat ("[OGCloudData] {0}: error:{1} text:{2}", this.gameObject.name, www.error, www.text);
			}
			// Destroying the GameObject also removes this component, so a Request cannot be
			// reused.
			Destroy (this.gameObject);
		}
	}
}
