/*
 * Button for a timed parcel. The next ready time is saved, and a coroutine polls it to switch
 * between the waiting and ready labels. A click opens the matching panel and slides the button
 * away. For character 0, the first parcel counts as ready until PARCEL_TIME_FIRST is saved. Hide
 * turns clicks off, and only the end of Show's slide turns them back on.
 */
using DG.Tweening;
using ObjectsExtensionMethods;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParcelController : MonoBehaviour {

    [SerializeField]
    private GameObject ParcelButtonText;
    [SerializeField]
    private GameObject ParcelButtonTextActive;

    public DateTime nextParcelTime;
    private Image image;
    private const string PARCEL_TIME = "PARCEL_TIME";
    private const string PARCEL_TIME_FIRST = "PARCEL_TIME_FIRST";
    private Vector3 startPosition = new Vector3();
    private float timeMove = 0.2f;
    private bool isActiveShow = false;

    // Use this for initialization
    void Start() {
        startPosition = transform.localPosition;
        image = GetComponent<Image>();
        if (!SaveLoadXML.HasKey(PARCEL_TIME)) {
            DateTime now = DateTime.Now;
            // On the first run the wait is 20 minutes for character 0 before its first parcel is
            // claimed, and 60 minutes otherwise.
            Save(now.AddMinutes((GameData.current.currentCharacterID != 0 || SaveLoadXML.GetGameData().HasKey(PARCEL_TIME_FIRST)) ? 60 : 20));
        } else {
            nextParcelTime = SaveLoadXML.GetValue<DateTime>(PARCEL_TIME);
        }
        
        StartCoroutine(ShowTimeCoroutine());

    }

    private IEnumerator ShowTimeCoroutine() {
        while (true) {
            // This check repeats every 2 seconds. An unclaimed first parcel for character 0 shows
            // as ready whatever the timer says.
            if (GameData.current.currentCharacterID == 0 && !SaveLoadXML.GetGameData().HasKey(PARCEL_TIME_FIRST)) {
                ShowActionAnmation(true);
            } else if (nextParcelTime.Subtract(DateTime.Now) > TimeSpan.Zero) {
                ShowActionAnmation(false);
            } else {
                ShowActionAnmation(true);
            }

            yield return new WaitForSeconds(2);
        }
    }

    public void ShowActionAnmation(bool isShow) {
        ParcelButtonText.SetActive(!isShow);
        ParcelButtonTextActive.SetActive(isShow);
        if (isShow) {
            // isActiveShow makes the idle sound start once per switch to ready rather than on
            // every poll; switching back to waiting rearms it.
            if (!isActiveShow) {
                isActiveShow = true;
                StartCoroutine(WaitAudioPlayCoroutine());
            }
        } else {
            isActiveShow = false;
        }
    }

    public void OnButtonClick() {
        if (GameData.current.currentCharacterID == 0 && !SaveLoadXML.GetGameData().HasKey(PARCEL_TIME_FIRST)) {
            // The flag is saved before a panel is chosen, so this first-parcel branch runs only
            // once.
            SaveLoadXML.GetGameData().SetValue(PARCEL_TIME_FIRST, "true");
            if (nextParcelTime.Subtract(DateTime.Now) > TimeSpan.Zero) {
                ScreenManager.Instance.CreateScreen("WaitParcelPanel", false);
            } else {
                ScreenManager.Instance.CreateScreen("GetParcelPanel", false);
            }
        } else if (ParcelButtonTextActive.activeSelf) {
            ScreenManager.Instance.CreateScreen("GetParcelPanel", false);
        } else {
            ScreenManager.Instance.CreateScreen("WaitParcelPanel", false);
        }
        Hide();
    }

    public void Show() {
        AudioManager.Play("click_key", true);
        this.MoveTo(startPosition.x, startPosition.y, timeMove).SetFinalMessage(gameObject, "OnArrivedToStart");
    }

    public void Hide() {
        AudioManager.Play("click_key", true);
        // Slides 100 units right and turns clicks off until OnArrivedToStart runs after a Show.
        this.Move(100, 0, timeMove);
        image.raycastTarget = false;
    }

    public void Save() {
        SaveLoadXML.SetValue(PARCEL_TIME, nextParcelTime);
    }

    public void Save(DateTime dateTime) {
        nextParcelTime = dateTime;
        Save();
    }

    private void OnArrivedToStart() {

        image.raycastTarget = true;
    }


    private IEnumerator WaitAudioPlayCoroutine() {
        // Holds the ready sound back while an event panel, story animation or tutorial is up,
        // checking every frame.
        while (PanelManager.Instance.EventPanel.gameObject.activeSelf || StoryAnimationBlocker.IsBlocked || PlayerInfo.Instance.isTutorial) {
            yield return null;
        }
        AudioManager.Play("parcel_active_idle", true);
    }


}
