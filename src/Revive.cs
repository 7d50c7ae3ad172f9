/*
 * Drives the revive offer panel, where a ten-step bouncing-ball countdown offers a rewarded video.
 * The offer ends either in a reward or in a fade-out that hands control back through a delegate.
 * ShowUpReviveScene resets the counter and starts the ReviveCountDown coroutine by its string
 * name. The coroutine, the ad reward handler, the video button and the no-thanks button all stop
 * it by that same name. Init must run first so the ad events reach this object, and shows, closes
 * and watches are counted in the shared GameDb.
 */
using UnityEngine;
using UnityEngine.UI;

public class Revive : MonoBehaviour
{
    public Text OneMoreBallText;
    public Text CountDownText;
    public Text NoThanksText;
    public Image BgImage;
    public Image BallShadowImage;
    public Image BallImage;
    public Image WatchVideoImage;
    public Image WatchVideoShadowImage;

    /// <summary>
    /// Invoked after the panel has faded out and been deactivated, both when the player declines
    /// and when the countdown runs out.
    /// </summary>
    public delegate void NoThanksBtn_Event();
    public NoThanksBtn_Event NoThanksBtnClick_Delegate;

    /// <summary>
    /// Invoked from OnVideoReward once a rewarded video completes, or directly in revive testing
    /// mode.
    /// </summary>
    public delegate void VideoReward_Event();
    public VideoReward_Event VideoReward_Delegate;

    /// <summary>
    /// Steps left in the countdown; each ball drop lowers it by one, from 10 down to 0.
    /// </summary>
    private int counter = 10;

    public void Init()
    {
        // Removing each handler before adding it keeps repeated Init calls from subscribing twice,
        // which would double the counters and reward callbacks.
        TechMgr.Ad.OnVideoOpening -= OnVideoOpen;
        TechMgr.Ad.OnVideoRewarded -= OnVideoReward;
        TechMgr.Ad.OnVideoClosed -= OnVideoClosed;
        TechMgr.Ad.OnVideoFailedToLoad -= OnVideoFailedToLoad;
        TechMgr.Ad.OnVideoLoaded -= OnVideoLoaded;
        TechMgr.Ad.OnVideoOpening += OnVideoOpen;
        TechMgr.Ad.OnVideoRewarded += OnVideoReward;
        TechMgr.Ad.OnVideoClosed += OnVideoClosed;
        TechMgr.Ad.OnVideoFailedToLoad += OnVideoFailedToLoad;
        TechMgr.Ad.OnVideoLoaded += OnVideoLoaded;
    }

    public void ShowUpReviveScene()
    {
        // Reset here so a second showing starts again from 10 rather than from 0.
        counter = 10;
        CountDownText.text = counter + string.Empty;
        StartCoroutine("ReviveCountDown");
        TechMgr.Datastore.GameDb.NumOfReviveShow++;
    }

