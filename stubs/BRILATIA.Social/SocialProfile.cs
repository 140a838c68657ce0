// Stand-in for the social SDK's sign-in (BRILATIA.Social.SocialProfile): no network. A login
// succeeds at once with a local profile, raising the started and then the finished event; the
// profile is stored on the device (in PlayerPrefs) until logout, as the SDK keeps its session.
using UnityEngine;

namespace BRILATIA.Social
{
    public static class SocialProfile
    {
        static string Key(Provider provider) { return "BRILATIA.Social.profile." + provider; }

        public static void Login(Provider provider, string payload)
        {
            ProfileEvents.LoginStarted(provider, false, payload);
            UserProfile profile = new UserProfile(provider, "local-" + provider);
            PlayerPrefs.SetString(Key(provider), profile.ProfileId);
            ProfileEvents.LoginFinished(profile, false, payload);
        }

        public static void Logout(Provider provider)
        {
            PlayerPrefs.DeleteKey(Key(provider));
            ProfileEvents.LogoutFinished(provider);
        }

        /// <summary>The profile of the user logged in with provider, or null.</summary>
        public static UserProfile GetStoredUserProfile(Provider provider)
        {
            return PlayerPrefs.HasKey(Key(provider)) ? new UserProfile(provider, PlayerPrefs.GetString(Key(provider))) : null;
        }
    }
}
