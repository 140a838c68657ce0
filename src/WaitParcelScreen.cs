/*
 * Counts down each second to the parcel button's next parcel time, then opens "GetParcelPanel".
 * Closing re-shows the parcel button only while isTopPanelHide is set; finishing clears it first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WaitParcelScreen : ScreenBase {
    [SerializeField]
    private Text timerText;

    private AudioSource sound;

    private void Start() {
        StartCoroutine(ShowTimeCoroutine());
        onDestroy += delegate { if (isTopPanelHide) PanelManager.Instance.ParcelButton.Show(); };
        sound=GetComponent<AudioSource>();
    }

    public void OnButtonClick() {
        Destroy(this.gameObject);
    }

    private IEnumerator ShowTimeCoroutine() {
        TimeSpan time_difference;
        do {
            // The first tick runs inside StartCoroutine before sound is assigned, so the null
            // check skips that tick's sound.
            if (!GameData.current.mute&&sound) {
                sound.Play();
            }
            time_difference = PanelManager.Instance.ParcelButton.nextParcelTime.Subtract(DateTime.Now);
            if (time_difference >= TimeSpan.Zero)
            {
                // 1h 5m 9s left shows "01:05:09"; whole days are dropped because only Hours is
                // used.
                timerText.text = string.Format("{0:00}:{1:00}:{2:00}", time_difference.Hours, time_difference.Minutes, time_difference.Seconds);
            }
            yield return new WaitForSeconds(1);
        } while (time_difference > TimeSpan.Zero);
        isTopPanelHide = false;
        ScreenManager.Instance.CreateScreen("GetParcelPanel",true);
    }
}
