/*
 * Wraps Firebase Analytics behind the plugin interface. Init first asks Firebase to check and fix
 * its dependencies. When they resolve, it enables collection, sets the user ID from the analytics
 * database, tags the country from geo-IP if that is enabled, and logs a first-open event. The
 * resolved status is kept in a field, and each public setter or logger returns early unless that
 * status is Available. So calls made before the async check finishes, or after it fails, are
 * dropped with at most a debug log.
 */
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using Firebase.Extensions;

public class OGGoogleAnalytics : BasePlugin, IOGGoogleAnalytics {
	/// <summary>
	/// Starts as UnavailableOther, so every guarded method does nothing until Init's continuation
	/// stores the real result. If Init returns early on its flags, the status stays here for the
	/// whole run.
	/// </summary>
	DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

	public override void Init () {
		if (!OGKey.EnableAllTech || !OGKey.EnableOGGoogleAnalytics)
			return;

		Debug.Log("Kim FirebaseApp Init");
		// The continuation runs on the main thread, since it starts a coroutine (DetectCountry).
		FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task => {
			// The continuation runs only after the check has completed, so reading Result here
			// does not block.
			dependencyStatus = task.Result;
			if (dependencyStatus == DependencyStatus.Available) {
				if (LogEnabled)
					Debug.Log("Enabling data collection.");
				FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

				if (LogEnabled)
					Debug.Log("Set User Property");
				FirebaseAnalytics.SetUserId(TechMgr.Analytics.m_autoDb.userGuid);

				if (OGKey.EnableOGGeoip) {
					// The country property is set from iso_code inside the detection callback,
					// whichever way isDetectSuccess comes out.
					TechMgr.Geoip.DetectCountry((bool isDetectSuccess, string iso_code, string geoname_id, GeoipData.Names names) => {
						TechMgr.Backdoor.SetStatus("Detect Done");
						FirebaseAnalytics.SetUserProperty("country", iso_code);
					});
				}

				if (LogEnabled)
					Debug.Log("First App Open");
				// Logged each time Init's check succeeds. The parameter is the first-active date
				// formatted by ToLongDateString, so its text follows the device culture.
				FirebaseAnalytics.LogEvent("App_First_Open", "DateTime", TechMgr.Stats.db.dateTimeFirstActive.ToLongDateString());
			} 
			else {
				Debug.LogError(
					"Could not resolve all Firebase dependencies: " + dependencyStatus);
			}
		});
	}

	public void SetAnalyticsEnable(bool isEnable) {
		// Same guard as the methods below: nothing reaches Firebase until Init has stored
		// Available.
		if (dependencyStatus != DependencyStatus.Available) {
			if (LogEnabled)
				Debug.Log("Dependency status is not available");

			return;
		}
		FirebaseAnalytics.SetAnalyticsCollectionEnabled(isEnable);
	}

	public void SetCurrentScreen(string currentScreenName, string currentClassName) {
		if (dependencyStatus != DependencyStatus.Available) {
			if (LogEnabled)
				Debug.Log("Dependency status is not available");

			return;
		}
		FirebaseAnalytics.SetCurrentScreen(currentScreenName, currentClassName);
	}

	public void SetUserId(string userId) {
		if (dependencyStatus != DependencyStatus.Available) {
			if (LogEnabled)
				Debug.Log("Dependency status is not available");

			return;
		}
		FirebaseAnalytics.SetUserId(userId);		
	}

	public void SetUserProperty(string propertyName, string propertyValue) {
		if (dependencyStatus != DependencyStatus.Available) {
			if (LogEnabled)
				Debug.Log("Dependency status is not available");

			return;
		}
		FirebaseAnalytics.SetUserProperty(propertyName, propertyValue);				
	}

	public void LogEmptyEvent(string eventName) {
		if (dependencyStatus != DependencyStatus.Available) {
			if (LogEnabled)
				Debug.Log("Dependency status is not available");

			return;
		}
		FirebaseAnalytics.LogEvent(eventName);				
	}

	public void LogIntParameterEvent(string eventName, string parameterName, int parameterValue) {
		if (dependencyStatus != DependencyStatus.Available) {
			if (LogEnabled)
				Debug.Log("Dependency status is not available");

			return;
		}
		FirebaseAnalytics.LogEvent(eventName, parameterName, parameterValue);
	}

	public void LogFloatParameterEvent(string eventName, string parameterName, float parameterValue) {
		if (dependencyStatus != DependencyStatus.Available) {
			if (LogEnabled)
				Debug.Log("Dependency status is not available");

			return;
		}
		FirebaseAnalytics.LogEvent(eventName, parameterName, parameterValue);
	}

	public override void _RegisterBackdoor () {
		// Registers no buttons when either flag is off, matching the early return in Init.
		if (!OGKey.EnableAllTech || !OGKey.EnableOGGoogleAnalytics)
			return;

		TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => {
			m_logEnabled = !m_logEnabled;
		});

		TechMgr.Backdoor.AddSpacing();

		TechMgr.Backdoor.AddTitle("[ OGGoogleAnalytics ]");

		TechMgr.Backdoor.AddButton("Log Empty Event", () => {
			FirebaseAnalytics.LogEvent("Backdoor_Test");
		});

		TechMgr.Backdoor.AddButton("Set user ID", () => {
			TechMgr.NativeHelper.OpenKeyboard("Enter user ID", (text) => {
				// Null or empty keyboard input is ignored, so cancelling leaves the user ID as it
				// was.
				if (!string.IsNullOrEmpty(text))
					FirebaseAnalytics.SetUserId(text);
			});
		});

		TechMgr.Backdoor.AddButton("Set user Property", () => {
			FirebaseAnalytics.SetUserProperty("favorite_food", "rentelor");
		});
	}
}