    public System.Collections.IEnumerator ReviveCountDown()
    {
        // Restores raycast targets and full colours, since the previous close faded every element
        // to alpha 0 and the no-thanks path switched input off.
        WatchVideoImage.raycastTarget = true;
        NoThanksText.raycastTarget = true;
        OneMoreBallText.color = new Color(1, 1, 1, 1);
        CountDownText.color = new Color(1, 1, 1, 0.3f);
        NoThanksText.color = new Color(1, 1, 1, 1);
        BgImage.color = new Color(0, 0, 0, 0.85f);
        BallImage.color = new Color(1, 1, 1, 1);
        BallShadowImage.color = new Color(1, 1, 1, 0.2f);
        WatchVideoImage.color = new Color(1, 1, 1, 1);
        WatchVideoShadowImage.color = new Color(1, 1, 1, 0.2f);
        yield return new WaitForEndOfFrame();
        // Slides the panel into view; only when the slide ends does the scene state change and
        // back navigation become allowed.
        LeanTween.moveLocalX(gameObject, 0, 0.35f).setEase(LeanTweenType.easeOutQuint).setOnComplete(delegate ()
        {
            Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_ReviveShow);
            Singleton<GameMgr>.Instance.canBack = true;
        });
        // Each pass is one bounce of 0.9 s: a 0.45 s drop with the shadow widening, then a 0.45 s
        // rise with it shrinking.
        while (true)
        {
            LeanTween.moveLocalY(BallImage.gameObject, -23.0f, 0.45f).setEase(LeanTweenType.easeInQuad);
            LeanTween.value(BallShadowImage.gameObject, (Vector2 obj) =>
            {
                BallShadowImage.rectTransform.sizeDelta = obj;
            }, new Vector2(67.88f, 32.36f), new Vector2(107.93f, 32.36f), 0.45f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
            {
                // The decrement lives in the drop tween's completion callback, so the check below
                // reads the value it set.
                counter -= 1;
                CountDownText.text = counter + string.Empty;
            });
            yield return new WaitForSeconds(0.45f);

            // From 10, the tenth drop reaches 0 roughly 8.55 s after the loop begins (nine full
            // bounces plus one drop). The panel then fades over 0.4 s and closes as if declined,
            // which is also counted as a close.
            if (counter == 0)
            {
                LeanTween.textAlpha(OneMoreBallText.rectTransform, 0, 0.4f);
                LeanTween.textAlpha(CountDownText.rectTransform, 0, 0.4f);
                LeanTween.textAlpha(NoThanksText.rectTransform, 0, 0.4f);
                LeanTween.alpha(BgImage.rectTransform, 0, 0.4f);
                LeanTween.alpha(BallShadowImage.rectTransform, 0, 0.4f);
                LeanTween.alpha(BallImage.rectTransform, 0, 0.4f);
                LeanTween.alpha(WatchVideoImage.rectTransform, 0, 0.4f);
                LeanTween.alpha(WatchVideoShadowImage.rectTransform, 0, 0.4f).setOnComplete(delegate ()
                {
                    TechMgr.Datastore.GameDb.NumOfReviveClose++;
                    gameObject.transform.localPosition = new Vector3(2000, 0, 0);
                    gameObject.SetActive(false);
                    NoThanksBtnClick_Delegate();
                });
                StopCoroutine("ReviveCountDown");
            }
            LeanTween.moveLocalY(BallImage.gameObject, 496.5f, 0.45f).setEase(LeanTweenType.easeOutQuad);
            LeanTween.value(BallShadowImage.gameObject, (Vector2 obj) =>
            {
                BallShadowImage.rectTransform.sizeDelta = obj;
            }, new Vector2(107.93f, 32.36f), new Vector2(67.88f, 32.36f), 0.45f).setEase(LeanTweenType.easeOutQuad);

            yield return new WaitForSeconds(0.45f);

        }
    }

    public void OnVideoOpen()
    {
        // Set when the ad opens and cleared only in OnVideoReward within this class.
        Singleton<GameMgr>.Instance.isAdsShowing = true;
    }

    public void OnVideoReward(string item, double reward)
    {
        // Records the watch in both the daily tally and the revive tally before handing control to
        // the reward delegate.
        TechMgr.Datastore.GameDb.NumOfTodayVideoWatch++;
        TechMgr.Datastore.GameDb.NumOfReviveWatch++;
        VideoReward_Delegate();
        StopCoroutine("ReviveCountDown");

        Singleton<GameMgr>.Instance.isAdsShowing =false;
    }

    public void OnVideoClosed() { }

    public void OnVideoFailedToLoad(string isload) { }

    public void OnVideoLoaded() { }

    public void OnWatchVideoDown()
    {
        // Press feedback: drops the button over 0.05 s to y -497 and hides its shadow.
        LeanTween.moveLocalY(WatchVideoImage.gameObject, -497.0f, 0.05f);
        WatchVideoShadowImage.enabled = false;
    }

    public void OnWatchVideoUp()
    {
        // In revive testing mode the reward path runs at once without showing a video;
        // OnVideoReward then stops the countdown itself.
        if (Singleton<GameMgr>.Instance.IsTestingRevive == true)
        {
            OnVideoReward(string.Empty, 100f);
            return;
        }

        // Stopping the countdown first keeps the timer from expiring and closing the panel while
        // the video plays.
        StopCoroutine("ReviveCountDown");
        TechMgr.Ad.ShowVideo();
    }

    public void OnNoThanksClick()
    {
        // Input is switched off first so a second tap cannot repeat the close during the 0.4 s
        // fade.
        WatchVideoImage.raycastTarget = false;
        NoThanksText.raycastTarget = false;
        StopCoroutine("ReviveCountDown");
        TechMgr.Datastore.GameDb.NumOfReviveClose++;
        LeanTween.textAlpha(OneMoreBallText.rectTransform, 0, 0.4f);
        LeanTween.textAlpha(CountDownText.rectTransform, 0, 0.4f);
        LeanTween.textAlpha(NoThanksText.rectTransform, 0, 0.4f);
        LeanTween.alpha(BgImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(BallShadowImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(BallImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(WatchVideoImage.rectTransform, 0, 0.4f);
        // The callback hangs on the last of eight equal 0.4 s fades, then parks the panel at x
        // 2000 and deactivates it.
        LeanTween.alpha(WatchVideoShadowImage.rectTransform, 0, 0.4f).setOnComplete(delegate ()
        {
            gameObject.transform.localPosition = new Vector3(2000, 0, 0);
            gameObject.SetActive(false);
            NoThanksBtnClick_Delegate();
        });
    }

    /// <summary>
    /// Hides instantly with no fade and no delegate call, stopping the countdown and any other
    /// coroutine on this object.
    /// </summary>
    public void ResetOnLeaveScene()
    {
        this.StopAllCoroutines();
        this.gameObject.SetActive(false);
    }

}
