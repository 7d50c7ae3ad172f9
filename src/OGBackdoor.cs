/*
 * Runs a hidden developer panel: a knob view stays hidden until a held gesture reveals it, and
 * holding again either opens the panel or asks for a password. In the editor the gesture is the B
 * key; on devices it is two touches on the right quarter of the screen. The password is posted to
 * the OG server, and a reply containing "success" sets backdoorAllowed in the persisted
 * OGBackdoorDb, so later opens skip the prompt. ShowBackdoorCoroutine builds the panel once, lets
 * the authorized delegate fill it through AddButton, AddTitle and the other builders, then shows
 * it. knobPointTimer is shared between the input loop and KnobTimer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The double-underscore knob methods only toggle visibility, while EnableKnob and DisableKnob
/// start and stop listening for the gesture.
/// </summary>
public interface IOGBackdoor : IPlugin
{
	OGBackdoor.OnBackdoorAuthorizedDelegate onBackdoorAuthorizedDelegate { get; set; }
	OGBackdoor.OnBackdoorShowDelegate onBackdoorShowDelegate { get; set; }
	OGBackdoor.OnBackdoorHideDelegate onBackdoorHideDelegate { get; set; }

	void SetKnobPosition(BackdoorKnobPosition knobPosition);
	void SetKnobTextColor(Color textColor);

	void __ShowKnob();
	void __HideKnob();

	void EnableKnob();
	void DisableKnob();

	void AddButton(string label, OGBackdoorPanelScript.OnClickEvent onClickMethod);
	Text AddButtonAndGetText(string label, OGBackdoorPanelScript.OnClickEvent onClickMethod);
	void AddTitle(string label);
	void AddSpacing();
	void AddInputField(string placeholderStr, string defaultText, OGBackdoorPanelScript.OnEndEditEvent onEndEditMethod);

	void SetStatus(string text);
	void _OpenBackdoorWithoutAuthenication();
	void TryToOpenBackdoor();

	void SetRemoteConfigVersion(string remoteConfigSource, int remoteConfigVersion);
}

public class OGBackdoor : BasePlugin, IOGBackdoor
{
	public delegate void OnBackdoorAuthorizedDelegate();
	public delegate void OnBackdoorShowDelegate();
	public delegate void OnBackdoorHideDelegate();
	public OnBackdoorAuthorizedDelegate onBackdoorAuthorizedDelegate { get; set; }
	public OnBackdoorShowDelegate onBackdoorShowDelegate { get; set; }
	public OnBackdoorHideDelegate onBackdoorHideDelegate { get; set; }

	GameObject backdoorPanelPrefab;
	public OGBackdoorPanelScript prefabCtrl;
	OGBackdoorKnobScript knobScript;
	public static readonly int IsTrue = 1;
	public static readonly int IsFalse = 0;
	OGBackdoorDb m_db;
	/// <summary>
	/// Loads the model on first access and migrates it step by step until dbSchemaVersion reaches
	/// AppDbSchemaVersion, saving after each step. From a fresh model at version 0, case 0 copies
	/// the old PlayerPrefs flag "backdoorAllowed" when it is nonzero. The increment then makes the
	/// version 1, which equals AppDbSchemaVersion, and the loop ends.
	/// </summary>
	public OGBackdoorDb Db
	{
		get
		{
            if (m_db == null)
			{
				m_db = TechMgr.Datastore.GetModel<OGBackdoorDb>();

				while (m_db.dbSchemaVersion < m_db.AppDbSchemaVersion)
				{
					switch (m_db.dbSchemaVersion)
					{
					case 0:
						int oldUserWelcomed = PlayerPrefs.GetInt("backdoorAllowed", IsFalse);
						if (Convert.ToBoolean(oldUserWelcomed))
						{
							m_db.backdoorAllowed = Convert.ToBoolean(oldUserWelcomed);
						}

						break;
					default:
						m_db.dbSchemaVersion = m_db.AppDbSchemaVersion;
						break;
					}

                    m_db.dbSchemaVersion++;

					TechMgr.Datastore.SaveModelToDisk<OGBackdoorDb>();
				}
            }

			return m_db;
		}
	}

    /// <summary>
    /// Reuses a knob object already in the scene by name, or else loads one from Resources under
    /// this object. Every knob method below relies on knobScript, so when it is missing Init logs
    /// the setup steps and returns without hiding the knob.
    /// </summary>
    public override void Init()
    {
		GameObject go = GameObject.Find("OGBackdoorKnob");
		if (go == null)
		{
			go = GameObject.Instantiate(Resources.Load<GameObject>("OGBackdoorKnob"));
			go.transform.SetParent(transform, false);
		}

		knobScript = go.GetComponentInChildren<OGBackdoorKnobScript>();
		if (knobScript == null)
		{
			Debug.LogError("OGBackdoor Init() failed.\nDrag Assets/Technologies/OGBackdoor/OGBackdoorKnob.prefab to game scene (Bottom of Settings Screen).\nTo open backdoor, rub against the App Version Text for 20 seconds.\n");
			return;
		}
		__HideKnob();
	}

	public void SetKnobPosition(BackdoorKnobPosition knobPosition)
	{
		knobScript.SetViewPanelPosition(knobPosition);
	}

	public void SetKnobTextColor(Color textColor)
	{
		knobScript.SetTextColor(textColor);
	}

	public void __ShowKnob()
	{
		knobScript.SetViewActive(true);
		// HideKnobButtonText shows the version text for three seconds, then hides it again.
		knobScript.StartCoroutine("HideKnobButtonText");
	}

	public void __HideKnob()
	{
		knobScript.SetViewActive(false);
	}

	public void EnableKnob()
	{
		// Starts the input loop; DisableKnob stops it and hides the knob.
		StartCoroutine("KnobGetInput");
	}

	public void DisableKnob()
	{
		StopCoroutine("KnobGetInput");
		TechMgr.Backdoor.__HideKnob();
	}

	IEnumerator KnobGetInput()
	{
		while (true)
		{
			if (OGPlatform.IsEditor)
			{
				if (Input.GetKeyDown (KeyCode.B))
				{
					// The editor branch of KnobTimer fires once the count reaches 1, so the first
					// tick, one second after pressing B, toggles the knob.
					knobPointTimer = 2.00f;
					this.StartCoroutine("KnobTimer");
				}
			}
			else
			{
				// two finger touch to activate the backdoor
				if (Input.touchCount > 1)
				{
					Vector2[] pos = new[] { new Vector2(), new Vector2() };


					for (int i = 0; i < 2; ++i)
					{
						Touch touch = Input.touches[i];

						// Any lifted finger cancels the hold and resets the count.
						if (touch.phase == TouchPhase.Ended)
						{
							StopCoroutine("KnobTimer");
							knobPointTimer = 0.00f;
							break;
						}
						if (touch.phase == TouchPhase.Began)
						{
							// Both touches must start beyond three quarters of Screen.width: on a
							// 1000-pixel-wide screen, a touch at x 750 or less cancels.
							if (Input.touches[0].position.x <= (Screen.width*3f/4f) || Input.touches[1].position.x <= (Screen.width*3f/4f))
							{
								StopCoroutine("KnobTimer");
								knobPointTimer = 0.00f;
								break;
							}
							if (i == 0)
							{
								pos[0] = touch.position;
							}
							else
							{
								pos[1] = touch.position;
							}
							// Restarts the timer without resetting the count.
							StopCoroutine("KnobTimer"); StartCoroutine("KnobTimer");
						}
					}
				}
				// end two finger touch gesture
			}
			yield return null;
		}
	}

    /// <summary>
    /// Whole seconds the current hold has lasted, advanced by KnobTimer.
    /// </summary>
    float knobPointTimer = 0;
	IEnumerator KnobTimer()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.00f);
			knobPointTimer += 1.00f;

			// Dev builds and the editor toggle after one second, and showing the knob there also
			// grants access without a password and opens the panel.
			if (OGKey.IsDevMode || OGPlatform.IsEditor)
			{
				if (knobPointTimer >= 1.00f)
				{
					knobPointTimer = 0.00f;
					if (knobScript.viewPanel.activeSelf)
					{
						TechMgr.Backdoor.__HideKnob();
					}
					else
					{
						TechMgr.Backdoor.__ShowKnob();

						// FO-766
						TechMgr.Backdoor.Db.backdoorAllowed = true;
						TechMgr.Datastore.SaveModelToDisk<OGBackdoorDb>();
						TechMgr.Backdoor.StartCoroutine("ShowBackdoorCoroutine");
					}

					break;
				}
			}
			else
			{
				// if prod and 3 seconds passed: show the knob, or ask for password if the knob is already showing
				if (knobPointTimer >= 3.00f)
				{
					// From 0, the prod branch fires on the third tick; leaving the count at 2
					// means a restarted timer that was not reset fires again after one more
					// second.
					knobPointTimer = 2.00f;
					if (knobScript.viewPanel.activeSelf)
					{
						// With the knob already visible, a second hold opens the panel, prompting
						// for the password unless access was granted earlier.
						TechMgr.Backdoor.TryToOpenBackdoor();
					}
					else
					{
						TechMgr.Backdoor.__ShowKnob();
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// The builders forward to prefabCtrl, which exists only after ShowBackdoorCoroutine has
	/// created the panel, so call them from onBackdoorAuthorizedDelegate or later.
	/// </summary>
	public void AddButton (string label, OGBackdoorPanelScript.OnClickEvent onClickMethod)
	{
		prefabCtrl.AddButton(label, onClickMethod);
	}

	public Text AddButtonAndGetText(string label, OGBackdoorPanelScript.OnClickEvent onClickMethod)
	{
		return prefabCtrl.AddButtonAndGetText(label, onClickMethod);
	}

	public void AddTitle (string label)
	{
		// Adds a gap before each title so sections are separated.
		AddSpacing();
		prefabCtrl.AddTitle(label);
	}

	public void AddSpacing ()
	{
		prefabCtrl.AddSpacing();
	}

	public void AddInputField (string placeholderStr, string defaultText, OGBackdoorPanelScript.OnEndEditEvent onEndEditMethod)
	{
		prefabCtrl.AddInputField(placeholderStr, defaultText, onEndEditMethod);
	}

    public void SetStatus(string text)
    {
        // Does nothing until the panel exists; each call restarts the four-second clear, so the
        // status empties four seconds after the latest message.
        if (prefabCtrl)
        {
            prefabCtrl.SetStatus(text);
            StopCoroutine("ClearStatusAfterDelay");
            StartCoroutine("ClearStatusAfterDelay");
        }
    }

	IEnumerator ClearStatusAfterDelay()
	{
		yield return new WaitForSeconds(4.00f);
        prefabCtrl.SetStatus(string.Empty);
	}


    public void _OpenBackdoorWithoutAuthenication()
    {
        StartCoroutine(ShowBackdoorCoroutine());
    }

	public void TryToOpenBackdoor()
	{
		// Without stored access, asks for a password on the native keyboard; an empty entry is
		// dropped in OnKeyboardDone.
		if (!Db.backdoorAllowed)
		{
			TechMgr.NativeHelper.OpenKeyboard(String.Empty, OnKeyboardDone, TouchScreenKeyboardType.Default, true, false, false, false, string.Empty);
		}
		else
		{
			StartCoroutine(ShowBackdoorCoroutine());
		}
	}

	void OnKeyboardDone(string text)
	{
		if (!String.IsNullOrEmpty(text))
		{
			StartCoroutine(OpenBackdoorCoroutine(text));
		}
	}

	/// <summary>
	/// A network error ends the coroutine with nothing changed, and a body containing "success" in
	/// any case stores access. Any other body tags the knob text with " ~" when it contains
	/// "password failed", or " x" otherwise, and hides the knob. The panel opens at the end
	/// whenever access is stored, including access granted before this call.
	/// </summary>
	IEnumerator OpenBackdoorCoroutine(string password)
	{
        if (m_logEnabled)
        {
            Debug.Log("In OGBackdoor.AuthenicateWithServer () :: Check password with OGSERVER ... [ START ]");
        }

		string url = OGKey.OGServerApiPath + "/backdoor/authenticate";

		WWWForm form = new WWWForm();
		form.AddField("password", password); 

        // Starts from the form's own headers so its content type is sent along with api_key.
        var headers = new Dictionary<string, string>(form.headers);
		headers ["api_key"] = OGKey.OGServerApiKey;

        
		if(m_logEnabled){
			Debug.Log (String.Format ("Posting to url=[ {0} ]", url));
		}
		using (WWW www = new WWW(url, form.data, headers))
		{
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{

                if (m_logEnabled)
                {
                    Debug.LogWarning("In OGBackdoor.AuthenicateWithOGServer - www.error = " + www.error);
                }
				yield break;
			}

			if (www.text.ToLower().Contains("success"))
			{ 
				Db.backdoorAllowed = true;
				TechMgr.Datastore.SaveModelToDisk<OGBackdoorDb>();
			}
			else
			{
				OGBackdoorKnobScript knob = GameObject.FindObjectOfType<OGBackdoorKnobScript>();
				if (knob != null)
				{
					if (www.text.Contains("password failed"))
					{
						knob.AddText(" ~");
					}
					else
					{
						knob.AddText(" x");
					}
				}
				__HideKnob();
			}
          
            if (m_logEnabled)
            {
                Debug.Log("In OGBackdoor.AuthenicateWithServer () :: Check password with OGSERVER ... SUCCESS [ DONE ], Server Response: " + www.text);
            }
		}
        
		if (Db.backdoorAllowed)
		{
			StartCoroutine(ShowBackdoorCoroutine());
		}
	}

	IEnumerator  ShowBackdoorCoroutine()
	{
		// The first call builds the panel. The authorized delegate adds its entries, then an empty
		// title is appended with ten spacings grouped under it, which the panel leaves inactive.
		if (backdoorPanelPrefab == null)
		{
			backdoorPanelPrefab = GameObject.Instantiate(Resources.Load<GameObject>("OGBackdoorPanel"));
            backdoorPanelPrefab.transform.SetParent(transform);
			prefabCtrl = backdoorPanelPrefab.GetComponentInChildren<OGBackdoorPanelScript>();

			if (onBackdoorAuthorizedDelegate != null)
			{
				onBackdoorAuthorizedDelegate();
			}

			AddTitle(string.Empty);
			for(int i=0;i<10;i++)
			{
				AddSpacing ();
			}
		}

		if (onBackdoorShowDelegate != null)
		{
			onBackdoorShowDelegate();
		}

		prefabCtrl.Show();

        // FO-766
		TechMgr.Stats.db.hasOpenedBackdoor = true;
		TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();

        yield return null;
	}

    /// <summary>
    /// Called by the panel's Hide.
    /// </summary>
    public void OnBackdoorPanelHide()
    {
        if (onBackdoorHideDelegate != null)
        {
            onBackdoorHideDelegate();
        }
    }

	public void SetRemoteConfigVersion(string remoteConfigSource, int remoteConfigVersion)
	{
		// Skipped when Init found no knob script.
		if (knobScript)
		{
			knobScript.SetRemoteConfigVersion(remoteConfigSource, remoteConfigVersion);
		}
	}

    /// <summary>
    /// Adds this plugin's own section: a log toggle, and a button that sends a typed password
    /// through OpenBackdoorCoroutine, which on success stores access and shows the panel.
    /// </summary>
    public override void _RegisterBackdoor()
    {
        OGBackdoor backdoor = TechMgr.Backdoor;
        backdoor.AddTitle("[ OGBackdoor ]");
        backdoor.AddButton("Enable/Disable Logs", () =>
           {
                backdoor.LogEnabled = !backdoor.LogEnabled;
                backdoor.SetStatus("Backdoor Log Enabled = " + backdoor.LogEnabled);
           });

        backdoor.AddButton("backdoor api test", () =>
           {
               string password = string.Empty;
               if (Application.isEditor)
               {
                   password = "<BACKDOOR_TEST_PASSWORD>";
               }
               TechMgr.NativeHelper.OpenKeyboard(password, (text) =>
                   {
                       StopCoroutine("OpenBackdoorCoroutine");
                       StartCoroutine(OpenBackdoorCoroutine(text));
                   }, TouchScreenKeyboardType.Default, true, false, false, false, string.Empty);
           });

		backdoor.AddSpacing ();
    }
 }

public class OGBackdoorDb
{
	/// <summary>
	/// Not serialized, so it always holds the schema version set in code, which drives the
	/// migration in Db.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
    public int AppDbSchemaVersion = 1;
	public int dbSchemaVersion;
	public bool backdoorAllowed;
}
