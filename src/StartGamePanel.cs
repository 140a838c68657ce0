/*
 * Main start screen. It toggles the login and logout buttons from the authentication state and
 * keeps them in sync through ProfileEvents. It starts a new game through an internet check and a
 * version check, and shows a two-part intro before the first game. isBlockNewGame is set when a
 * start begins and cleared only in StartNewGame. While it is set, NewGame, the settings button and
 * the login button do nothing.
 */
using BRILATIA.Social;
using ERS;
using UnityEngine;
using UnityEngine.UI;

public class StartGamePanel : MonoBehaviour
{
    [SerializeField]
    private Button new_game_button;
    [SerializeField]
    private Button settings_button;
    [SerializeField]
    private Button f_button;
    [SerializeField]
    private Button logout_button;

    /// <summary>
    /// Stays true while a start is pending; only StartNewGame resets it.
    /// </summary>
    private bool isBlockNewGame;

    void Start()
    {
        Debug.Log("StartGamePanel::Start");
        logout_button.gameObject.SetActive(SocialHolder.Instance.IsAuthenticated);
        f_button.gameObject.SetActive(!SocialHolder.Instance.IsAuthenticated);

        ProfileEvents.OnLoginStarted += OnLoginStarted;
        ProfileEvents.OnLoginFinished += OnLoginFinished;
        ProfileEvents.OnLogoutFinished += OnLogoutFinished;
    }

    private void OnLoginStarted(Provider provider, bool autoLogin, string payload)
    {
        Debug.Log("StartGamePanel::OnLoginStarted: " + provider.ToString() + " autoLogin: " + autoLogin);
    }

    private void OnLoginFinished(UserProfile userProfile, bool autoLogin, string payload)
    {
        Debug.Log("StartGamePanel::OnLoginFinished  " + CloudLoader.Instance.IsAuthenticated() + "  " + autoLogin);

        logout_button.gameObject.SetActive(true);
        f_button.gameObject.SetActive(false);
    }

    private void OnLogoutFinished(Provider provider)
    {
        logout_button.gameObject.SetActive(false);
        f_button.gameObject.SetActive(true);
    }

    public void NewGame()
    {
        if (isBlockNewGame)
            return;

        isBlockNewGame = true;

        AudioManager.Instance.Play((int)EAudio.CLICK);
        // OnVersionCheck is the first callback and StartNewGame the second, so the game can start
        // with or without the version check.
        InternetConnection.CheckInternetConnected(OnVersionCheck, StartNewGame, false);
    }

    private void StartGame()
    {
        StartNewGame();
    }

    void StartNewGame()
    {
        isBlockNewGame = false;
        MainMenu.Instance.NewGame();

        // The intro plays only when the tutorial is incomplete and the key is missing from both
        // stores.
        if (!GameData.current.isTutorialCompleted &&
            !SaveLoadXML.HasKey("StartShowCriminalist") &&
            !SaveLoadXML.GetGameData().HasKey("StartShowCriminalist"))
        {
            var intro = ScreenManager.Instance.CreateScreen("IntroScreen").GetComponent<ScreenBase>();
            // The second intro opens only after the first closes. The key is written after the
            // second closes, so quitting between them shows both intros again next time.
            intro.onDestroy += () =>
            {
                var secondIntro = ScreenManager.Instance.CreateScreen("IntroScreen2").GetComponent<ScreenBase>();
                secondIntro.onDestroy += () =>
                {
                    SaveLoadXML.GetGameData().SetValue("StartShowCriminalist", true);
                };
            };
        }
    }

    private void OnVersionCheck()
    {
        var instance = VersionCheckerScript.Instance;

        // Only the latest and failed-check cases start the game. Not-latest opens the update panel
        // and deprecated does nothing. In these two cases isBlockNewGame stays set.
        switch (instance.state)
        {
            case VersionCheckerScript.CheckVersionResult.CVR_IS_LATEST:
                StartGame();
                break;

            case VersionCheckerScript.CheckVersionResult.CVR_IS_NOT_LATEST:
                Debug.Log("Not latest.");
                ScreenManager.Instance.CreateScreen("UpdatePanel");
                break;

            case VersionCheckerScript.CheckVersionResult.CVR_IS_DEPRECATED:
                Debug.Log("Deprecated.");
                break;

            // A failed check still lets play continue.
            default:
                Debug.LogWarning("Failed to check version.");
                StartGame();
                break;
        }
    }

    public void ShowSettingsPanel()
    {
        if (isBlockNewGame)
            return;

        ScreenManager.Instance.CreateScreen("SettingsPanel");
    }
    
    public void SocialHolderLogout()
    {
        SocialHolder.Instance.SocialLogout();
    }

    public void SocialHolderLogin(string providerTypeStr)
    {
        if (isBlockNewGame)
            return;

        // Opens the login confirmation screen instead of logging in directly.
        ScreenManager.Instance.CreateScreen("AttentionLoginMMPanel");
    }

    void OnDestroy()
    {
        // Unsubscribing stops these handlers from touching the buttons after this panel is
        // destroyed.
        ProfileEvents.OnLoginStarted -= OnLoginStarted;
        ProfileEvents.OnLoginFinished -= OnLoginFinished;
        ProfileEvents.OnLogoutFinished -= OnLogoutFinished;
    }
}
