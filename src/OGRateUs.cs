/*
 * Runs an in-app rate-us flow built on native alerts. A prompt is chosen from the remote mode
 * (Incent, NonIncent or Non5Star) and the in-review flag; the user's answer leads to the store or
 * tutorial, or to a feedback question whose typed text is posted to a server. The long Init must
 * run first: it fills the alert texts, loads the persisted OGRateUsDb counters and creates the
 * tutorial object, and most later paths read those fields. Prompts add analytics RateUsData
 * entries, and later callbacks mark the last element of that list. Pending feedback and a pending
 * thank-you stay in db until the app resumes, when both are retried. Most public entry points
 * return early when EnableAllTech or EnableOGRateUs is false.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class OGRateUs : BasePlugin, IOGRateUs {
    const string OGRateUsShowTimingIdentifier = "OGRateUsShowTimingId";
    const string OGRateUsInReviewShowTimingIdentifier = "OGRateUsInReviewShowTimingId";
    
    /// <summary>
    /// OnKeyboardDone compares the typed text with this prefill, so feedback that leaves it
    /// unchanged is not sent.
    /// </summary>
    const string FeedbackPrefillMessage = "This game should've ...";
    /// <summary>
    /// Every call in this class passes true for both arguments, whichever button was pressed.
    /// </summary>
    public delegate void OnRateUsAlertClosedDelegate (bool isYes, bool isIncent);
    public delegate void OnRateUsAlertShownDelegate ();
    public delegate void OnRateUsTutorialClosedDelegate ();

    public OnRateUsAlertShownDelegate onRateUsAlertShownDelegate { get; set;}
    public OnRateUsAlertClosedDelegate onRateUsAlertClosedDelegate { get; set;}
    public OnRateUsTutorialClosedDelegate onRateUsTutorialClosedDelegate { get; set;}

    /// <summary>
    /// Holds the instantiated copy of the tutorial prefab, parented under this component.
    /// </summary>
    GameObject tutorialPrefab;
    /// <summary>
    /// Found among the children of the instantiated prefab. ShowTutorial and the backdoor tutorial
    /// buttons use it, so they rely on Init having found it.
    /// </summary>
    OGRateUsTutorialController tutorialController;
    
    string sku;
    string serverApiPath;

    string iOSAppId;
    string androidPackageName;
    string askTitleNon5Star;
    string askMessageNon5Star;
    string thankTitleInNon5Star;
    string thankMessageNon5Star;

    string askTitleNonIncent;
    string askMessageNonIncent;
    string thankTitleNonIncent;
    string thankMessageNonIncent;

    string askTitleIncent;
    string askMessageIncent;
    string thankTitleIncent;
    string thankMessageIncent;
    /// <summary>
    /// Set by ShowRateUsByCondition. It is read later by the alert callback and by the thank-you
    /// coroutine to choose the incent or non-incent branch.
    /// </summary>
    bool isIncent;

    /// <summary>
    /// Stays null until Init runs. SayThankYouOnAppResumeCoroutine and SendPendingFeedbackCoroutine
    /// check for null and exit while it is null.
    /// </summary>
    OGRateUsDb db;
    /// <summary>
    /// LoadDb raises a stored model below this version up to it.
    /// </summary>
    const int OGRateUsAppDsVersion = 1;

    /// <summary>
    /// Stops SendPendingFeedbackCoroutine from running twice at once. A second start while a post
    /// is in flight exits at once.
    /// </summary>
    bool isPerformingPost = false;
    /// <summary>
    /// With the default of 1, the feedback question follows a declined rate prompt once at most,
    /// because ShowAlertToFeedback raises numOfFeedbackPrompt to 1.
    /// </summary>
    int maxNumOfFeedbackPrompt = 1;

    public OGRateUs ()
    {
        
    }

    /// <summary>
    /// Builds the arguments for the long Init from OGKey and remote config. The four incent strings
    /// are formatted with the remote coin count, so a {0} in them becomes that number.
    /// </summary>
    public override void Init() 
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs) {
            if (m_logEnabled) {
                Debug.Log ("[OGRateUs] Init :: EnableAllTech or EnableOGRateUs == false");
            }
            return;
        }

        Init (OGKey.Sku, OGKey.IOSAppID, OGKey.AndroidPackageName, OGKey.OGServerApiPath, 
            TechMgr.Remote.Config.OGRateUsMaxNumOfFeedbackPrompt, 
            string.Format(OGKey .OGRateUsAskTitleIncent, TechMgr.Remote.Config.OGRateUsIncentCoins),
            string.Format(OGKey.OGRateUsAskMessageIncent, TechMgr.Remote.Config.OGRateUsIncentCoins),
            string.Format(OGKey.OGRateUsThankTitleIncent, TechMgr.Remote.Config.OGRateUsIncentCoins),
            string.Format(OGKey.OGRateUsThankMessageIncent, TechMgr.Remote.Config.OGRateUsIncentCoins),
            OGKey.OGRateUsAskTitleNonIncent, OGKey.OGRateUsAskMessageNonIncent, OGKey.OGRateUsThankTitleNonIncent, OGKey.OGRateUsThankMessageNonIncent,
            OGKey.OGRateUsAskTitleNon5Star, OGKey.OGRateUsAskMessageNon5Star, OGKey.OGRateUsThankTitleNon5Star, OGKey.OGRateUsThankMessageNon5Star);
    }

    /**
     * @brief Don't need to call this method if you call Init() at first.
     */
    public void Init (string sku, 
        string appleAppId, string androidPackageName,
        string serverApiPath,
        int maxNumOfFeedbackPrompt,
        string askTitleIncent, string askMessageIncent, string thankTitleIncent, string thankMessageIncent, 
        string askTitleNonIncent, string askMessageNonIncent, string thankTitleNonIncent, string thankMessageNonIncent, 
        string askTitleNon5Star, string askMessageNon5Star, string thankTitleNon5Star, string thankMessageNon5Star) 
    {
        // Fields are filled before LoadDb and the tutorial setup. Later callbacks only read these
        // fields, so calling this again replaces the texts but keeps the existing tutorial.
        this.sku = sku;

        this.iOSAppId = appleAppId;
        this.androidPackageName = androidPackageName;
        this.serverApiPath = serverApiPath;
        this.maxNumOfFeedbackPrompt = maxNumOfFeedbackPrompt;

        this.askTitleIncent = askTitleIncent;
        this.askMessageIncent = askMessageIncent;
        this.thankTitleIncent = thankTitleIncent;
        this.thankMessageIncent = thankMessageIncent;

        this.askTitleNonIncent = askTitleNonIncent;
        this.askMessageNonIncent = askMessageNonIncent;
        this.thankTitleNonIncent = thankTitleNonIncent;
        this.thankMessageNonIncent = thankMessageNonIncent;

        this.askTitleNon5Star = askTitleNon5Star;
        this.askMessageNon5Star = askMessageNon5Star;
        this.thankTitleInNon5Star = thankTitleNon5Star;
        this.thankMessageNon5Star = thankMessageNon5Star;

		// The database must exist before the coroutine below runs, because that coroutine exits
		// while db is null.
		db = LoadDb();

        // The tutorial is created only on the first call. A second Init finds tutorialController
        // already set and skips this block.
        if (tutorialController == null) {
            GameObject tutorialPrefab = Resources.Load<GameObject>("OGRateUsTutorialPrefab");
            this.tutorialPrefab = GameObject.Instantiate<GameObject>(tutorialPrefab);
            // Passing false for worldPositionStays keeps the prefab's local transform values under
            // the new parent.
            this.tutorialPrefab.transform.SetParent(this.transform, false);
            this.tutorialPrefab.SetActive(true);

            tutorialController = this.tutorialPrefab.GetComponentInChildren <OGRateUsTutorialController>();
        }

        if (this.tutorialController == null) {
            Debug.LogError("[OGRateUs] Failed to initialize Tutorial Script. (this.tutorialScript==null)");
        } 
        else 
        {
            if (this.m_logEnabled) {
                Debug.Log("[OGRateUs] Init successful!\n(TutorialScript initialized too)\n\n");
            }
        }

        // Sends feedback left pending from an earlier session, for example one whose post failed.
        StartCoroutine(SendPendingFeedbackCoroutine());
    }

    /// <summary>
    /// Shows a prompt straight away, with no timing check. Compare ShowRateUsIfConditionOk.
    /// </summary>
    public void ShowRateUs()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs) {
            if (m_logEnabled) {
                Debug.Log ("[OGRateUs] ShowRateUs :: EnableAllTech or EnableOGRateUs == false");
            }
            return;
        }
        
        ShowRateUsByMode(TechMgr.Remote.Config.OGRateUsMode);
    }

    /// <summary>
    /// Shows at most one prompt per list entry. Entry i is the number of minutes of app time that
    /// must pass after the previous show before show number i+1 may happen.
    /// </summary>
    public void ShowRateUsIfConditionOk(List<int> showInAppTimeMinuteList)
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs) {
            if (m_logEnabled) {
                Debug.Log ("[OGRateUs] ShowRateUs :: EnableAllTech or EnableOGRateUs == false");
            }
            return;
        }

        {
            if (showInAppTimeMinuteList == null)
            {
                // A null or empty list falls back to the schedule of 8, 16 and 24 minutes.
                showInAppTimeMinuteList = new List<int>() { 8, 16, 24 };
            }
            else
            {
                if(showInAppTimeMinuteList.Count < 1)
                {
                    showInAppTimeMinuteList = new List<int>() { 8, 16, 24 };
                }
            }

            // Once the show count reaches the list length, no more prompts are shown. With three
            // entries, the fourth call that passes the guard returns here.
            if (showInAppTimeMinuteList.Count <= TechMgr.Stats.db.RateUsShowCount)
            {
                return;
            }

            // Example: with a count of 0 and a last show time of 0, entry 8 needs AppTimeInSeconds
            // ≥ 480. If the prompt was shown at 500, the next one needs 16*60+500 = 1460.
            if (showInAppTimeMinuteList[TechMgr.Stats.db.RateUsShowCount] * 60 + TechMgr.Stats.db.RateUsLastShowTimeInSecond > TechMgr.Stats.AppTimeInSeconds)
            {
                return;
            }
            
            // Both counters move forward before the mode is applied. A mode that shows nothing, or
            // an incent user who already rated, still uses up this slot.
            TechMgr.Stats.db.RateUsLastShowTimeInSecond = (int)TechMgr.Stats.AppTimeInSeconds;
            TechMgr.Stats.db.RateUsShowCount++;
            ShowRateUsByMode(TechMgr.Remote.Config.OGRateUsMode);
        }
        
    }

    /// <summary>
    /// Mode strings are compared exactly. Any other value shows nothing and records nothing.
    /// </summary>
    void ShowRateUsByMode(string mode)
    {
        if (mode == "Incent")
        {
            // An incent prompt is offered only until the user has once pressed the rate button on
            // one outside review.
            if (db.incentRatedCount > 0)
            {
                if (m_logEnabled)
                {
                    Debug.Log("[OGRateUs] ShowRateUsSystemPrompt :: Not prompting. "
                              + "Reason: [ User has received incent reward before. ]");
                }
                return;
            }
            ShowRateUsByCondition(true, TechMgr.Remote.Config.InReview);
        }
        else if (mode == "NonIncent")
        {
            // Outside review, ShowRateUsByCondition adds the NonIncent analytics entry itself.
            ShowRateUsByCondition(false, TechMgr.Remote.Config.InReview);
            // Only the in-review path has not added an analytics entry for this prompt yet.
            if (TechMgr.Remote.Config.InReview)
            TechMgr.Analytics.m_autoDb.RateUsDataList.Add(new AnalyticsAutoDB.RateUsData()
            {
                RateUsMode = "NonIncent"
            });
        }
        else if (mode == "Non5Star")
        {
            // Non5Star always takes the in-review alert path, whatever InReview says.
            ShowRateUsByCondition(false, true);
            TechMgr.Analytics.m_autoDb.RateUsDataList.Add(new AnalyticsAutoDB.RateUsData()
            {
                RateUsMode = "Non5Star"
            });
        }
    }
    
    IEnumerator ShowAlertToFeedbackCoroutine ()
    {
        // The feedback alert opens 0.2 s after the rate alert's callback, not from inside it.
        yield return new WaitForSeconds(0.2f);
        ShowAlertToFeedback();
        
    }
    public void ShowAlertToFeedback()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs) {
            return;
        }

        // Counted before the alert is shown, so the limit in OnRateUsAlertDismissed counts prompts
        // shown, not answers.
        db.numOfFeedbackPrompt++;
        // The buttons map to the indices checked in OnFeedbackAlertDismissed: index 1 ("Yes!")
        // opens the keyboard.
        TechMgr.NativeHelper.ShowAlert("Help us improve?", 
                                   "Is there anything we can do to make this game more fun?", 
                                   "No", "Yes!", OnFeedbackAlertDismissed);
    }
    public void ShowIOSReviewPageDirectly(string appID)
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs) {
            if (m_logEnabled) {
                Debug.Log ("[OGRateUs] ShowRateUs :: EnableAllTech or EnableOGRateUs == false");
            }
            return;
        }
        
        // Builds the store URL from the given ID and asks the store to open its write-review
        // action.
        Application.OpenURL( string.Format("itms-apps://itunes.apple.com/app/id{0}?action=write-review", appID));
    }

    /// <summary>
    /// isInReview picks the Non5Star texts and an inline callback. Otherwise the incent or
    /// non-incent texts are shown and the answer goes to OnRateUsAlertDismissed, and the prompt
    /// counters are saved.
    /// </summary>
    void ShowRateUsByCondition (bool isIncent, bool isInReview)
    {
        // Stored for the callbacks, which run after this method has returned.
        this.isIncent = isIncent;
        // The shown delegate fires before the alert is requested, on both paths.
        if(onRateUsAlertShownDelegate != null)
        {
            if (LogEnabled)
            {
                Debug.Log("<<<<< [CALLBACK OGRateUs] OnRateUsTutorialShown called - Shown");
            }
            onRateUsAlertShownDelegate();
        }
        if (isInReview)
        {
            // In review, no prompt counters change and nothing is saved to disk. Only a positive
            // answer adds an analytics entry here.
            TechMgr.NativeHelper.ShowAlert(askTitleNon5Star, askMessageNon5Star,
                "Later", "Rate Us!", (buttonidx) => {
                    // The entry is added before __OpenAppStore, because that method marks the last
                    // element of the list and needs at least one.
                    if (buttonidx == 1)
                    {
                        TechMgr.Analytics.m_autoDb.RateUsDataList.Add(new AnalyticsAutoDB.RateUsData()
                        {
                            RateUsMode = "Non5Star",
                            IsPositiveButtonClicked = true,
                            IsGoToStore = true
                        });
                        __OpenAppStore();
                        if (onRateUsAlertClosedDelegate != null)
                        {
                            onRateUsAlertClosedDelegate(true, true);
                        }
                    }
                    else
                    {
                        // Declining still reports (true, true) to the closed delegate.
                        if (onRateUsAlertClosedDelegate != null)
                        {
                            onRateUsAlertClosedDelegate(true, true);
                        }
                    }
                });
        }
        else
        {
            // The analytics entry is added before the alert so that OnRateUsAlertDismissed, which
            // marks the last entry, finds this one.
            if (isIncent)
            {
                TechMgr.Analytics.m_autoDb.RateUsDataList.Add(new AnalyticsAutoDB.RateUsData()
                {
                    RateUsMode = "Incent"
                });
                TechMgr.NativeHelper.ShowAlert(askTitleIncent, askMessageIncent,
                   "No", "Rate Us 5★", OnRateUsAlertDismissed);
                db.incentPromptedCount++;
                // Times are stored as whole seconds of accumulated app time, cast to int.
                db.incentLastPromptedAppTimeSeconds = (int)TechMgr.Stats.AccumAppTimeInSeconds;
            }
            else
            {
                TechMgr.Analytics.m_autoDb.RateUsDataList.Add(new AnalyticsAutoDB.RateUsData()
                {
                    RateUsMode = "NonIncent"
                });
                TechMgr.NativeHelper.ShowAlert(askTitleNonIncent, askMessageNonIncent,
                   "No", "Rate Us 5★", OnRateUsAlertDismissed);
                db.nonincentPromptedCount++;
                db.nonincentLastPromptedAppTimeSeconds = (int)TechMgr.Stats.AccumAppTimeInSeconds;
            }
            // Saves the prompt counters at once, so they survive even if the alert is never
            // answered.
            TechMgr.Datastore.SaveModelToDisk<OGRateUsDb>();
        }
    }
    
    void ShowTutorial()
    {
        tutorialController.ShowAnimation();
    }
    /// <summary>
    /// Does not log or set analytics when the features are disabled. Otherwise the tutorial-closed
    /// delegate runs before the store opens.
    /// </summary>
    public void __OpenAppStore()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs) {
            return;
        }

        if (onRateUsTutorialClosedDelegate != null)
        {
            if (LogEnabled)
            {
                Debug.Log("<<<<< [CALLBACK OGRateUs] OnRateUsTutorialClosed called - Closed");
            }
            onRateUsTutorialClosedDelegate();
        }
        // Indexes Count - 1, so at least one RateUsData entry must exist before this call.
        TechMgr.Analytics.m_autoDb.RateUsDataList[TechMgr.Analytics.m_autoDb.RateUsDataList.Count - 1].IsGoToStore = true;
        TechMgr.NativeHelper.OpenDeviceAppStore(iOSAppId, androidPackageName);
        if (this.m_logEnabled) {
            Debug.LogFormat("[OGRateUs] Opening App Store: appleAppId=[ {0} ], androidPackageName=[ {1} ]", iOSAppId, androidPackageName);
        }

    }

    /// <summary>
    /// Index 0 is the decline button of the incent and non-incent alerts. Any other index counts as
    /// agreeing to rate.
    /// </summary>
    void OnRateUsAlertDismissed (int buttonIndex)
    {
        if (buttonIndex == 0) {
            // The feedback question follows only while fewer than maxNumOfFeedbackPrompt have been
            // shown and no feedback has ever been posted. Otherwise the flow ends with the closed
            // delegate.
            if (db.numOfFeedbackPrompt < maxNumOfFeedbackPrompt && db.numOfFeedback == 0) {
                StartCoroutine(ShowAlertToFeedbackCoroutine());
            } else {
                Debug.Log ("Cancel");
                if (onRateUsAlertClosedDelegate != null)
                {
                    onRateUsAlertClosedDelegate(true, true);
                }
            }
        } else {
            // On this path the closed delegate is not called here. It runs from the thank-you
            // alert shown on the next app resume.
            ShowTutorial();
            TechMgr.Analytics.m_autoDb.RateUsDataList[TechMgr.Analytics.m_autoDb.RateUsDataList.Count - 1].IsPositiveButtonClicked = true;
            // Read by SayThankYouOnAppResumeCoroutine, which clears it and shows the thank-you
            // alert.
            db.isPendingThankYou = true;
            // While in review, a positive answer on an incent prompt is counted as non-incent.
            // This keeps incentRatedCount from blocking later incent prompts.
            if (isIncent && !TechMgr.Remote.Config.InReview)
            {
                db.incentRatedCount++;
                db.incentLastRatedAppTimeSeconds = (int)TechMgr.Stats.AccumAppTimeInSeconds;
            }
            else
            {
                db.nonincentRatedCount++;
                db.nonincentLastRatedAppTimeSeconds = (int)TechMgr.Stats.AccumAppTimeInSeconds;
            }
            TechMgr.Datastore.SaveModelToDisk<OGRateUsDb>();
        }
    }
    /// <summary>
    /// Index 1 is "Yes!" in ShowAlertToFeedback. Every other index ends the flow with the closed
    /// delegate.
    /// </summary>
    void OnFeedbackAlertDismissed (int buttonIndex)
    {
        if (buttonIndex == 1) {
            TechMgr.NativeHelper.OpenKeyboard (FeedbackPrefillMessage, OnKeyboardDone);
        } else {
            if (onRateUsAlertClosedDelegate != null)
            {
                onRateUsAlertClosedDelegate(true, true);
            }
        }
    }

    void OnKeyboardDone (string text)
    {
        string t = text;
        // Both sides are trimmed, so whitespace-only text, or the prefill with spaces around it,
        // counts as empty.
        if (t.Trim().Length == 0 || t.Trim() == FeedbackPrefillMessage) {
            if (m_logEnabled) {
                Debug.Log ("Feedback is empty, feedback will NOT be sent to server.");
            }
        } else {
            TechMgr.NativeHelper.ShowAlert ("Feedback Sent!", "Thank you for your kind feedbacks! We will work on these suggestions as soon as we can!", "OK");
            PostFeedbackToOGServer (t);
        }
        // Runs whether or not feedback was sent.
        if (onRateUsAlertClosedDelegate != null)
        {
            onRateUsAlertClosedDelegate(true, true);
        }
    }
    
    void SayThankYouOnAppResume ()
    {
        StartCoroutine(SayThankYouOnAppResumeCoroutine());
    }

    /// <summary>
    /// The thank-you is shown only once per rating, because the flag is cleared before the alert is
    /// shown.
    /// </summary>
    IEnumerator SayThankYouOnAppResumeCoroutine ()
    {
        // Before Init these fields are null, so a resume does nothing and the flag stays set.
        if (serverApiPath == null || db == null) {
            yield break;
        }

        // Waits half a second after resume before reading the flag.
        yield return new WaitForSeconds (0.5f);

        if (db.isPendingThankYou) {
            db.isPendingThankYou = false;

            // Outside review, the thank-you text follows the isIncent field set by the last
            // prompt. That field is not persisted, so it keeps its value only within the current
            // session.
            if (!TechMgr.Remote.Config.InReview)
            {
                if (isIncent)
                {
                    TechMgr.NativeHelper.ShowAlert (thankTitleIncent, thankMessageIncent, 
                        "Got it!", delegate(int buttonIndex)
                        {
                            if (onRateUsAlertClosedDelegate != null)
                                {
                                    onRateUsAlertClosedDelegate(true, true);
                                }
                        });
                }
                else if(onRateUsAlertClosedDelegate != null)
                {
                    // The non-incent thank-you is shown only when a closed delegate is registered.
                    TechMgr.NativeHelper.ShowAlert (thankTitleNonIncent, thankMessageNonIncent, 
                        "Got it!", delegate(int buttonIndex)
                        {
                            onRateUsAlertClosedDelegate(true, true);
                        });
                }
            }
            else
            {
                // In review, the Non5Star thank-you texts are used whatever isIncent is.
                TechMgr.NativeHelper.ShowAlert(thankTitleInNon5Star, thankMessageNon5Star,
                        "Got it!", delegate (int buttonIndex)
                        {
                            if (onRateUsAlertClosedDelegate != null)
                            {
                                onRateUsAlertClosedDelegate(true, true);
                            }
                        });
            }
        }
    }
    
    /// <summary>
    /// Gets the model from the datastore, upgrades its version number and saves it back to disk
    /// before returning it.
    /// </summary>
    OGRateUsDb LoadDb() {
        OGRateUsDb tmp = TechMgr.Datastore.GetModel<OGRateUsDb>();
        
        // With an app version of 1, a stored version of 0 moves to 1 through the loop's increment.
        // Any other stored value below the app version jumps straight to the app version.
        for (; tmp.OGRateUsDbDsVersion < OGRateUsAppDsVersion; tmp.OGRateUsDbDsVersion++) {
            if (tmp.OGRateUsDbDsVersion != 0) {
                tmp.OGRateUsDbDsVersion = OGRateUsAppDsVersion;
            }
        }
        
        TechMgr.Datastore.SaveModelToDisk<OGRateUsDb>();

        if (m_logEnabled) {
            OGTechUtil.ConvertObjectToXmlString<OGRateUsDb>(db, "OGRateUs Db", true);
        }

        return tmp;
    }


	/// <summary>
	/// Each call overwrites comments with the newest text. Only the latest comment is sent, however
	/// many are pending.
	/// </summary>
	void PostFeedbackToOGServer (string comment)
	{
		// A nonzero numOfFeedback stops OnRateUsAlertDismissed from offering the feedback question
		// again.
		db.numOfFeedback++;
		db.comments = comment;

		// The pending count is raised before the send starts, so a failed post is retried by the
		// next Init or resume.
		db.numOfPendingFeedbacksToServer ++;

        StartCoroutine(SendPendingFeedbackCoroutine());
	}

    /// <summary>
    /// Posts db.comments together with sku, one request per loop pass, until
    /// numOfPendingFeedbacksToServer reaches zero or a request fails.
    /// </summary>
    IEnumerator SendPendingFeedbackCoroutine(){

        // While another run is in flight, this start exits at once. The running loop will pick up
        // the new count if it loops again.
        if (isPerformingPost) {
            yield break;
        }

        
        isPerformingPost = true;

        // Before Init there is nothing to send; the flag is cleared so a later start can run.
        if (serverApiPath == null || db == null) {
            isPerformingPost = false;
            yield break;
        }
        
        while(db.numOfPendingFeedbacksToServer > 0){
   
            if (m_logEnabled) {
                Debug.Log ("[OGRateUs] PostFeedbackToOGServer () :: Post feedback to OGSERVER ... [ START ]");
            }
            
            // This is a snapshot of the count. Feedback added while the request is in flight stays
            // pending after the subtraction below. Example: a pending count of 3 sends one post
            // and drops to 0.
            int numOfFeedbacks = db.numOfPendingFeedbacksToServer;
            string url = serverApiPath + "/rate-us/feedback";

            string comment = db.comments;
            // Keeps only the last 32760 characters, dropping the start of long text.
            if (comment.Length > 32760) {
                comment = comment.Substring(comment.Length - 32760);
            }

            // The text is escaped before it is placed in the form.
            comment = System.Uri.EscapeDataString(comment);

            // Post
            WWWForm form = new WWWForm ();
            
            form.AddField ("sku", this.sku);
            if (comment == null) {
                comment = "No Comment";
            }
            form.AddField ("comment", comment);
            
            
            // The form's own headers are copied first, and then the api_key header is added from
            // OGKey.
            Dictionary<string, string> headers = new Dictionary<string, string> (form.headers);
            headers ["api_key"] = OGKey.OGServerApiKey;
            
            if (m_logEnabled) {
                Debug.Log (string.Format ("[OGRateUs] Posting to url=[ {0} ], sku=[ {1} ], comment=[ {2} ]", url, sku, comment));
            }

            // Disposing the WWW object at the end of the using block releases the request. The
            // yield suspends until the request completes.
            using (WWW www = new WWW(url, form.data, headers)) {
                yield return www;
                
                // The flag is cleared on both outcomes, so the error exit below still leaves the
                // next start free to run.
                isPerformingPost = false;

                if (!string.IsNullOrEmpty(www.error))
                {
                    if (m_logEnabled) {
                        Debug.LogWarning ("[OGRateUs] SendPendingFeedbackCoroutine - www.error = " + www.error);
                    }
                    
                    // Termintate the whole process if error occur!
                    // Wait for next Resume to send the pending feedback again.
                    yield break;
                }
                
                // The count drops only after a response with no error.
                db.numOfPendingFeedbacksToServer -= numOfFeedbacks;
                
                if (m_logEnabled) {
                    Debug.Log ("[OGRateUs] PostFeedbackToOGServer () :: Post feedback to OGSERVER ... SUCCESS [ DONE ], Server Response: " + www.text);
                }
            }
        
        }
        // Waits one frame before clearing the flag after the loop ends.
        yield return null;

        isPerformingPost = false;
    }

    /**
     * @brief Private Methods ---------------------------
     */
    void _ShowIncentRateUs()
    {
        // Backdoor helper: shows the incent prompt outside the review path, with no rated-count or
        // timing check.
        ShowRateUsByCondition(true, false);
    }
    void _ShowNonincentRateUs()
    {
        ShowRateUsByCondition(false, false);
    }
    void _ShowFeedback()
    {
        ShowAlertToFeedback();
    }
    void _ShowTutorial()
    {
        ShowTutorial();
    }

    /// <summary>
    /// Backdoor helper: skips users who already rated an incent prompt, then shows the in-review
    /// alert path.
    /// </summary>
    void _ShowIncentRateUsWithConditions ()
    {
        if (db.incentRatedCount > 0) {
            if (m_logEnabled) {
                Debug.Log ("[OGRateUs] ShowRateUsSystemPrompt :: Not prompting. "
                    + "Reason: [ User has received incent reward before. ]");
            }
            return;
        }

        ShowRateUsByCondition(true, true);
    }
    void _ShowNonIncentRateUsWithConditions()
    {
        // Backdoor helper: always uses the in-review alert path.
        ShowRateUsByCondition(false, true);
    }


    void _ClearData()
    {
        // Removes the stored model. The db field still refers to the object that was already
        // loaded.
        TechMgr.Datastore.__DeleteModelFromDisk<OGRateUsDb>();
        if (m_logEnabled) {
            Debug.Log ("[OGRateUs] ClearData() :: Completed!");
        }
        TechMgr.Backdoor.SetStatus("[OGRateUs] Data Cleared!");

    }
    
    /// <summary>
    /// Adds debug buttons to the backdoor menu when the features are enabled.
    /// </summary>
    public override void _RegisterBackdoor ()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs) {
            return;
        }

        TechMgr.Backdoor.AddTitle("[ OGRateUs ]");
        
        TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate() {
            m_logEnabled = !m_logEnabled;
            TechMgr.Backdoor.SetStatus("RateUs Log Enabled = " + m_logEnabled);
        });

        // Follows the same mode branches as ShowRateUsByMode, but adds none of the analytics
        // entries that method adds after each prompt.
        TechMgr.Backdoor.AddButton("Show Current RateUs", delegate () {
            if (TechMgr.Remote.Config.OGRateUsMode == "Incent")
            {
                if (db.incentRatedCount > 0)
                {
                    if (m_logEnabled)
                    {
                        Debug.Log("[OGRateUs] ShowRateUsSystemPrompt :: Not prompting. "
                                  + "Reason: [ User has received incent reward before. ]");
                    }
                    return;
                }
                ShowRateUsByCondition(true, TechMgr.Remote.Config.InReview);
            }
            else if (TechMgr.Remote.Config.OGRateUsMode == "NonIncent")
            {
                ShowRateUsByCondition(false, TechMgr.Remote.Config.InReview);
            }
            else if (TechMgr.Remote.Config.OGRateUsMode == "Non5Star")
            {
                ShowRateUsByCondition(false, true);
            }
        });

        TechMgr.Backdoor.AddButton("Show Incent", _ShowIncentRateUs);
        TechMgr.Backdoor.AddButton("Show Incent (with conditions)", _ShowIncentRateUsWithConditions);
        
        TechMgr.Backdoor.AddButton("Show Non-Incent", _ShowNonincentRateUs);
        TechMgr.Backdoor.AddButton("Show Non-Incent (with conditions)", _ShowNonIncentRateUsWithConditions);
        TechMgr.Backdoor.AddButton("Show App Review Page", delegate () {
            ShowIOSReviewPageDirectly("0000000000");
        });
        TechMgr.Backdoor.AddButton("Feedback", _ShowFeedback);

        // These delegates are bound to tutorialController when they are registered, so the
        // controller must already exist from Init.
        TechMgr.Backdoor.AddButton("Show Android Tutorial", tutorialController.ShowAndroidAnimation);
        TechMgr.Backdoor.AddButton("Show IOS Tutorial", tutorialController.ShowIOSAnimation);
        
        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Reset Data", _ClearData);
        
    }
    
    /// <summary>
    /// A pause does nothing. A resume retries pending feedback and starts the thank-you check.
    /// </summary>
    public override void _OnApplicationPause (bool pauseStatus)
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGRateUs) {
            return;
        }
        
        if (pauseStatus) {

        } else {

            StartCoroutine(SendPendingFeedbackCoroutine());
            SayThankYouOnAppResume();
        }
    
    }
}

