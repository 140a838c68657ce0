/*
 * Side button for a timed starter-pack offer. Saved keys hold the pack to offer, the current
 * offer's end time and a pending follow-up flag. While the end time lies ahead, the button slides
 * out and counts down each second. On expiry it advances the pack name and hides. Requests that
 * arrive while an offer runs are counted. After that offer ends or is bought, one counted request
 * opens the panel five minutes later, once nothing blocks it.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using ObjectsExtensionMethods;
using UnityEngine.UI;

public class StarterPackController : MonoBehaviour {

    public StarterPackScreen StarterPackPanel { get; set; }

    [SerializeField]
    private Text timeText;

    private Image image;
    private Vector3 startPosition;
    private const string STARTER_PACK_NEXT_PACK = "STARTER_PACK_NEXT_PACK";
    private int countNextPack = 0;
    private float timeMove = 0.2f;
    private Coroutine showTimeCoroutine = null;

    private bool IsBlocked {
        get {
            // Blocked unless the action panel is up and no story animation, tutorial, event panel
            // or screen is showing; every wait below polls this each frame.
            return !PanelManager.Instance.IsActionPanel() || StoryAnimationBlocker.IsBlocked || PlayerInfo.Instance.isTutorial ||
                    PanelManager.Instance.EventPanel.gameObject.activeSelf || ScreenManager.Instance.current != null;
        }
    }

    void Start () {
        startPosition = transform.localPosition;
        image = GetComponent<Image>();
        if (!SaveLoadXML.HasKey(StarterPackScreen.STARTER_PACK_SHOW)) {
            SaveLoadXML.SetValue(StarterPackScreen.STARTER_PACK_SHOW, "starter_pack_a");
        }
        if (SaveLoadXML.HasKey(StarterPackScreen.STARTER_PACK_SCREEN_TIME)) {

            DateTime endTime = SaveLoadXML.GetValue<DateTime>(StarterPackScreen.STARTER_PACK_SCREEN_TIME);
            // If a saved offer is still running at launch, it reappears with its countdown. If it
            // has expired, it is dropped without advancing the pack name.
            if (endTime.Subtract(DateTime.Now) > TimeSpan.Zero) {
                Show();
            } else {
                SaveLoadXML.RemoveKey(StarterPackScreen.STARTER_PACK_SCREEN_TIME);
            }
        } else if (SaveLoadXML.HasKey(STARTER_PACK_NEXT_PACK)) {
            StartCoroutine(WaitCoroutine());
        }
    }

    private IEnumerator ShowTimeCoroutine() {
        
        DateTime endTime = SaveLoadXML.GetValue<DateTime>(StarterPackScreen.STARTER_PACK_SCREEN_TIME);
        TimeSpan time_difference;

        do {
            time_difference = endTime.Subtract(DateTime.Now);

            if (time_difference >= TimeSpan.Zero) {
                // Only the minutes and seconds parts are shown, so a remainder of 1h05m03s reads
                // 05:03.
                timeText.text = String.Format("{0:00}:{1:00}", time_difference.Minutes, time_difference.Seconds);
            }
            yield return new WaitForSeconds(1);
        } while (time_difference > TimeSpan.Zero);
        showTimeCoroutine = null;
        SaveLoadXML.RemoveKey(StarterPackScreen.STARTER_PACK_SCREEN_TIME);
        SaveLoadXML.SetValue(StarterPackScreen.STARTER_PACK_SHOW, GetNextStarterPackName());
        StartPackPanel();
        Hide();
    }

    public string GetNextStarterPackName() {
        // starter_pack_a is followed by mega_sale, and any other name by last_chance.
        return SaveLoadXML.GetValue<string>(StarterPackScreen.STARTER_PACK_SHOW) == "starter_pack_a" ? "mega_sale" : "last_chance";
    }

    public void StartPackPanel() {
        // Each call starts at most one delayed follow-up and consumes one counted request.
        if (countNextPack > 0) {
            StartCoroutine(WiteStarterPackPanelCoroutine());
        }
    }

    public void OnButtonClick() {
        ScreenManager.Instance.CreateScreen("StarterPackPanel", false);
        Hide();
    }

    public void Show() {
        gameObject.SetActive(true);
        AudioManager.Instance.Play((int)EAudio.CLICK, true, 0);
        this.MoveTo(startPosition.x - 152, startPosition.y, timeMove).SetFinalMessage(gameObject, "OnArrivedToShow");
        image.raycastTarget = false;
        // The guard stops a repeated Show from starting a second countdown.
        if (showTimeCoroutine == null) {
            showTimeCoroutine = StartCoroutine(ShowTimeCoroutine());
        }
    }

    public void Hide() {
        // Only an active button slides back. Clicks stay off afterwards because OnArrivedToHide
        // does nothing.
        if (gameObject.activeSelf) {
            AudioManager.Instance.Play((int)EAudio.CLICK, true, 0);
            this.MoveTo(startPosition.x, startPosition.y, timeMove).SetFinalMessage(gameObject, "OnArrivedToHide");
            image.raycastTarget = false;
        }
    }

    public void PurchasHide() {
        if (StarterPackPanel) {
            StarterPackPanel.ToolAnimation();
        }
        Hide();
        if (showTimeCoroutine != null) {
            // Stopping the countdown skips its expiry steps, so a purchase neither clears the
            // end-time key nor advances the pack name.
            StopCoroutine(showTimeCoroutine);
            showTimeCoroutine = null;
        }
        StartPackPanel();
    }

    public void CreateStarterPackPanel() {
        Debug.Log("CreateStarterPackPanel() " + SaveLoadXML.HasKey(StarterPackScreen.STARTER_PACK_SCREEN_TIME));
        // With no offer running, the panel opens now or once unblocked; otherwise the request is
        // counted for StartPackPanel.
        if (!SaveLoadXML.HasKey(StarterPackScreen.STARTER_PACK_SCREEN_TIME)) {
            if (IsBlocked) {
                StartCoroutine(WaitCoroutine());
            } else {
                ScreenManager.Instance.CreateScreen("StarterPackPanel", false);
            }
        }
        else {
            countNextPack++;
        }
    }

    private void OnArrivedToShow() {
        image.raycastTarget = true;
    }

    private void OnArrivedToHide() {
    }

    private IEnumerator WaitCoroutine() {
        while (IsBlocked) {
            yield return null;
        }
        ScreenManager.Instance.CreateScreen("StarterPackPanel", false);
    }

    private IEnumerator WiteStarterPackPanelCoroutine() {
        countNextPack--;
        // The saved flag marks a pending follow-up across restarts. It is cleared after the
        // 300-second delay and before the wait for unblocking.
        SaveLoadXML.SetValue(STARTER_PACK_NEXT_PACK, true);
        yield return new WaitForSeconds(5 * 60);
        SaveLoadXML.RemoveKey(STARTER_PACK_NEXT_PACK);
        while (IsBlocked) {
            yield return null;
        }
        ScreenManager.Instance.CreateScreen("StarterPackPanel", false);
    }
}
