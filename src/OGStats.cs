/*
 * Tracks persistent usage statistics for the app and drives an on-screen FPS and memory overlay.
 * Init loads the OGStatsDb model from the datastore and updates the install-day count, version
 * list, session count and user GUID. It then starts a per-frame coroutine that adds unscaled frame
 * time to both the stored total and the current session, fires second and minute callbacks, and
 * saves the model on each new minute. Pause and resume events reset the session timer and count
 * active days, and a one-time sampling roll is tied to the remote config refresh. Backdoor buttons
 * toggle the OGStatsOnGUI component, which reads its visibility flags back through TechMgr.Stats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class OGStats : BasePlugin, IOGStats
{
    /// <summary>
    /// Set only at the end of Init; pause events that arrive before then are ignored so they never
    /// touch a null _db.
    /// </summary>
    bool m_isInit = false;

    OGStatsDb _db;

    /// <summary>
    /// Not persisted; reset to zero on every resume, so it measures time since the last unpause or
    /// since startup.
    /// </summary>
    float sessionTimeInSeconds;

    bool isAppPaused;

    public override void Init ()
    {
        _db = TechMgr.Datastore.GetModel<OGStatsDb> ();
        // Counts whole UTC calendar days, not elapsed hours, e.g. first active at 23:59 and now
        // 00:01 the next day gives 1.
        _db.numOfDaysInstalled = (DateTime.UtcNow.Date - _db.dateTimeFirstActive.Date).Days;
        if (_db.numOfDaysActive < 0)
            _db.numOfDaysActive = 0;
        // Keeps a comma-separated list of the app versions seen; the membership test is a
        // substring check on the joined string.
        if (String.IsNullOrEmpty (_db.appVersionsOpened))
            _db.appVersionsOpened = OGKey.AppVersion;
        else if (!_db.appVersionsOpened.Contains (OGKey.AppVersion))
            _db.appVersionsOpened += "," + OGKey.AppVersion;
        // Every Init counts as a session; resuming from pause does not increment this.
        _db.numOfSessions++;
        if (string.IsNullOrEmpty (_db.userGuid))
            _db.userGuid = System.Guid.NewGuid ().ToString ();

        m_isInit = true;
        // The coroutine reads _db, which is why it starts only after the model is loaded.
        StartCoroutine ("TimerEnumerator");

        Application.targetFrameRate = OGKey.GameFps;

        // Ensures the overlay component exists and starts it hidden; ShowFPS and ShowMemory enable
        // it later.
        if (gameObject.GetComponent<OGStatsOnGUI> () == null) {
            gameObject.AddComponent (typeof(OGStatsOnGUI));
        }
        gameObject.GetComponent<OGStatsOnGUI> ().enabled = false;

        // Removing before adding prevents a double subscription if Init runs again; users whose
        // roll is already saved are not subscribed at all.
        TechMgr.Remote.onRemoteConfigRefreshedDelegate -= OGStats_onRemoteConfigRefreshedDelegate;
        if (!_db.isUserAlreadyBeSampled)
            TechMgr.Remote.onRemoteConfigRefreshedDelegate += OGStats_onRemoteConfigRefreshedDelegate;
    }

    /// <summary>
    /// Runs once per frame. Unscaled delta time keeps the counters running when Time.timeScale is
    /// changed, for example to pause gameplay.
    /// </summary>
    IEnumerator TimerEnumerator ()
    {
        while (true) {
            if (_db != null) {
                _db.appTimeInSeconds += Time.unscaledDeltaTime;
                sessionTimeInSeconds += Time.unscaledDeltaTime;

                // The last fired second and minute are kept in the model, so after a restart
                // callbacks continue from the saved total instead of firing again from zero. At
                // most one callback of each kind fires per frame, even if the floored total jumps
                // by several.
                if (AccumAppTimeInSeconds > TechMgr.Stats.db.lastCallbackSecond) {
                    TechMgr.Stats.db.lastCallbackSecond = AccumAppTimeInSeconds;
                    if (onEverySecondDelegate != null)
                        onEverySecondDelegate (AccumAppTimeInSeconds);
                }

                if (AccumAppTimeInMinutes > TechMgr.Stats.db.lastCallbackMinute) {
                    TechMgr.Stats.db.lastCallbackMinute = AccumAppTimeInMinutes;
                    if (onEveryMinuteDelegate != null)
                        onEveryMinuteDelegate (AccumAppTimeInMinutes);
                    // This is the periodic save, once per accumulated minute; time gathered since
                    // the last save is only in memory.
                    TechMgr.Datastore.SaveModelToDisk<OGStatsDb> ();
                }
            }
            yield return null;
        }
    }

    public void PrintStats ()
    {
        // Dumps the derived totals followed by the whole model serialized to XML.
        Debug.LogFormat (
            "Printing OGStats..." 
            + "\n\n========== OGSTATS - APP STATS ==========" 
            + "\n\naccumAppTimeInSeconds=[ " + Mathf.FloorToInt (_db.appTimeInSeconds) + " seconds ]" 
            + "\naccumAppTimeInMinutes=[ " + (_db.accumAppTimeInMinutes) + " minutes ]" 
            + "\nnumOfDaysInstalled=[ " + _db.numOfDaysInstalled + " days ]" 
            + "\nnumOfDaysActive=[ " + _db.numOfDaysActive + " days ]"
            + "\n\n========== OGSTATS - Game Stats ========== \n\n"
            + OGTechUtil.ConvertObjectToXmlString<OGStatsDb> (_db)
            + "\n\n\n");
        TechMgr.Backdoor.SetStatus ("OGStats printed on log. See log.");
    }

    public void OGStats_onRemoteConfigRefreshedDelegate (bool isNewVersion)
    {
        // Uniform roll in [0, 100] compared against the remote probability as a percentage, e.g. a
        // probability of 20 puts the user in the sample when the roll is below 20.
        float samplingNumber = UnityEngine.Random.Range (0f, 100f);
        // isUserInSampleRange is only ever set to true here, never cleared.
        if (samplingNumber < TechMgr.Remote.Config.OGAnalyticsSamplingProbability)
            _db.isUserInSampleRange = true;
        if (OGKey.EnableTechLogs) {
            Debug.Log ("samplingNumber : " + samplingNumber
                + "\nOGAnalyticsSamplingProbability : " + TechMgr.Remote.Config.OGAnalyticsSamplingProbability
                + "\nisSamplingUserWhenFullLaunch : " + _db.isUserInSampleRange);
        }
        // Marking and saving at once makes the roll stick across launches, because Init checks
        // this flag before subscribing.
        _db.isUserAlreadyBeSampled = true;
        TechMgr.Datastore.SaveModelToDisk<OGStatsDb> ();
        // Unsubscribing limits this to one roll per Init, even if the config refreshes again. The
        // next launch's Init subscribes again only while no roll has been saved.
        TechMgr.Remote.onRemoteConfigRefreshedDelegate -= OGStats_onRemoteConfigRefreshedDelegate;
    }

    #region Interface

    public OGStatsDb db { get { return _db; } }

    public float AppTimeInSeconds { get { return _db.appTimeInSeconds; } }

    public int CurrentSessionTimeInSeconds { get { return Mathf.FloorToInt (sessionTimeInSeconds); } }

    public int CurrentSessionTimeInMinutes { get { return Mathf.FloorToInt (sessionTimeInSeconds / 60); } }

    /// <summary>
    /// Whole seconds across all sessions, e.g. 125.7 stored seconds gives 125 here and 2 from
    /// AccumAppTimeInMinutes.
    /// </summary>
    public int AccumAppTimeInSeconds { get { return Mathf.FloorToInt (_db.appTimeInSeconds); } }

    public int AccumAppTimeInMinutes { get { return Mathf.FloorToInt (_db.appTimeInSeconds / 60); } }

    public OnEverySecondDelegate onEverySecondDelegate { get; set; }

    public OnEveryMinuteDelegate onEveryMinuteDelegate { get; set; }

    #endregion Interface

    #region Handler

    public override void _OnApplicationPause (bool pauseStatus)
    {
        if (!m_isInit)
            return;
        isAppPaused = pauseStatus;
        // On resume the session timer restarts, and if today's UTC date is later than the date
        // stamped at the last pause, one active day is added; several days away still count as
        // one.
        if (isAppPaused == false) {
            sessionTimeInSeconds = 0;
            if (_db != null) {
                if (DateTime.UtcNow.Date > _db.dateTimeLastActive.Date) {
                    _db.numOfDaysActive++;
                }
            }
        } else {
            // Only pauses stamp the last-active time, so the stamp otherwise keeps the value it
            // had when the model was created or last paused.
            if (_db != null)
                _db.dateTimeLastActive = System.DateTime.UtcNow;
        }
    }

    #endregion Handler 

    #region Backdoor

    public void _PrintOGkey ()
    {
        Debug.Log (OGKeyUtil.PrintOGKey ());
        TechMgr.Backdoor.SetStatus ("OG Constants printed on log. See log.");
    }

    public override void _RegisterBackdoor ()
    {
        TechMgr.Backdoor.AddTitle ("[ OGStats ]");
        TechMgr.Backdoor.AddButton ("Enable/Disable Logs", () => {
            m_logEnabled = !m_logEnabled;
            TechMgr.Backdoor.SetStatus ("Stats Log Enabled = " + m_logEnabled);
        });
        TechMgr.Backdoor.AddButton ("Print OGKey", _PrintOGkey);
        TechMgr.Backdoor.AddButton ("Print OGStats", PrintStats);
        TechMgr.Backdoor.AddSpacing ();
        TechMgr.Backdoor.AddButton ("Show/Hide FPS", ShowFPS);
        TechMgr.Backdoor.AddButton ("Show/Hide Memory", ShowMemory);
        TechMgr.Backdoor.AddButton ("Change Color", ChangeColor);
    }

    public bool canShowMemory;
    public bool canShowFps;

    /// <summary>
    /// Resetting the shared timestamp makes the first FPS sample cover only the time since the
    /// toggle.
    /// </summary>
    public void ShowFPS ()
    {
        OGStatsOnGUI.m_LastUpdateShowTime = Time.realtimeSinceStartup;
        canShowFps = !canShowFps;
        // The overlay stays enabled while either display is on.
        gameObject.GetComponent<OGStatsOnGUI> ().enabled = canShowFps || canShowMemory;
    }

    public void ShowMemory ()
    {
        // Memory sampling is scheduled once per second only on Android devices outside the editor.
        // Elsewhere only the flag changes and Refresh never runs, so the Mono and Unity figures
        // keep their last values, zero at first.
        if (!OGPlatform.IsEditor && OGPlatform.IsAndroid) {
            if (!canShowMemory) {
                GetComponent<OGStatsOnGUI> ().InvokeRepeating ("Refresh", 0, 1);
            } else {
                GetComponent<OGStatsOnGUI> ().CancelInvoke ("Refresh");
            }
        }
        canShowMemory = !canShowMemory;
        gameObject.GetComponent<OGStatsOnGUI> ().enabled = canShowFps || canShowMemory;
    }

    public void ChangeColor ()
    {
        // Toggles between black and white; any color other than black switches to black.
        OGStatsOnGUI.guiStyle.normal.textColor = OGStatsOnGUI.guiStyle.normal.textColor == Color.black ? Color.white : Color.black;
    }

    #endregion Backdoor
}

public class OGStatsOnGUI : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; the font scales with screen width, e.g. a width of 1080 gives
    /// integer size 27.
    /// </summary>
    static public GUIStyle guiStyle = new GUIStyle ();

    void Start ()
    {
        guiStyle.fontSize = Screen.width / 40;
    }

    /// <summary>
    /// Static so that OGStats.ShowFPS can restart the sampling window.
    /// </summary>
    static public float m_LastUpdateShowTime = 0f;
    int m_FrameUpdate = 0;
    float m_FPS = 0;
    float m_UpdateShowDeltaTime = 0.1f;

    /// <summary>
    /// Counts frames and, once at least 0.1 s of real time has passed, turns them into a rate, e.g.
    /// 6 frames over 0.1 s gives 60 FPS.
    /// </summary>
    void Update ()
    {
        if (TechMgr.Stats.canShowFps) {
            ++m_FrameUpdate;

            if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime) {
                m_FPS = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
                m_FrameUpdate = 0;
                m_LastUpdateShowTime = Time.realtimeSinceStartup;
            }
        }
    }

    public static float MonoMemUsage = 0;
    public static float UnityMemUsage = 0;

    void OnGUI ()
    {
        if (TechMgr.Stats.canShowFps) {
            GUILayout.Label ("FPS: " + m_FPS.ToString ("00.0") + "\n", guiStyle);
        }

        if (TechMgr.Stats.canShowMemory) {
            if (!OGPlatform.IsEditor && OGPlatform.IsAndroid) {
                // /proc/meminfo reports kB, and the values are divided by 1000 to show MB. The
                // four labels show the total, the Active figure as used memory, their difference
                // as free memory, and the usage percentage.
                GUILayout.Label ("全部記憶體：" + RamInfo.memtotal / 1000 + " MB", guiStyle);
                GUILayout.Label ("已用記憶體：" + RamInfo.active / 1000 + " MB", guiStyle);
                GUILayout.Label ("可用記憶體：" + (RamInfo.memtotal - RamInfo.active) / 1000 + " MB", guiStyle);
                GUILayout.Label ("記憶體使用率：" + ((float)RamInfo.active / (float)RamInfo.memtotal * 100).ToString ("0.0") + " %", guiStyle);
            }
            GUILayout.Label ("\nMemory Usage :", guiStyle);
            GUILayout.Label (" - Mono : " + string.Format ("{0:0.00}", MonoMemUsage) + " MB", guiStyle);
            GUILayout.Label (" - Unity : " + string.Format ("{0:0.00}", UnityMemUsage) + " MB", guiStyle);
        }
    }

    public void Refresh ()
    {
        // GC.GetTotalMemory(true) forces a collection before measuring, so each once-per-second
        // refresh also runs a garbage collection.
        MonoMemUsage = GC.GetTotalMemory (true) / (1024f * 1024);
        UnityMemUsage = UnityEngine.Profiling.Profiler.usedHeapSizeLong / (1024f * 1024);

        RamInfo.Update ();
    }

    public class RamInfo
    {
        static public int memtotal;
        static public int active;

        static public readonly string dataPath = "/proc/meminfo";

        static public string[] GetMemInfoArray ()
        {
            return File.ReadAllLines (dataPath);
        }

        /// <summary>
        /// Scans every line and keeps the last MemTotal and Active values. The key is the first
        /// space-separated token lowercased, so "Active:" matches but "Active(anon):" does not.
        /// </summary>
        static public int Update ()
        {

            string[] list = GetMemInfoArray ();

            foreach (var item in list) {

                string _name = item.Split (' ') [0].ToLower ();

                if (_name == "memtotal:") {

                    memtotal = GetNumber (item);

                } else if (_name == "active:") {

                    active = GetNumber (item);
                }
            }

            return -1;
        }

        static public int GetNumber (string data)
        {
            // Takes the first run of digits in the line, e.g. "MemTotal: 3867000 kB" yields
            // 3867000; int.Parse throws if the line has no digits.
            return int.Parse (new System.Text.RegularExpressions.Regex (@"\d+").Match (data).Value);
        }
    }
}

public class OGStatsDb
{

    public float appTimeInSeconds = 0;
    public bool hasOpenedBackdoor = false;
    public int currSessionTimeInSeconds = 0;
    public int numOfSessions = 0;
    public int numOfDaysInstalled = 0;
    /// <summary>
    /// Maps the raw day count onto the fixed steps from 0 to 180 through
    /// OGTechUtil.RoundUpToNearestNumber.
    /// </summary>
    public int numOfDaysInstalledRounded {
        get {
            return OGTechUtil.RoundUpToNearestNumber ((float)numOfDaysInstalled, new int[] {
                0, 1, 3, 5, 10, 15, 20, 25, 30, 60, 90, 180
            });
        }
    }

    public int numOfDaysActive = 0;
    public int numOfDaysActiveRounded {
        get {
            return OGTechUtil.RoundUpToNearestNumber ((float)numOfDaysActive, new int[] {
                0, 1, 3, 5, 10, 15, 20, 25, 30, 60, 90, 180
            });
        }
    }

    public string appVersionsOpened = String.Empty;

    public string userGuid = String.Empty;

    /// <summary>
    /// Defaults to creation time, so a freshly created model counts installed days from its first
    /// Init.
    /// </summary>
    public DateTime dateTimeFirstActive = DateTime.UtcNow;

    public DateTime dateTimeLastActive = DateTime.UtcNow;

    public int accumAppTimeInMinutes { get { return Mathf.FloorToInt (appTimeInSeconds / 60); } }

    public int accumAppTimeInMinutesRounded {
        get {
            return OGTechUtil.RoundUpToNearestNumber ((float)accumAppTimeInMinutes, new int[] {
                0, 1, 3, 5, 10, 20, 30, 60, 120, 300, 600, 1800
            });
        }
    }

    public bool isUserAlreadyBeSampled = false;

    public bool isUserInSampleRange = false;

    public int RateUsShowCount;

    public int RateUsLastShowTimeInSecond;

    /// <summary>
    /// Starting at -1 makes the callbacks fire for second 0 and minute 0 on a fresh model.
    /// </summary>
    public long lastCallbackMinute = -1;

    public long lastCallbackSecond = -1;
}
