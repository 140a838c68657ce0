/*
 * Facebook login button that is visible only while the user is not authenticated. It tags its
 * login requests with its own payload, so the blocker panel appears only for manual logins started
 * here. It listens to ProfileEvents from Start until OnDestroy. isBlock drops repeated clicks
 * until the attempt is cancelled, fails, or the connection check takes its second callback.
 */
using BRILATIA.Social;
using UnityEngine;
using UnityEngine.UI;

public class FacebookLoginController : MonoBehaviour
{
    private bool isBlock = false;

    private void Start()
    {
        // Login state is re-read after each finished login, so a successful login hides the
        // button.
        gameObject.SetActive(!SocialHolder.Instance.IsAuthenticated);

        ProfileEvents.OnLoginStarted += OnLoginStarted;
        ProfileEvents.OnLoginFinished += OnLoginFinished;
        ProfileEvents.OnLoginCancelled += OnLoginCancelled;
        ProfileEvents.OnLoginFailed += OnLoginFailed;
    }

    private void OnLoginStarted(Provider provider, bool autoLogin, string payload)
    {
        Debug.Log("FacebookLoginController::OnLoginStarted: " + provider.ToString() + " autoLogin: " + autoLogin);
        // Automatic logins and logins started elsewhere do not raise the blocker panel.
        if (payload == "FacebookLoginController" && autoLogin == false)
            CloudLoader.Instance.CreateBlockerLoginPanel();
    }

    private void OnLoginFinished(UserProfile userProfile, bool autoLogin, string payload)
    {
        Debug.Log("FacebookLoginController::OnLoginFinished  ");
        gameObject.SetActive(!SocialHolder.Instance.IsAuthenticated);
    }

    private void OnLoginCancelled(Provider provider, bool autoLogin, string payload)
    {
        Debug.Log("FacebookLoginController::OnLoginCancelled  ");
        isBlock = false;
    }

    private void OnLoginFailed(Provider provider, string message, bool autoLogin, string payload)
    {
        Debug.Log("SocialHolder FacebookLoginController: " + provider.ToString() + " autoLogin: " + autoLogin + " error: " + message);
        isBlock = false;
    }

    public void OnButtonClick()
    {
        if (isBlock)
            return;

        isBlock = true;

        var targetProvider = Provider.fromString("facebook");

        AudioManager.Instance.Play(AudioManager.AudioType.Click, true);
        // The first callback starts the social login with this class's payload; the second
        // releases isBlock so the button can be pressed again.
        InternetConnection.CheckInternetConnected(() =>
        {
            SocialHolder.Instance.SocialLogin(targetProvider, "FacebookLoginController");
        }, () =>
        {
            isBlock = false;
        }, true);
    }

    void OnDestroy()
    {
        // Unsubscribing stops these handlers from running after this object is destroyed.
        ProfileEvents.OnLoginStarted -= OnLoginStarted;
        ProfileEvents.OnLoginFinished -= OnLoginFinished;
        ProfileEvents.OnLoginCancelled -= OnLoginCancelled;
        ProfileEvents.OnLoginFailed -= OnLoginFailed;
    }
}
