/*
 * Keeps the three social login buttons disabled while a login started from this screen is under
 * way or a user is authenticated, and enabled otherwise. Start subscribes five handlers to the
 * profile events and sets the first button state from SocialHolder.Instance.IsAuthenticated, and
 * OnDestroy removes the same five. SocialLogin locks the buttons and passes the payload
 * "SocialScreenN", which the login handlers compare against so they react only to logins started
 * here. Cancel, failure and any logout unlock the buttons again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialScreenN : MonoBehaviour
{
    [SerializeField] private Button FacebookLoginButton;
    [SerializeField] private Button TwitterLoginButton;
    [SerializeField] private Button GoogleLoginButton;

    void Start()
    {
        Debug.Log("SocialScreenN: Start()");

        // subscribe for login/logout events
        BRILATIA.Social.ProfileEvents.OnLoginStarted += _OnLoginStarted;

        BRILATIA.Social.ProfileEvents.OnLoginCancelled += _OnLoginCancelled;

        BRILATIA.Social.ProfileEvents.OnLoginFailed += _OnLoginFailed;

        BRILATIA.Social.ProfileEvents.OnLoginFinished += _OnLoginFinished;

        BRILATIA.Social.ProfileEvents.OnLogoutFinished += _OnLogoutFinished;

        // An already authenticated user starts with the buttons locked, so a second login cannot
        // be started from this screen.
        if ( SocialHolder.Instance.IsAuthenticated )
        {
            _LockControlUI();
        }
        else
        {
            _UnlockControlUI();
        }
    }

    /// <summary>
    /// The events are reached through the type and outlive this component, so each handler added in
    /// Start must be removed here or the events keep references to the destroyed object.
    /// </summary>
    void OnDestroy ()
    {
        // unsubscribe from login/logout events
        BRILATIA.Social.ProfileEvents.OnLoginStarted -= _OnLoginStarted;

        BRILATIA.Social.ProfileEvents.OnLoginCancelled -= _OnLoginCancelled;

        BRILATIA.Social.ProfileEvents.OnLoginFailed -= _OnLoginFailed;

        BRILATIA.Social.ProfileEvents.OnLoginFinished -= _OnLoginFinished;

        BRILATIA.Social.ProfileEvents.OnLogoutFinished -= _OnLogoutFinished;
    }

    private void _LockControlUI() {
        FacebookLoginButton.interactable = false;
        TwitterLoginButton.interactable = false;
        GoogleLoginButton.interactable = false;
    }

    private void _UnlockControlUI()
    {
        FacebookLoginButton.interactable = true;
        TwitterLoginButton.interactable = true;
        GoogleLoginButton.interactable = true;
    }

    /// <summary>
    /// Does nothing when already authenticated. The lock comes before the call so repeated clicks
    /// cannot start overlapping logins, and the "SocialScreenN" payload tags this request for the
    /// handlers below.
    /// </summary>
    public void SocialLogin(string providerTypeStr)
    {
        Debug.Log("SocialScreenN: SocialLogin: " + providerTypeStr);

        var provider = BRILATIA.Social.Provider.fromString(providerTypeStr);

        if (!SocialHolder.Instance.IsAuthenticated)
        {
            _LockControlUI();
            SocialHolder.Instance.SocialLogin(provider, "SocialScreenN");
        }
    }

    public void SocialLogout()
    {
        Debug.Log("SocialScreenN: SocialLogout()");
        SocialHolder.Instance.SocialLogout();
    }

    /// <summary>
    /// Events from logins requested elsewhere carry another payload and are ignored here.
    /// </summary>
    void _OnLoginStarted(BRILATIA.Social.Provider provider, bool autoLogin, string payload)
    {
        if (payload == "SocialScreenN")
        {
            _LockControlUI();
            Debug.Log("SocialScreenN: OnLoginStarted: " + provider.ToString() +
                    " autoLogin: " + autoLogin.ToString() +
                    " payload: " + payload);
        }
    }

    /// <summary>
    /// Cancel and failure both undo the lock that SocialLogin set, so the user can pick a provider
    /// again.
    /// </summary>
    void _OnLoginCancelled(BRILATIA.Social.Provider provider, bool autoLogin, string payload)
    {
        if (payload == "SocialScreenN")
        {
            Debug.Log("SocialScreenN: OnLoginCancelled: " + provider.ToString() +
                                " autoLogin: " + autoLogin.ToString() +
                                " payload: " + payload);
            _UnlockControlUI();
        }
    }

    void _OnLoginFailed(BRILATIA.Social.Provider provider, string message, bool autoLogin, string payload)
    {

        if (payload == "SocialScreenN")
        {
            Debug.Log("SocialScreenN OnLoginFailed: " + provider.ToString() +
                                " autoLogin: " + autoLogin.ToString() +
                                " payload: " + payload +
                        " error: " + message);
            _UnlockControlUI();
        }
    }

    /// <summary>
    /// Also reacts to automatic logins whatever their payload, so an automatic login started
    /// elsewhere still locks the buttons.
    /// </summary>
    void _OnLoginFinished(BRILATIA.Social.UserProfile userProfile, bool autoLogin, string payload)
    {
        if (payload == "SocialScreenN" || autoLogin)
        {
            Debug.Log("SocialScreenN OnLoginFinished (Logged In): " + userProfile.Provider.ToString() +
                                " autoLogin: " + autoLogin.ToString() +
                                " payload: " + payload);
            _LockControlUI();
        }
    }

    /// <summary>
    /// Has no payload check, so a logout from anywhere re-enables the buttons.
    /// </summary>
    void _OnLogoutFinished(BRILATIA.Social.Provider provider)
    {
        Debug.Log("SocialScreenN OnLogoutFinished (Logged Out): " + provider.ToString());
        _UnlockControlUI();
    }
}
