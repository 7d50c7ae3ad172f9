/*
 * Selects one A/B parameter set from a tuner database and exposes its global and per-stage
 * parameters through static accessors. Init parses the TunerDB JSON resource and selects a set by
 * order. When analytics is enabled it uses the order stored there; otherwise it uses order 0. A
 * backdoor can replace the database with JSON fetched from a spreadsheet cell by a coroutine, and
 * can step forward or back through the sets. Each choice is mirrored into the analytics store
 * together with its difficulty level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class OGTuner : BasePlugin, IOGTuner
{

    int tunerSelectedSetOrder = 0;

    #region Variable

    public TunerDB TunerDB { get; set; }

    public ABSet selectedABSet { get; set; }

    /// <summary>
    /// These static accessors go through TechMgr.Tuner, so a set must already be selected before
    /// they are read or written.
    /// </summary>
    public static GlobalParameters globalParam {
        get { return TechMgr.Tuner.selectedABSet.GlobalParameters; }
        set { TechMgr.Tuner.selectedABSet.GlobalParameters = value; }
    }

    public static List<StageParameters> stageParam {
        get { return TechMgr.Tuner.selectedABSet.StageParameters; }
        set { TechMgr.Tuner.selectedABSet.StageParameters = value; }
    }

    #endregion Variable

    #region Delegate

    public OGTunerDelegate OnTunerLoadedDelegate { get; set; }

    public OGTunerDelegate OnSetSwitchDelegate { get; set; }

    #endregion Delegate

    #region Init

    public override void Init ()
    {
        TextAsset t = (TextAsset)Resources.Load ("TunerDB");
        // Resources.Load returns null when no TunerDB asset exists, and this line would then
        // throw.
        TechMgr.Tuner.TunerDB = JsonUtility.FromJson<TunerDB> (t.ToString ());
        if (OGKey.EnableOGAnalytics) {
            tunerSelectedSetOrder = TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder;
        }
        // A negative stored order makes SelectSet pick a random set; an order past the end leaves
        // the selection unchanged.
        SelectSet (tunerSelectedSetOrder);

        spreadsheetId = "YOUR_SPREADSHEET_ID";
    }

    [Serializable]
    public class Spreadsheet
    {
        public string range;
        public string majorDimension;
        public string values;
    }

    public Spreadsheet spreadsheet;

    string range = "B6";
    string apiKey = "YOUR_GOOGLE_API_KEY";

    string url = String.Empty;
    string jsonStr = String.Empty;

    public void GetSheetValue ()
    {
        url = String.Format (
            "https://sheets.googleapis.com/v4/spreadsheets/{0}/values/{1}?key={2}", 
            spreadsheetId, 
            range, 
            apiKey
        );
        StartCoroutine ("GetTunerJsonFromSpreadsheet");
    }

    public string spreadsheetId { get; set; }

    IEnumerator GetTunerJsonFromSpreadsheet ()
    {
        using (WWW www = new WWW (url)) {
            yield return www;
            // Strips newlines, spaces and the double brackets around the values array so that
            // values is read as a single JSON string. Spaces inside the cell's own JSON are
            // removed as well.
            jsonStr = www.text.Replace ("\n", string.Empty).Replace (" ", string.Empty).Replace ("[[", string.Empty).Replace ("]]", string.Empty);
            spreadsheet = JsonUtility.FromJson<Spreadsheet> (jsonStr);
            TechMgr.Tuner.TunerDB = JsonUtility.FromJson<TunerDB> (spreadsheet.values);

            if (OGKey.EnableOGAnalytics) {
                // Unlike SelectSet, the stored order is used without a range check, so it must be
                // valid for the newly fetched database.
                TechMgr.Tuner.selectedABSet = TechMgr.Tuner.TunerDB.ABSet [TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder];
                TechMgr.Analytics.m_autoDb.tunerSelectedDifficultyLevel = TechMgr.Tuner.selectedABSet.difficultyLevel;
            } else {
                TechMgr.Tuner.selectedABSet = TechMgr.Tuner.TunerDB.ABSet [0];
            }

            if (TechMgr.Tuner.OnTunerLoadedDelegate != null)
                TechMgr.Tuner.OnTunerLoadedDelegate.Invoke ();
        }
    }

    #endregion Init

    #region Backdoor

    Text nowSetText;

    public override void _RegisterBackdoor ()
    {
        if (OGKey.EnableOGTuner) {
            TechMgr.Backdoor.AddTitle ("[ OGTuner ]");
            nowSetText = TechMgr.Backdoor.AddButtonAndGetText (
                "Now Set: " + TechMgr.Tuner.selectedABSet.name + ", Lv: " + TechMgr.Tuner.selectedABSet.difficultyLevel, 
                () => {
                });
            TechMgr.Backdoor.AddButton ("Get Sheet Value", GetSheetValue);
            TechMgr.Backdoor.AddButton ("Next Set", () => {
                SwitchSet (true);
                nowSetText.text = "Now Set: " + TechMgr.Tuner.selectedABSet.name + ", Lv: " + TechMgr.Tuner.selectedABSet.difficultyLevel;
            });
            TechMgr.Backdoor.AddButton ("Prev Set", () => {
                SwitchSet (false);
                nowSetText.text = "Now Set: " + TechMgr.Tuner.selectedABSet.name + ", Lv: " + TechMgr.Tuner.selectedABSet.difficultyLevel;
            });
        }
    }

    static OGBackdoorPanelScript.OnClickEvent bdd;

    #endregion Backdoor

    #region Function

    public void SelectSet (int setOrder)
    {

        if (setOrder >= TechMgr.Tuner.TunerDB.ABSet.Count) {
            Debug.Log ("SelectSet : Out of range.");
            return;
        }

        // The upper-bound check runs first, so a negative order becomes a random index in [0,
        // Count).
        if (setOrder < 0) {
            setOrder = UnityEngine.Random.Range (0, TechMgr.Tuner.TunerDB.ABSet.Count);
        }

        TechMgr.Tuner.selectedABSet = TechMgr.Tuner.TunerDB.ABSet [setOrder];

        if (OGKey.EnableOGAnalytics) {
            TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder = setOrder;
            TechMgr.Analytics.m_autoDb.tunerSelectedDifficultyLevel = TechMgr.Tuner.selectedABSet.difficultyLevel;
        }
        tunerSelectedSetOrder = setOrder;
    }

    public void SwitchSet (bool isNext)
    {
        // When analytics is enabled, its stored order overrides the local one as the starting
        // point.
        if (OGKey.EnableOGAnalytics) {
            tunerSelectedSetOrder = TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder;
        }

        // Wraps around at both ends, e.g. with 3 sets, Next from 2 goes to 0 and Prev from 0 goes
        // to 2.
        if (isNext) {
            if (tunerSelectedSetOrder < TechMgr.Tuner.TunerDB.ABSet.Count - 1)
                tunerSelectedSetOrder++;
            else
                tunerSelectedSetOrder = 0;
        } else {
            if (tunerSelectedSetOrder >= 1)
                tunerSelectedSetOrder--;
            else
                tunerSelectedSetOrder = (sbyte)(TechMgr.Tuner.TunerDB.ABSet.Count - 1);
        }
        TechMgr.Tuner.selectedABSet = TechMgr.Tuner.TunerDB.ABSet [tunerSelectedSetOrder];

        if (OGKey.EnableOGAnalytics) {
            TechMgr.Analytics.m_autoDb.tunerSelectedDifficultyLevel = TechMgr.Tuner.selectedABSet.difficultyLevel;
            TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder = tunerSelectedSetOrder;
        }
        // Only switches notify listeners; SelectSet does not invoke this delegate.
        if (OnSetSwitchDelegate != null)
            OnSetSwitchDelegate.Invoke ();
    }

    #endregion Function

}