/**
 * @brief Database
 */
public class OGRateUsDb
{
    /**
     * @brief Datastore versions
     * Prompted: app received prompt before, regardless whether user rated.
     * Rated: user clicked "RateUs" (either before or after this prompt).
     */

    public int OGRateUsDbDsVersion = 0;
    
    public int incentPromptedCount = 0; // Total incent prompts received.
    public int incentLastPromptedAppTimeSeconds = 0; // Last app time when incent prompt is received.
    
    public int incentRatedCount = 0; // Total incent prompts clicked "Rate!"
    public int incentLastRatedAppTimeSeconds = 0; // Last app time when incent prompt is clicked "Rate!"
    
    
    public int nonincentPromptedCount = 0; // Total nonincent prompts received.
    public int nonincentLastPromptedAppTimeSeconds = 0; // Last app time when nonincent prompt is received.
    
    public int nonincentRatedCount = 0; // Total nonincent prompts clicked "Rate!"
    public int nonincentLastRatedAppTimeSeconds = 0; // Last app time when nonincent prompt is clicked "Rate!"

    // ** Feeedback **
    public int numOfFeedback = 0;
    /// <summary>
    /// Raised each time the feedback question is shown, and compared with maxNumOfFeedbackPrompt.
    /// </summary>
    public int numOfFeedbackPrompt = 0;
    /// <summary>
    /// Set by a positive answer on a non-review prompt, and cleared when the resume thank-you alert
    /// is shown.
    /// </summary>
    public bool isPendingThankYou = false;
    /// <summary>
    /// Posted as the comment field, and cut to its last 32760 characters before sending.
    /// </summary>
    public string comments;

    // comments: Last comment on feedback. One feedback per device.
	public int numOfPendingFeedbacksToServer = 0;    // Feedbacks to be sent to the server in future when network reachable. Example: Playing game in a plane.
}
