/*
 * Button click plays a sound and starts a connectivity check; OnUpdate opens the market page for
 * this app, OnExite just closes.
 */
using UnityEngine;

public class UpdateScreen : ScreenBase {
    private bool isBlock;
    public void OnBttnClick() {
        if (!isBlock) {
            AudioManager.Instance.Play((int)EAudio.CLICK, true, 0f);
            // isBlock is never reset, so further clicks are ignored.
            isBlock = true;
            InternetConnection.CheckInternetConnected(OnUpdate, OnExite, false);
        }
    }

    private void OnUpdate() {
        Application.OpenURL("market://details?id=" + Application.identifier);
        Destroy(this.gameObject);
    }

    private void OnExite() {
        Destroy(this.gameObject);
    }
}
