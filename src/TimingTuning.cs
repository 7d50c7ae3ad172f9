/*
 * Debug display of swing timing. Update advances a logic timer every frame, StartLog and ClickTime
 * take two readings of it, and LogHitTiming draws the measured interval and the allowed hit window
 * as markers on a 700-unit bar centred on zero. The Set methods must supply total time, window
 * start and window length before a click is drawn, and the switch methods toggle parts of the
 * display.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 某目標區塊的感應時機
/// 最後面提供一個按鈕來調整     控制底下紅色條條滑動或不滑動
/// </summary>
public class TimingTuning : MonoBehaviour
{
    public Image LightImage;
    public Image SlidingBarImage;
    public Image EnableZoneImage;
    public Image ClickTimingImage;
    public Text VelocityText;

    public float TotalTime; // 整個滑動時間
    public float HitBackStartTime;

    public float StartTime; // 目標時間 的 開始時間
    public float EndTime; // 同上結束時間
    public float Interval;// 同上區間長度
    public float EnableInterval; // 目標時間 的可評論(回擊)區間
    public float EnableStartTime; // 上面的開始時間
    /// <summary>
    /// Counts up from zero once the component starts updating and is never reset here; StartTime
    /// and EndTime are readings of it.
    /// </summary>
    public float timer; // 邏輯時間

    // 給 低速曲線 呼叫
    public void SlowNotification(bool isSlow)
    {
        if (isSlow)
        {
            VelocityText.text = "慢";
        }
        else
        {
            VelocityText.text = "快";
        }
    }

    public void IsInHitBackZone(bool isInZone)
    {
        if (isInZone)
        {
            LightImage.color = Color.green;
        }
        else
        {
            LightImage.color = Color.red;
        }
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
    }

    /// <summary>
    /// Each time becomes a position as its fraction of TotalTime times 700, minus 350, so TotalTime
    /// must be positive. For example, TotalTime 2 and EnableStartTime 0.5 give 175 - 350 = -175,
    /// and EnableInterval 0.2 gives a width of 70. Lerp clamps its fraction to 0..1, so markers
    /// stay within -350..350, but the width is not clamped.
    /// </summary>
    public void LogHitTiming()
    {
        EnableZoneImage.transform.localPosition = new Vector3(Mathf.Lerp(0.0f,700.0f,EnableStartTime/TotalTime)-350.0f,EnableZoneImage.transform.localPosition.y,0.0f);
        EnableZoneImage.rectTransform.sizeDelta = new Vector2(EnableInterval/TotalTime*700.0f, EnableZoneImage.rectTransform.sizeDelta.y);

        ClickTimingImage.transform.localPosition = new Vector3(Mathf.Lerp(0.0f, 700.0f, Interval / TotalTime) - 350.0f, ClickTimingImage.transform.localPosition.y, 0.0f);
    }
    public void StartLog()
    {
        StartTime = timer;
    }
    /// <summary>
    /// Needs StartLog to have run first; otherwise Interval is measured from the start of the
    /// timer.
    /// </summary>
    public void ClickTime()
    {
        EndTime = timer;
        Interval = EndTime - StartTime;
        LogHitTiming();
    }

    public void SetTotalTime(float totalTime)
    {
        TotalTime = totalTime;
    }

    public void SetEnableZoneSize(float enableTime)
    {
        EnableInterval = enableTime;
    }

    public void SetEnableStartTime(float startTime)
    {
        EnableStartTime = startTime;
    }

    public void SlideSwitch()
    {
        SlidingBarImage.gameObject.SetActive(!SlidingBarImage.gameObject.activeSelf);
    }

    public void LightSwitch()
    {
        LightImage.gameObject.SetActive(!LightImage.gameObject.activeSelf);
        VelocityText.gameObject.SetActive(!VelocityText.gameObject.activeSelf);
    }
}
