using UnityEngine;
using BRILATIA.Social;

/// <summary>
/// Starts a Facebook sign-in tagged with its own payload and turns the result into LoginEvent or
/// DefeatEvent.
/// </summary>
public class ActionLoginController : MonoBehaviour
{
    [SerializeField]
    private GeneralEvent LoginEvent;
    [SerializeField]
    private GeneralEvent DefeatEvent;

    // Use this for initialization
    void Start ()
    {
	    // Static events outlive this object, so every handler added here is removed in OnDestroy.
	    ProfileEvents.OnLoginFinished += _OnLoginFinished;
        ProfileEvents.OnLoginCancelled += _OnLoginCancelled;
        ProfileEvents.OnLoginFailed += _OnLoginFailed;
    }

    void OnDestroy()
    {
        // Clear the event listeners
        ProfileEvents.OnLoginFinished -= _OnLoginFinished;
        ProfileEvents.OnLoginCancelled -= _OnLoginCancelled;
        ProfileEvents.OnLoginFailed -= _OnLoginFailed;
    }

    // Login Facebook
    public void action_FBLogin()
    {
        AudioManager.Instance.Play(AudioManager.AudioType.Tap, true, 0.0f);
        InternetConnection.CheckInternetConnected(() =>
        {
            // A provider already signed in with is reused, otherwise Facebook is asked for.
            if (SocialHolder.Instance.AuthenticatedProvider != null)
            {
                SocialHolder.Instance.SocialLogin(SocialHolder.Instance.AuthenticatedProvider, "ActionLoginController");
            }
            else
            {
                SocialHolder.Instance.SocialLogin(Provider.fromString("facebook"), "ActionLoginController");
            }
        });
    }

    // Here only if the login is cancelled (the player cancelled it)
    // autoLogin true/false just tells you what kind of login was cancelled
    void _OnLoginCancelled(Provider provider, bool autoLogin, string payload)
    {
        // Other controllers share these static events, so only results carrying this payload and
        // started by the player are handled; automatic sign-ins are ignored.
        if (payload == "ActionLoginController" && !autoLogin)
        {
            Debug.Log("ActionLoginController OnLoginCancelled");
            DefeatEvent.Launch();
        }
    }

    // Here only if the login failed, message tells you the error
    void _OnLoginFailed(Provider provider, string message, bool autoLogin, string payload)
    {
        if (payload == "ActionLoginController" && !autoLogin)
        {
            Debug.Log("ActionLoginController OnLoginFailed");
            DefeatEvent.Launch();
        }
    }

    // Here only on success
    void _OnLoginFinished(UserProfile userProfile, bool autoLogin, string payload)
    {
        if (payload == "ActionLoginController" && !autoLogin)
        {
            Debug.Log("ActionLoginController OnLoginFinished (Logged In): " + userProfile.Provider.ToString() + " autoLogin: " + autoLogin + " payload: " + payload);
            LoginEvent.Launch();
        }
    }
}
