// Stand-in for the social SDK's sign-in (BRILATIA.Social.SocialProfile): no network. A login
// succeeds at once with a local profile, raising the started and then the finished event; the
// profile is stored on the device (in PlayerPrefs) until logout, as the SDK keeps its session.
// A story post needs the provider's stored profile and is written to the log. GAME_SOCIAL set to
// "cancel" or "fail" (host option --social) makes logins and posts end cancelled or failed, as
// when the player backs out of the dialog or the network drops.
using System;
using UnityEngine;

namespace BRILATIA.Social
{
    public static class SocialProfile
    {
        static string Key(Provider provider) { return "BRILATIA.Social.profile." + provider; }

        static string Result() { return Environment.GetEnvironmentVariable("GAME_SOCIAL"); }

        public static void Login(Provider provider, string payload)
        {
            ProfileEvents.LoginStarted(provider, false, payload);
            if (Result() == "cancel")
            {
                ProfileEvents.LoginCancelled(provider, false, payload);
                return;
            }
            if (Result() == "fail")
            {
                ProfileEvents.LoginFailed(provider, "the " + provider + " login failed", false, payload);
                return;
            }
            UserProfile profile = new UserProfile(provider, "local-" + provider);
            PlayerPrefs.SetString(Key(provider), profile.ProfileId);
            ProfileEvents.LoginFinished(profile, false, payload);
        }

        public static void Logout(Provider provider)
        {
            PlayerPrefs.DeleteKey(Key(provider));
            ProfileEvents.LogoutFinished(provider);
        }

        // Posting reaches no network: each post is written to the log.
        public static void UpdateStatus(Provider provider, string status)
        {
            Debug.Log("Social post to " + provider + ": " + status);
        }

        public static void UpdateStory(Provider provider, string message, string name, string caption, string description, string link, string picture)
        {
            Debug.Log("Social story to " + provider + ": " + string.Join(" | ", message, name, caption, description, link, picture));
        }

        public static void UploadCurrentScreenShot(MonoBehaviour owner, Provider provider, string title, string message)
        {
            Debug.Log("Social screenshot to " + provider + ": " + title + " | " + message);
        }

        /// <summary>The profile of the user logged in with provider, or null.</summary>
        public static UserProfile GetStoredUserProfile(Provider provider)
        {
            return PlayerPrefs.HasKey(Key(provider)) ? new UserProfile(provider, PlayerPrefs.GetString(Key(provider))) : null;
        }

        /// <summary>Posts a story (a link with its picture) to the user's feed, raising the social-action events.</summary>
        public static void UpdateStoryDialog(Provider provider, string name, string caption, string description, string link, string picture, string payload, object userData = null)
        {
            SocialActionType action = SocialActionType.UpdateStory;
            ProfileEvents.SocialActionStarted(provider, action, payload);
            if (GetStoredUserProfile(provider) == null)
                ProfileEvents.SocialActionFailed(provider, action, "not logged in to " + provider, payload);
            else if (Result() == "cancel")
                ProfileEvents.SocialActionCancelled(provider, action, payload);
            else if (Result() == "fail")
                ProfileEvents.SocialActionFailed(provider, action, "the " + provider + " post failed", payload);
            else
            {
                Debug.Log("Story posted to " + provider + " as " + GetStoredUserProfile(provider).ProfileId + ": " + name + " | " + caption + " | " + description + " | " + link + " | " + picture);
                ProfileEvents.SocialActionFinished(provider, action, payload);
            }
        }
    }
}
