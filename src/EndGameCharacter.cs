/*
 * Shows a localized end-of-game line for the current character and lets the player share a
 * Facebook story before returning to the main screen. FBPost checks connectivity, then either
 * posts at once or starts a social login tagged with the payload "EndGameCharacter"; a finished
 * login with that tag (or "SocialScreen") then triggers the post. The isBlock flag, shared by
 * FBPost, OnButtonClick and the social event handlers, holds the player on this screen while a
 * tagged action is pending, and is cleared when such an action finishes, is cancelled or fails.
 */
using UnityEngine;
using BRILATIA.Social;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndGameCharacter : CharacterScreen {

    [SerializeField]
    private Text CharacterText;
    [SerializeField]
    private Text FacebookButtonText;
    [SerializeField]
    private string[] urlPicture;

    /// <summary>
    /// Set while a post or login started here is pending; OnButtonClick ignores clicks while it is
    /// true.
    /// </summary>
    private bool isBlock = false;

    public void Start()
    {
        // Character locale keys start at 3213 and are offset by character ID, so ID 2 reads key
        // 3215.
        CharacterText.text = Localization.Instance.GetLocale(3213 + GameData.current.currentCharacterID) ;

        FacebookButtonText.text = Localization.Instance.GetLocale(2497);

        // These subscriptions are removed in OnDestroy so the static events stop calling this
        // screen once it is destroyed.
        ProfileEvents.OnSocialActionStarted += _OnSocialActionStarted;
        ProfileEvents.OnSocialActionFinished += _OnSocialActionFinished;
        ProfileEvents.OnSocialActionCancelled += _OnSocialActionCancelled;
        ProfileEvents.OnSocialActionFailed += _OnSocialActionFailed;
        ProfileEvents.OnLoginFinished += _OnLoginFinished;
    }

    void OnDestroy()
    {
        ProfileEvents.OnSocialActionStarted -= _OnSocialActionStarted;
        ProfileEvents.OnSocialActionFinished -= _OnSocialActionFinished;
        ProfileEvents.OnSocialActionCancelled -= _OnSocialActionCancelled;
        ProfileEvents.OnSocialActionFailed -= _OnSocialActionFailed;
        ProfileEvents.OnLoginFinished -= _OnLoginFinished;
    }


    public void OnButtonClick() {
        if (!isBlock)
            SceneManager.LoadScene ((int)SceneIndexes.MAINSCREEN);
    }


    void _InternalSocialPost()
    {
        if (SocialHolder.Instance.IsAuthenticated)
        {
            if (SocialHolder.Instance.AuthenticatedProvider == Provider.FACEBOOK)
            {
                // The same placeholder fills three text arguments and postFile fills two; the
                // "EndGameCharacter" payload lets the handlers below match this post's events.
                string placeholder = "_";

                // The image path varies with the game language and the current character's name.
                string postFile = "http://media.example/" + GameData.current.lang + "/apps/convicted-jail-break/fb/" + ActionPostController.CurrentCharacterName + "_end/png/";
                Debug.Log("EndGameCharacter::_InternalSocialPost() url = " + postFile);
                SocialProfile.UpdateStoryDialog(SocialHolder.Instance.AuthenticatedProvider, placeholder, placeholder, placeholder, postFile, postFile, "EndGameCharacter", null);
            }
        }
    }


    public void FBPost() {
        AudioManager.Instance.Play((int)SoundType.Sound, true);

        // The work runs only after the connectivity check calls back, and the block is set first
        // so the player cannot leave mid-share.
        InternetConnection.CheckInternetConnected(() =>
            {
                isBlock = true;
                if (SocialHolder.Instance.IsAuthenticated)
                {
                    _InternalSocialPost();
                }
                else
                {
                    if(SocialHolder.Instance.AuthenticatedProvider != null)
                    {
                        SocialHolder.Instance.SocialLogin(SocialHolder.Instance.AuthenticatedProvider, "EndGameCharacter");
                    }
                    else
                    {
                        // With no known provider it starts a Facebook login and unblocks at once,
                        // leaving the post to _OnLoginFinished.
                        SocialHolder.Instance.SocialLogin(Provider.fromString("facebook"), "EndGameCharacter");
                        isBlock = false;
                    }
                }
            }
        );
    }

    void _OnSocialActionStarted(Provider provider, SocialActionType action, string payload)
    {
        Debug.Log("EndGameCharacter OnSocialActionStarted: " + provider.ToString() + " action: " + action.ToString() + " payload: " + payload.ToString());
    }

    void _OnSocialActionFinished(Provider provider, SocialActionType action, string payload)
    {
        Debug.Log("EndGameCharacter OnSocialActionFinished: " + provider.ToString() + " action: " + action.ToString() + " payload: " + payload.ToString());
        // Only actions tagged by this screen release the block; actions from other screens leave
        // it set.
        if (payload == "EndGameCharacter")
        {
            isBlock = false;
        }
    }

    void _OnSocialActionCancelled(Provider provider, SocialActionType action, string payload)
    {
        Debug.Log("EndGameCharacter OnSocialActionCancelled: " + provider.ToString() + " action: " + action.ToString() + " payload: " + payload.ToString());
        if (payload == "EndGameCharacter")
        {
            isBlock = false;
        }
    }

    void _OnSocialActionFailed(Provider provider, SocialActionType action, string message, string payload)
    {
        Debug.Log("EndGameCharacter OnSocialActionFailed: " + provider.ToString() + " action: " + action.ToString() + " payload: " + payload.ToString() + " error: " + message);
        if (payload == "EndGameCharacter")
        {
            isBlock = false;
        }
    }

    void _OnLoginFinished(UserProfile userProfile, bool autoLogin, string payload)
    {
        // Logins tagged "SocialScreen" also trigger this screen's post.
        if (payload == "EndGameCharacter" || payload == "SocialScreen")
        {
            Debug.Log("EndGameCharacter OnLoginFinished (Logged In): " + userProfile.Provider.ToString() + " autoLogin: " + autoLogin.ToString() + " payload: " + payload);
            _InternalSocialPost();
        }

    }

}
