/*
 * Posts a story with a result picture to Facebook, logging in first when needed. action_FBPost
 * builds the picture URL and, after a connection check, either posts at once or starts a login
 * tagged with this class's payload, and the login handler then posts. Every social-action handler
 * logs, but only events carrying this payload raise PostedEvent on success or DefeatEvent on
 * cancel or failure. Start subscribes and OnDestroy unsubscribes the same five handlers.
 */
using UnityEngine;
using BRILATIA.Social;

public class ActionPostController : MonoBehaviour
{
    [SerializeField]
    private GeneralEvent PostedEvent;
    [SerializeField]
    private GeneralEvent DefeatEvent;

    string postDescription;

    string url;

    /// <summary>
    /// Indexed by GameData.current.currentCharacterID, so the order maps character IDs to picture
    /// names; ID 0 gives "boyd".
    /// </summary>
    public static string[] nameCharacterPost = new string[] {
        "boyd",
        "carlos",
        "paulson",
        "blake",
        "dexter",
        "kyle"
    };

    public static string CurrentCharacterName
    {
        get { return nameCharacterPost[GameData.current.currentCharacterID]; }
    }

    // Use this for initialization
    void Start () {
        // The integer Random.Range excludes its upper bound, so one of the five locale keys 2498
        // to 2502 is picked.
        postDescription = Localization.Instance.GetLocale(Random.Range(2498, 2503));

        ProfileEvents.OnSocialActionStarted += _OnSocialActionStarted;
        ProfileEvents.OnSocialActionFinished += _OnSocialActionFinished;
        ProfileEvents.OnSocialActionCancelled += _OnSocialActionCancelled;
        ProfileEvents.OnSocialActionFailed += _OnSocialActionFailed;
        ProfileEvents.OnLoginFinished += _OnLoginFinished;
    }

    void OnDestroy()
    {
        // Clear the event listeners
        ProfileEvents.OnSocialActionStarted -= _OnSocialActionStarted;
        ProfileEvents.OnSocialActionFinished -= _OnSocialActionFinished;
        ProfileEvents.OnSocialActionCancelled -= _OnSocialActionCancelled;
        ProfileEvents.OnSocialActionFailed -= _OnSocialActionFailed;
        ProfileEvents.OnLoginFinished -= _OnLoginFinished;
    }

    /// <summary>
    /// Posts only when the session is authenticated with Facebook; with any other state the call
    /// does nothing.
    /// </summary>
    void _InternalSocialPost()
    {
        if (SocialHolder.Instance.IsAuthenticated && SocialHolder.Instance.AuthenticatedProvider == Provider.FACEBOOK)
        {
            // The same placeholder fills three text arguments, and url is passed for two
            // arguments.
            string placeholder = "_";
            Debug.Log("ActionPostController::_InternalSocialPost() url = " + url);
            // The payload tag lets the social-action handlers below react only to this post.
            SocialProfile.UpdateStoryDialog(SocialHolder.Instance.AuthenticatedProvider, placeholder, placeholder, placeholder, url, url, "ActionPostController");
        }
    }

    // Facebook post
    public void action_FBPost()
    {
        // With character ID 2 and no saved BATTLE_VICTORY (read as false), this gives e.g.
        // "paulson_defeat_5"; the integer Random.Range picks 1 to 7.
        string fileName = ActionPostController.CurrentCharacterName + (!SaveLoadXML.GetValue<bool>("BATTLE_VICTORY", false) ? "_defeat_" : "_victory_") + Random.Range(1, 8).ToString();

        // Kept in a field because the post may happen later, in _OnLoginFinished, after a login
        // round trip.
        url = "http://games.example/" + GameData.current.lang + "/apps/convicted-jail-break/fb/" + fileName + "/jpg/";

        AudioManager.Instance.Play(AudioManager.AudioType.Tap, true, 0.0f);
        InternetConnection.CheckInternetConnected(() =>
        {
            // Three cases: already authenticated posts now; a known but unauthenticated provider
            // logs in again; no provider starts a Facebook login.
            if (SocialHolder.Instance.IsAuthenticated)
            {
                _InternalSocialPost();
            }
            else if (SocialHolder.Instance.AuthenticatedProvider != null)
            {
                // The post then follows from _OnLoginFinished once this tagged login completes.
                SocialHolder.Instance.SocialLogin(SocialHolder.Instance.AuthenticatedProvider, "ActionPostController");
            }
            else
            {
                SocialHolder.Instance.SocialLogin(Provider.fromString("facebook"), "ActionPostController");
            }
        });
    }

    void _OnSocialActionStarted(Provider provider, SocialActionType action, string payload)
    {
        Debug.Log("ActionPostController OnSocialActionStarted: " + provider.ToString() + " action: " + action.ToString() + " payload: " + payload);
    }

    void _OnSocialActionFinished(Provider provider, SocialActionType action, string payload)
    {
        Debug.Log("ActionPostController OnSocialActionFinished: " + provider.ToString() + " action: " + action.ToString() + " payload: " + payload);

        // Only finished actions tagged by _InternalSocialPost count as a successful post.
        if (payload == "ActionPostController")
        {
            PostedEvent.Launch();
        }
    }

    void _OnSocialActionCancelled(Provider provider, SocialActionType action, string payload)
    {
        Debug.Log("ActionPostController OnSocialActionCancelled: " + provider.ToString() + " action: " + action.ToString() + " payload: " + payload);

        if (payload == "ActionPostController")
        {
            DefeatEvent.Launch();
        }
    }

    void _OnSocialActionFailed(Provider provider, SocialActionType action, string message, string payload)
    {
        Debug.Log("ActionPostController OnSocialActionFailed: " + provider.ToString() + " action: " + action.ToString() + " payload: " + payload + " error: " + message);

        if (payload == "ActionPostController")
        {
            DefeatEvent.Launch();
        }
    }



    // Here only on success
    void _OnLoginFinished(UserProfile userProfile, bool autoLogin, string payload)
    {
        // autoLogin is not checked here, so any finished login carrying this payload triggers the
        // post.
        if (payload == "ActionPostController")
        {
            Debug.Log("ActionPostController OnLoginFinished (Logged In): " + userProfile.Provider.ToString() + " autoLogin: " + autoLogin + " payload: " + payload);

            _InternalSocialPost();
        }
    }
}
