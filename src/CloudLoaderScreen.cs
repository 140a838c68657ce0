/*
 * Two-step confirmation dialog for restoring a cloud save: the first OK swaps in a second
 * confirmation text; the second runs loadAction, reloads strings and either loads the game scene
 * or, from the main menu, calls MainMenu.NewGame. WindowShow reveals the window and lets a click
 * on the screen cancel. If it closes without a load while authenticated and with the window shown,
 * the player gets rewardCash.
 */
using BRILATIA.Iap;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CloudLoaderScreen : ScreenBase {
    [SerializeField]
    private Image window;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private GameObject LoadText;

    public System.Action loadAction;
    private bool isPressButtonOk = false;
    private bool isLoadProgress = false;

    [SerializeField] private float rewardCash = 25;

    public override void Awake()
    {
        // Set before base.Awake runs, so ScreenBase sees whether the cash panel is showing now.
        isTopPanelHide = (PlayerInfo.Instance.CashPanel != null && PlayerInfo.Instance.CashPanel.gameObject.activeInHierarchy);

        base.Awake();
    }

    // Use this for initialization
    void Start ()
    {
        Debug.Log("--CloudLoaderScreen::Start()");
	}

    public void WindowShow()
    {
        LoadText.SetActive(false);
        window.gameObject.SetActive(true);
        onClick += OnClickCancel;
    }

	public void OnClickOk() {
        if(isPressButtonOk)
        {
            // Set before loading so OnDestroy skips the cash reward.
            isLoadProgress = true;

            // loadAction must be assigned before the second press.
            loadAction();
            GameStrings.LoadBaseStrings();
            // No MainMenu instance means the dialog is outside the main menu, so the game is
            // loaded straight into the game scene.
            if (MainMenu.Instance == null)
            {
                GameStrings.LoadCharacterStrings();
                PlayerInfo.Instance.LoadGame();
                SceneManager.LoadScene((int)SceneIndexes.GAMESCREEN);
            }
            else
            {
                MainMenu.Instance.NewGame();
            }
            Destroy(gameObject);
        }
        else
        {
            isPressButtonOk = true;
            descriptionText.text = Localization.Instance.GetLocale("CLOUD_LOADER_RECORDS2");
        }
    }

    public void OnClickCancel()
    {
        Destroy(gameObject);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        Debug.Log("--CloudLoaderScreen onDestroy: " + SocialHolder.Instance.IsAuthenticated);
        // Cancelling the shown window while logged in, with the default rewardCash, adds 25.
        if (SocialHolder.Instance.IsAuthenticated && !isLoadProgress && window.gameObject.activeSelf)
        {
            PlayerInfo.Instance.CashPanel.AddCash(rewardCash, true);
        }
    }
}
