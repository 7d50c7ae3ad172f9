/*
 * Redeems a promotion code typed by the player and reports the outcome through one callback.
 * Redeem keeps the callback and opens the native keyboard. The entered code is upper-cased and
 * checked against a PlayerPrefs flag. An unseen code is POSTed with the SKU by the RedeemApi
 * coroutine, and ApiResponse turns the JSON reply into one callback invocation, storing the flag
 * after a success. The callback lives in m_callback between Redeem and the end of the coroutine;
 * the backdoor methods add debug buttons that drive the same flow and show alerts for each result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static TechMgr;

//request
//POST
//sku
//promotion_code

//response
//isSuceess - Boolean
//isDifferentSku - Boolean
//isDisableCode - Boolean
//isExceed - Boolean
//isExpired - Boolean

public class OGPromotion : BasePlugin, IOGPromotion
{
    /// <summary>
    /// Callback kept between Redeem and the asynchronous keyboard and HTTP steps; RedeemApi sets it
    /// to null once the request finishes, so each redemption needs a fresh Redeem call.
    /// </summary>
    private OGPromotionDel m_callback;

    public override void Init()
    {
        
    }

    /// <summary>
    /// Entry point; nothing happens, and the callback is never invoked, when either tech flag is
    /// off.
    /// </summary>
    public void Redeem(OGPromotionDel onRedeemComplete)
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGPromotion)
        {
            Debug.Log("[OGPromotion] Redeem :: EnableAllTech or EnableOGPromotion false");
            return;
        }

        m_callback = onRedeemComplete;

        string text = string.Empty;
        // Inside the editor the keyboard opens prefilled with a fixed code; on devices it starts
        // empty.
        if(Application.isEditor)
        {
            text = "XRH7UZZH";
        }
        NativeHelper.OpenKeyboard(text, new OnKeyboardDoneEvent(HandleOnKeyboardDoneEvent));
    }

    /// <summary>
    /// Keyboard completion handler; the typed code is upper-cased both for the PlayerPrefs lookup
    /// and for the request, so "abc" and "ABC" count as the same code.
    /// </summary>
    private void HandleOnKeyboardDoneEvent(string text)
    {
        //Check If User Already redeem this code
        bool isUsed = System.Convert.ToBoolean(PlayerPrefs.GetInt(text.ToUpper()));

        // PlayerPrefs.GetInt returns 0 for a missing key, so an unseen code reads as false;
        // ApiResponse stores 1 under the code after a success, which makes it read as true here.
        if (isUsed)
        {
            // Already-used path: isUsed is the third argument and every other flag is false, so no
            // request is sent.
            if (m_callback != null)
                m_callback.Invoke((string)text, false, true, false, false, false, 0, false, string.Empty, 1, "coin");
        }
        else
        {
            // Starting by string name lets StopCoroutine cancel a request still in flight, so only
            // the latest code reaches ApiResponse.
            StopCoroutine("RedeemApi");
            StartCoroutine("RedeemApi", text.ToUpper());
        }
    }

    /// <summary>
    /// Sends the code to the server's redeem endpoint and routes the reply; transport errors and
    /// empty bodies both report as a plain failure with every flag false.
    /// </summary>
    private IEnumerator RedeemApi(string promotion_code)
    {
        string url = OGKey.OGServerApiPath + "/promotion/redeem";

        WWWForm form = new WWWForm();

        form.AddField("sku", OGKey.Sku);
        form.AddField("promotion_code", promotion_code);

        // Copies the form's own headers, which carry the form content type, before adding the
        // api_key header, so both go with the request.
        Dictionary<String, String> headers = new Dictionary<string, string>(form.headers);
        headers.Add("api_key", OGKey.OGServerApiKey);

        using (WWW www = new WWW(url, form.data, headers))
        {
            if (LogEnabled)
            {
                Debug.Log(url);
            }
            // Suspends the coroutine until the WWW request completes; error and text are only read
            // after this.
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("[OGPromotion] :: VerifyPromotion - HTTP www.error = " + www.error);

                if (m_callback != null)
                    m_callback.Invoke((string)promotion_code, false, false, false, false, false, 0, false, string.Empty, 1, "coin");
            }
            else if (string.IsNullOrEmpty(www.text))
            {
                Debug.LogError("[OGPromotion] :: VerifyPromotion - no HTTP response");

                if (m_callback != null)
                    m_callback.Invoke((string)promotion_code, false, false, false, false, false, 0, false, string.Empty, 1, "coin");
            }
            else
            {
                // A non-empty body is parsed and answered by ApiResponse, which invokes m_callback
                // before it is cleared below.
                ApiResponse(promotion_code, www.text);
            }
        }

        m_callback = null;

        yield return null;
    }

    /// <summary>
    /// Parses the JSON reply and invokes the callback once. Each field is read in its own try
    /// block, so a missing key or an unparseable string logs a warning and keeps the default.
    /// </summary>
    private void ApiResponse(string promotion_code, string httpRes)
    {
        if (LogEnabled)
        {
            Debug.Log(httpRes);
        }

        Dictionary<string, object> responseDictionary = MiniJSON.Json.Deserialize(httpRes) as Dictionary<string, object>;

        // The cast gives null when the JSON is not an object, for example a bare array or
        // malformed text.
        if (responseDictionary == null)
        {
            Debug.LogError("[OGPromotion] :: VerifyPromotion - Json Deserialize Fail");

            if (m_callback != null)
                m_callback.Invoke((string)promotion_code, false, false, false, false, false, 0, false, string.Empty, 1, "coin");

            return;
        }

        bool isSuceess = false;

        #region isSuceess

        try
        {
            // Convert.ToBoolean accepts a bool, a numeric value (non-zero is true) or the strings
            // "true"/"false"; a string like "yes" throws FormatException and leaves false.
            isSuceess = System.Convert.ToBoolean(responseDictionary["isSuceess"]);
        }
        catch (KeyNotFoundException ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        catch (NullReferenceException ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        catch (FormatException ex)
        {
            Debug.LogWarning(ex.ToString());
        }

        #endregion Convert
        // Failure reasons are tested in a fixed order and the first true one wins: different SKU,
        // disabled code, exceeded limit, expired. A reply with isDisableCode and isExpired both
        // true reports only the disabled code.
        if (!isSuceess)
        {
            bool isDifferentSku = false;

            #region isDifferentSku

            try
            {
                isDifferentSku = System.Convert.ToBoolean(responseDictionary["isDifferentSku"]);
            }
            catch (KeyNotFoundException ex)
            {
                Debug.LogWarning(ex.ToString());
            }
            catch (NullReferenceException ex)
            {
                Debug.LogWarning(ex.ToString());
            }
            catch (FormatException ex)
            {
                Debug.LogWarning(ex.ToString());
            }

            #endregion Convert

            // Fourth callback argument marks a code issued for another SKU.
            if (isDifferentSku)
            {
                if (m_callback != null)
                    m_callback.Invoke((string)promotion_code, false, false, true, false, false, 0, false, String.Empty, 1, "coin");

                return;
            }

            bool isDisableCode = false;

            #region isDisableCode

            try
            {
                isDisableCode = System.Convert.ToBoolean(responseDictionary["isDisableCode"]);
            }
            catch (KeyNotFoundException ex)
            {
                Debug.LogWarning(ex.ToString());
            }
            catch (NullReferenceException ex)
            {
                Debug.LogWarning(ex.ToString());
            }
            catch (FormatException ex)
            {
                Debug.LogWarning(ex.ToString());
            }

            #endregion Convert

            // Fifth callback argument marks a code the server has disabled.
            if (isDisableCode)
            {
                if (m_callback != null)
                    m_callback.Invoke((string)promotion_code, false, false, false, true, false, 0, false, String.Empty, 1, "coin");

                return;
            }

            bool isExceed = false;

            #region isExceed

            try
            {
                isExceed = System.Convert.ToBoolean(responseDictionary["isExceed"]);
            }
            catch (KeyNotFoundException ex)
            {
                Debug.LogWarning(ex.ToString());
            }
            catch (NullReferenceException ex)
            {
                Debug.LogWarning(ex.ToString());
            }
            catch (FormatException ex)
            {
                Debug.LogWarning(ex.ToString());
            }

            #endregion Convert

            // Exceeded path also passes the server's redemption limit, which stays 0 if the field
            // is absent or unreadable.
            if (isExceed)
            {
                int code_redemption_quantity = 0;

                #region code_redemption_quantity

                try
                {
                    code_redemption_quantity = System.Convert.ToInt32(responseDictionary["code_redemption_quantity"]);
                }
                catch (KeyNotFoundException ex)
                {
                    Debug.LogWarning(ex.ToString());
                }
                catch (NullReferenceException ex)
                {
                    Debug.LogWarning(ex.ToString());
                }
                catch (FormatException ex)
                {
                    Debug.LogWarning(ex.ToString());
                }

                #endregion code_redemption_quantity

                if (m_callback != null)
                    m_callback.Invoke((string)promotion_code, false, false, false, false, true, code_redemption_quantity, false, String.Empty, 1, "coin");

                return;
            }

            bool isExpired = false;

            #region isExpired

            try
            {
                isExpired = System.Convert.ToBoolean(responseDictionary["isExpired"]);
            }
            catch (KeyNotFoundException ex)
            {
                Debug.LogWarning(ex.ToString());
            }
            catch (NullReferenceException ex)
            {
                Debug.LogWarning(ex.ToString());
            }
            catch (FormatException ex)
            {
                Debug.LogWarning(ex.ToString());
            }

            #endregion Convert

            // Expired path passes the expiry text as received, without parsing it as a date.
            if (isExpired)
            {
                string promotion_expiry_date = string.Empty;

                #region promotion_expiry_date

                try
                {
                    promotion_expiry_date = System.Convert.ToString(responseDictionary["promotion_expiry_date"]);
                }
                catch (KeyNotFoundException ex)
                {
                    Debug.LogWarning(ex.ToString());
                }
                catch (NullReferenceException ex)
                {
                    Debug.LogWarning(ex.ToString());
                }
                catch (FormatException ex)
                {
                    Debug.LogWarning(ex.ToString());
                }

                #endregion promotion_expiry_date

                if (m_callback != null)
                    m_callback.Invoke((string)promotion_code, false, false, false, false, false, 0, true, promotion_expiry_date, 1, "coin");

                return;
            }

            // No recognised reason was set, so the caller gets a generic failure with every flag
            // false.
            if (m_callback != null)
                m_callback.Invoke((string)promotion_code, false, false, false, false, false, 0, false, String.Empty, 1, "coin");

            return;
        }

        // Success path: quantity defaults to 1 and currency to "coin", matching the values used in
        // every failure callback; a reply with reward_quantity 50 and reward_currency "gem" yields
        // 50 and "gem".
        int reward_quantity = 1;

        #region reward_quantity
        try
        {
            reward_quantity = System.Convert.ToInt32(responseDictionary["reward_quantity"]);
        }
        catch (KeyNotFoundException ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        catch (NullReferenceException ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        catch (FormatException ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        #endregion reward_quantity

        string reward_currency = "coin";

        #region reward_currency
        try
        {
            reward_currency = System.Convert.ToString(responseDictionary["reward_currency"]);
        }
        catch (KeyNotFoundException ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        catch (NullReferenceException ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        catch (FormatException ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        #endregion reward_currency

        // The used flag is written only after the callback runs, keyed by the already upper-cased
        // code that HandleOnKeyboardDoneEvent looks up.
        if (m_callback != null)
            m_callback.Invoke((string)promotion_code, true, false, false, false, false, 0, false, String.Empty, reward_quantity, reward_currency);

        //Remember that the user redeemed this code
        PlayerPrefs.SetInt(promotion_code, 1);
    }

    #region Backdoor code

    /// <summary>
    /// Adds this plugin's debug menu section; nothing is added while either tech flag is off.
    /// </summary>
    public override void _RegisterBackdoor()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGPromotion)
        {
            return;
        }

        Backdoor.AddTitle("[ OGPromotion ]");

        if (!OGKey.EnableAllTech || !OGKey.EnableOGPromotion)
        {
            Backdoor.AddButton(string.Empty, delegate()
            {
                Backdoor.SetStatus("EnableAllTech or EnableOGPromotion false");
            });
        }
        else
        {
            // Toggles the m_logEnabled field and shows its new value as the backdoor status.
            Backdoor.AddButton("Enable/Disable Logs", delegate ()
            {
                m_logEnabled = !m_logEnabled;
                Backdoor.SetStatus("Promotion Log Enabled = " + m_logEnabled);
            });

            Backdoor.AddSpacing();

            // Runs the full keyboard and server flow with HandleOGPromotionDel as the callback, so
            // results appear as native alerts.
            Backdoor.AddButton("Promotion Code", delegate ()
            {
                Redeem(HandleOGPromotionDel);
            });

            Backdoor.AddSpacing();

        }
    }

    /// <summary>
    /// Debug callback whose parameters define the argument order every Invoke above follows.
    /// </summary>
    private void HandleOGPromotionDel(string promotion_code, bool isSuceess, bool isUsed = false, bool isDifferentSku = false, bool isDisableCode = false, bool isExceed = false, int code_redemption_quantity = 0, bool isExpired = false, string promotion_expiry_date = "", int reward_quantity = 1, string reward_currency = "coin")
    {
        // Failure alerts are picked in the order exceeded, expired, used; a different-SKU or
        // disabled code has none of those flags and so gets the invalid-code alert.
        if (!isSuceess)
        {
            if (isExceed)
            {
                NativeHelper.ShowAlert("Code is no longer redeemable", "Sorry, this code has exceeded it's redeemable limit of " + code_redemption_quantity + ".\nStay tune to our Facebook Page for new promotion codes!", "OK");
            }
            else
            if (isExpired)
            {
                NativeHelper.ShowAlert("Code is no longer redeemable", "Sorry, this code has expired.\nExpiry Date: " + promotion_expiry_date + ".\nStay tune to our Facebook Page for new promotion codes!", "OK");
            }
            else
            if (isUsed)
            {
                NativeHelper.ShowAlert("Code already redeemed", "Sorry, this code is already redeemed.\nStay tune to our Facebook Page for new promotion codes!", "OK");
            }
            else
            {
                NativeHelper.ShowAlert("Code is Invalid", "Sorry, the code you entered is invalid. Please check again.\nStay tune to our Facebook Page for new promotion codes!", "OK");
            }
        }
        else
        {
            // The comparison is exact and case-sensitive, so only the string "Coin" takes this
            // branch; any other currency, such as "coin", uses the generic message with the
            // currency text as received.
            if (reward_currency == "Coin")
            {
                NativeHelper.ShowAlert("Code Redemption Successful", "Your promotion code is redeemed successfully\nWe have added " + reward_quantity + " coins for you! Enjoy and share this game!", "OK");
            }
            else
            {
                NativeHelper.ShowAlert("Code Redemption Successful", "Your promotion code is redeemed successfully. We have added " + reward_quantity + " " + reward_currency + " for you! Enjoy and share this game!", "OK");
            }
        }
    }

    #endregion Backdoor code
}
