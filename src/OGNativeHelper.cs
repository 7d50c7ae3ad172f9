/*
 * Bridges game code to Android helpers through two Java plugin objects, and to Unity APIs for the
 * keyboard, screenshots and URLs. Alerts are tracked by an incrementing index. ShowAlert stores
 * the callback under that index and passes the index to Java. The native side later calls
 * OnAlertDismissed with the button and the index, which finds the entry and runs the callback at
 * end of frame. Share methods chain coroutines that wait for end of frame, write the screen to a
 * PNG under persistentDataPath, and hand that path to the Java share call.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class OGNativeHelper : BasePlugin, IOGNativeHelper {
	/// <summary>
	/// Incremented before each alert is stored, so the first alert gets 1 and 0 never identifies
	/// one.
	/// </summary>
	private int alertIdx = 0;
	/// <summary>
	/// Set only when the store is opened on a device. OnAppStoreClose acts only while this is true
	/// and then clears it, so a resume that doesn't follow opening the store fires nothing.
	/// </summary>
	private bool isAppStoreOpened;

	public OnAppStoreCloseDelegate onAppStoreCloseDelegate;
	/// <summary>
	/// Searched by AlertIdx when the native side reports a dismissal.
	/// </summary>
	private List<Alert> Alerts = new List<Alert>();

	/// <summary>
	/// Only one keyboard session is tracked; opening another replaces both the keyboard and its
	/// callback.
	/// </summary>
	OnKeyboardDoneEvent m_onKeyboardDoneEvent = null;
	TouchScreenKeyboard m_keyboard = null;

	AndroidJavaObject m_jo;
	AndroidJavaObject m_jo_v2;

	class Alert {
		public int AlertIdx { get; set; }
		public OnAlertDismissedDelegate del { get; set; }
		public int ButtonIndex { get; set; }
	}

	public override void Init () {
		if (Application.isEditor)
			return;

		// Created only outside the editor; the Java calls below are guarded by the same isEditor
		// check.
		m_jo = new AndroidJavaObject("com.rentelor.OGNativeHelper");
		m_jo_v2 = new AndroidJavaObject("com.rentelor.OGNativeHelper_v2");
	}

	public void ShowAlert(string title, string message, string positiveButtonTitle, OnAlertDismissedDelegate onAlertDismissedDelegate = null) {
		// The one-button form passes an empty negative-button title.
		ShowAlert(title, message, string.Empty, positiveButtonTitle, onAlertDismissedDelegate);
	}

	public void ShowAlert(string title, string message, string negativeButtonTitle, string positiveButtonTitle, OnAlertDismissedDelegate onAlertDismissedDelegate) {
		alertIdx++;
		Alerts.Add(new Alert() { AlertIdx = alertIdx, del = onAlertDismissedDelegate });
		Debug.Log("ShowAlert alertIdx " + alertIdx);

		if (!Application.isEditor)
			/******************** Call Java plugin ********************/
			m_jo_v2.Call("ShowAlert", title, message, negativeButtonTitle, positiveButtonTitle, alertIdx);
			/**********************************************************/
		else
			;
	}

	//called by native
	public void OnAlertDismissed(string callbackStr) {
		Debug.Log("OnAlertDismissed " + callbackStr);

		// Element 0 is taken as the tapped button and element 1 as the alert index. For example, a
		// result of [1, 3] gives button 1 to alert 3's callback.
		int[] ary = OGTechUtil.ConvertStringtoIntArray(callbackStr);

		Alert alert = Alerts.Find((Alert x) => { return x.AlertIdx == ary[1]; });

		// Unknown indices and alerts shown without a callback are ignored.
		if (alert != null && alert.del != null) {
			alert.ButtonIndex = ary[0];
			StartCoroutine(PerformAlertDismissedCallBack(alert));
		}
	}

	IEnumerator PerformAlertDismissedCallBack(Alert alert) {
		// Defers the callback to the end of the current frame instead of running it inside the
		// native message call.
		yield return new WaitForEndOfFrame();
		alert.del(alert.ButtonIndex);
	}

	public void ShowViralSurvey() {
		if (!Application.isEditor) {
			// Shown only when no score is stored yet (-1) and accumulated app time is over 600
			// seconds, which is 10 minutes.
			if (TechMgr.Analytics.m_autoDb.viralSurveyScore == -1 && TechMgr.Stats.AccumAppTimeInSeconds > 600) {
				/******************** Call Java plugin ********************/
				m_jo_v2.Call("ShowViralSurvey", "Quick Survey : Will you recommend to your friend?", "1 - Least likely", "2", "3", "4", "5 - Most likely");
				/**********************************************************/
			}
		}
		else
			;
	}

	//ignores viralSurveyScore == -1 && counter > 600
	public void __ShowViralSurvey() {
		if (!Application.isEditor)
			/******************** Call Java plugin ********************/
			m_jo_v2.Call("ShowViralSurvey", "Quick Survey : Will you recommend to your friend?", "1 - Least likely", "2", "3", "4", "5 - Most likely");
			/**********************************************************/
		else
			;
	}

	//called by native
	public void OnViralSurveyDismissed(string callbackStr) {
		// Adds 1 to the parsed value, so a callback of "0" stores 1 and "4" stores 5. Non-numeric
		// text makes int.Parse throw, and then nothing is stored.
		TechMgr.Analytics.m_autoDb.viralSurveyScore = int.Parse(callbackStr) + 1;
		if (OGKey.EnableTechLogs)
			Debug.Log("viralSurveyScore : " + TechMgr.Analytics.m_autoDb.viralSurveyScore);
	}

	public void OpenDeviceAppStore(string appleAppId, string androidPackageName)
	{
		if (Application.isEditor) {
			// In the editor the web store page opens and isAppStoreOpened stays false, so no close
			// callback follows.
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + androidPackageName);
			return;
		}

		isAppStoreOpened = true;
		Application.OpenURL("market://details?id=" + androidPackageName);
	}

	public void OnAppStoreClose(string message) {
		if(isAppStoreOpened) {
			if (LogEnabled)
				Debug.Log("<<<<< [CALLBACK] OGNativeAppStore.OnInAppAppStoreClosed() called received");

			isAppStoreOpened = false;
			if(onAppStoreCloseDelegate != null) {
				onAppStoreCloseDelegate();
			}
		}
	}

	public override void _OnApplicationPause (bool pauseStatus) {
		if (Application.isEditor)
			return;

		// On resume (pauseStatus false) the return to the app is treated as the store closing.
		// OnAppStoreClose acts only if the store was opened.
		if (!pauseStatus)
			OnAppStoreClose(null);
	}

	public bool DetectApp(string iOSDeepLink, string androidPackageName) {
		bool isInstalled = false;
		if (!Application.isEditor) {
			// Both values must be non-empty, though only the package name goes to Java. In the
			// editor the result is always false.
			if (string.IsNullOrEmpty(iOSDeepLink) || string.IsNullOrEmpty(androidPackageName)) {
				if (LogEnabled)
					Debug.Log("[ OGDeepLink ] DetectApp() :: Unable to detect game. iOSDeepLink or androidPackageName is null.");

				return false;
			}

			/******************** Call Java plugin ********************/
			isInstalled = m_jo.Call<bool>("DetectGame", androidPackageName);
			/**********************************************************/
		}
		else 
			;

		return isInstalled;
	}

	public void OpenApp(string iOSDeepLink, string androidPackageName) {
		if (!Application.isEditor) {
			// Only null is rejected here; empty strings still reach the Java call.
			if (iOSDeepLink == null || androidPackageName == null) {
				if (LogEnabled)
					Debug.Log("[ OGDeepLink ] OpenGame() :: Unable to open game. iOSDeepLink or androidPackageName is null.");
				return;
			}

			/******************** Call Java plugin ********************/
			m_jo.Call("OpenGame", androidPackageName);
			/**********************************************************/
		}
	}

	//only iOS
	public bool ExcludeFilePathFromICloudBackup(string filePath) {
		if (!Application.isEditor)
			;

		// Returns false on every platform.
		return false; 
	}

	public void OpenKeyboard(string text, OnKeyboardDoneEvent onKeyboardDoneEvent, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "") {
		m_onKeyboardDoneEvent = onKeyboardDoneEvent;
		m_keyboard = TouchScreenKeyboard.Open(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder);
		// The coroutine polls the keyboard each frame and delivers its text once Done is pressed.
		StartCoroutine("OnOpenKeyboard");
	}

	IEnumerator OnOpenKeyboard() {
		while(m_keyboard != null) {
			// On done, m_keyboard is cleared so the loop ends even without a callback. The
			// callback is cleared after one call, so the text is delivered once.
			if(m_keyboard.done) {
				string text = m_keyboard.text;
				m_keyboard = null;
				if(m_onKeyboardDoneEvent != null) {
					m_onKeyboardDoneEvent(text);
					m_onKeyboardDoneEvent = null;
					break;
				}
			}

			yield return new WaitForEndOfFrame();
		}

		// Stopping by name also stops any other OnOpenKeyboard coroutine running on this
		// behaviour.
		StopCoroutine("OnOpenKeyboard");
	}

	string screenshotFilePath {
		get {
			// A single fixed path, so each screenshot overwrites the last one and
			// ShareWithLastScreenshot can reuse it.
			return Application.persistentDataPath + "/Screenshot.png";
		}
	}

	public void TakeScreenshot() {
		StartCoroutine(TakeScreenshotCoroutine());
	}

	public void ShareWithLastScreenshot(string message, string link) {
		StartCoroutine(ShareWithLastScreenshotCoroutine(message, link));
	}
		
	public void TakeScreenshotAndShare(string message, string link) {
		StartCoroutine(TakeScreenshotAndShareCoroutine(message, link));
	}

	public void ShareCustomImage(string message, string link, string imageFilePath) {
		// Only file existence and a non-null message are checked; an empty message or a null link
		// passes.
		if (!File.Exists(imageFilePath)) {
			if (LogEnabled)
				Debug.LogError("Image file not found: " + imageFilePath + ", Share Terminated");
			return;
		}

		if (message == null) {
			if (LogEnabled)
				Debug.LogError("No message found,  Share Terminated");
			return;
		}

		StartCoroutine(ShareCustomImageCoroutine(message, link, imageFilePath));
	}

	public void ShareGIFLink(string message, string link) {
		StartCoroutine(ShareGIFCoroutine(message, link));
	}

	IEnumerator TakeScreenshotCoroutine() {
		// ReadPixels reads the current frame, so the capture waits until rendering of the frame
		// has finished.
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(TakeScreenshotImplement());
	}

	IEnumerator ShareWithLastScreenshotCoroutine(string message, string link) {
		yield return new WaitForEndOfFrame();

		// A new capture is taken only when no file exists; otherwise the previous screenshot is
		// shared, however old.
		if (!File.Exists(screenshotFilePath))
			yield return StartCoroutine(TakeScreenshotImplement());

		// ShareCustomImage checks the file and message again, then starts another coroutine that
		// waits one more frame before calling Java.
		ShareCustomImage(message, link, screenshotFilePath);
	}

	IEnumerator TakeScreenshotAndShareCoroutine(string message, string link) {
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(TakeScreenshotImplement());
		ShareCustomImage(message, link, screenshotFilePath);
	}

	IEnumerator ShareCustomImageCoroutine(string message, string link, string imageFilePath) {	
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(ShareCustomImageImplement(message, link, imageFilePath));
	}

	IEnumerator TakeScreenshotImplement() {
		// The texture matches the screen size, and ReadPixels copies the full screen into it from
		// the origin. It is encoded to PNG and destroyed before the file is written.
		Texture2D tex = new Texture2D(Screen.width, Screen.height);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);

		File.WriteAllBytes(screenshotFilePath, bytes);

		if (LogEnabled)
			Debug.Log("OGNativeHelper TakeScreenshotImplement screenshotFilePath " + screenshotFilePath);
		
		// Yields once so callers can wait on it with StartCoroutine.
		yield return null;
	}

	IEnumerator ShareCustomImageImplement(string message, string link, string imageFilePath) {
		if (!Application.isEditor) {
			/******************** Call Java plugin ********************/
			m_jo.Call("ShareCustomImage", message, link, imageFilePath);
			/**********************************************************/
		}

		yield return null;
	}

	IEnumerator ShareGIFCoroutine(string message, string link) {	
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(ShareGIFLinkImplement(message, link));
	}

	IEnumerator ShareGIFLinkImplement(string message, string link) {
		if (!Application.isEditor) {
			/******************** Call Java plugin ********************/
			m_jo_v2.Call("ShareGIFLink", message, link);
			/**********************************************************/
		}

		yield return null;
	}

	public string GetUniqueDeviceID() {
		// Reads Settings.Secure "android_id" through the current activity's content resolver.
		AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");
		AndroidJavaClass clsSecure = new AndroidJavaClass("android.provider.Settings$Secure");
 
		string android_id = clsSecure.CallStatic<string>("getString", objResolver, "android_id");
		return android_id;
	}

	public override void _RegisterBackdoor () {
		// Unlike the analytics plugin, these buttons are registered regardless of flags. Only the
		// device-only ones sit behind the isEditor check.
		TechMgr.Backdoor.AddTitle("[ OGNativeHelper ]");

		TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => {
			LogEnabled = !LogEnabled;
			TechMgr.Backdoor.SetStatus("OGNativeHelper Log Enabled = " + LogEnabled);
		});

		TechMgr.Backdoor.AddSpacing();

		TechMgr.Backdoor.AddButton("Show Alert", () => {
			string button1Str = "No, thanks";
			string button2Str = "★Let's do it!★";

			// Chains alerts: each callback opens another alert, and button index 0 maps to the
			// negative title. The last alert passes a null callback, so its dismissal is ignored.
			ShowAlert("Title",
				"This is a sample message ★",
				"No, thanks",
				"★Let's do it!★",
				(buttonIndex) => {
				string subAlert1button1Str = "No";
				string subAlert1button2Str = "Yes";
					ShowAlert("Alert Callback 1", string.Format("You tap the [ {0} ] button", buttonIndex == 0 ? button1Str : button2Str), subAlert1button1Str, subAlert1button2Str, (int buttonIndex2) => {
						ShowAlert("Alert Callback 2", string.Format("You tap the [ {0} ] button", buttonIndex2 == 0 ? subAlert1button1Str : subAlert1button2Str), "OK", null);
					});
			});
		});

		TechMgr.Backdoor.AddButton("Show Viral Alert", () => {
			// Uses the unconditional variant, so the survey shows whatever score or play time is
			// stored.
			__ShowViralSurvey();
		});

		TechMgr.Backdoor.AddSpacing();

		TechMgr.Backdoor.AddButton("Take Screenshot", () => {
			TakeScreenshot();
			TechMgr.Backdoor.SetStatus("Screenshot Taken");
		});

		TechMgr.Backdoor.AddButton("Share", () => {
			ShareWithLastScreenshot("Think you can do better? Download Toughest Game Ever 2! #Games", "http://bit.ly/H2iPhone");
			TechMgr.Backdoor.SetStatus("Shared");
		});

		TechMgr.Backdoor.AddButton("Take Screenshot & Share", () => {
			TakeScreenshotAndShare("Think you can do better? Download Toughest Game Ever 2! #Games", "http://bit.ly/H2iPhone");
			TechMgr.Backdoor.SetStatus("Screenshot Taken and Shared");
		});

		TechMgr.Backdoor.AddSpacing();

		if (!Application.isEditor) {
			TechMgr.Backdoor.AddButton("Open Device AppStore", () => {
				// Version "1.0" uses fixed sample IDs; other versions use the IDs from OGKey.
				if (OGKey.AppVersion == "1.0")
					OpenDeviceAppStore("YOUR_IOS_APP_ID", "com.rentelor.noone");
				else
					OpenDeviceAppStore(OGKey.IOSAppID, OGKey.BundleID);
			});

			TechMgr.Backdoor.AddButton("Deeplink Test", () => {
				Application.OpenURL("http://www.studio.example/testdeeplink.html?deeplink=" + OGKey.DeepLinkScheme);
			});

			TechMgr.Backdoor.AddButton("Detect App Installed (Tough2)", () => {
				bool isInstalled = DetectApp("tough2sd", "com.rentelor.noone");
				string str = string.Format("Tough2 installed: [ {0} ]", isInstalled ? "Yes" : "No");
				TechMgr.Backdoor.SetStatus(str);
			});
			TechMgr.Backdoor.AddButton("Open App (Tough2)", () => {
				OpenApp("tough2sd", "com.rentelor.noone");
			});

			TechMgr.Backdoor.AddSpacing();

			TechMgr.Backdoor.AddButton("Show Keyboard", () => {
				OpenKeyboard("Prefilled Text", (text) => {
					//Called when a Done button is tapped
					if (LogEnabled)
						Debug.LogFormat ("<<<<< [CALLBACK] OGNativeHelperSample :: OnKeyboardDone callback received\nText=[{0}]\n\n", text);
				});
			});

			TechMgr.Backdoor.AddSpacing();

			TechMgr.Backdoor.AddButton("Print Unique Device ID", () => {
				Debug.Log("Unique Device ID = " + GetUniqueDeviceID());
			});

			TechMgr.Backdoor.AddSpacing();
		}
	}
}
