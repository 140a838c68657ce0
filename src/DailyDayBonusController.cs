/*
 * Drives the daily-bonus button. On first use it schedules the bonus five minutes ahead, then
 * polls every two seconds and shows the button image and its animation once nextDailyBonusTime has
 * passed. A click is accepted only after an NTP check confirms a connection and a device clock
 * close to server time. The click then hides the button while the bonus screen is open and
 * restores it when that screen is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyDayBonusController : MonoBehaviour
{
    private Image image;
    private Animator animator;

    private void Awake()
    {
        image = GetComponent<Image>();
        animator = GetComponent<Animator>();
        // MinValue means no bonus has been scheduled yet, so the first wait is five minutes and
        // the button starts hidden.
        if (GameData.current.nextDailyBonusTime == DateTime.MinValue)
        {
            GameData.current.nextDailyBonusTime = System.DateTime.Now.AddMinutes(5);
            Hide();
        }
    }

    private void OnEnable()
    {
        // Unity stops coroutines when the object is deactivated, so the poll restarts each time
        // the button is re-enabled after the bonus screen closes.
        StartCoroutine(ShowTimeCoroutine());
    }

    private IEnumerator ShowTimeCoroutine()
    {
        while (true)
        {
            ShowActionAnmation(!(GameData.current.nextDailyBonusTime.Subtract(DateTime.Now) > TimeSpan.Zero));
            yield return new WaitForSeconds(2);
        }
    }

    public void ShowActionAnmation(bool isShow)
    {
        if (isShow)
        {
            Show();
            ShowButtonAnim();
        }
        else
        {
            // Only the animation is turned off here; the image keeps whatever visibility it had.
            HideButtonAnim();
        }
    }

    public void OnButtonClick()
    {
       
        if (CheckNtpTime())
        {
            AudioManager.Instance.Play((int)EAudio.CLICK);
            var bonusScreen = ScreenManager.Instance.CreateScreen("DailyDayBonusPanel").GetComponent<ScreenBase>();
            bonusScreen.onDestroy += () =>
            {
                // Re-activating triggers OnEnable, which restarts the two-second poll.
                gameObject.SetActive(true);
                AudioManager.Instance.Play((int)EAudio.CLICK);
            };

            gameObject.SetActive(false);
        }
    }


    public void Show()
    {
        image.enabled = true;
    }

    public void Hide()
    {
        image.enabled = false;
    }

    public void ShowButtonAnim()
    {
        animator.enabled = true;
    }

    public void HideButtonAnim()
    {
        animator.enabled = false;
    }

    private bool CheckNtpTime()
    {
        double ntpTime = CheckTime.NtpTime();
        // A zero result is treated as no connection.
        if (ntpTime == 0)
        {
            ScreenManager.CreateNotConnectedScreen();
            return false;
        }

        var diff = DateTime.UtcNow.Subtract(new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

        // Example: a gap of 5,000,000 between ntpTime and diff scales to 500, which passes;
        // anything that scales to 1000 or more fails and shows the date-time hint.
        var diffTime = Math.Abs(ntpTime - diff) / 10000;

        bool result = diffTime < 1000;

        if (!result)
        {
            ScreenManager.CreateHintScreen("CHECK_DATE_TIME");
        }

        return result;
    }
}
