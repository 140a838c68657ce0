// Stand-in for the social SDK's profile types (BRILATIA.Social): the providers, the signed-in
// user's profile, the kinds of social action and the static login and social-action events the
// game subscribes to.
using System;
using System.Collections.Generic;

namespace BRILATIA.Social
{
    /// <summary>A social network. One instance per network, so instances compare by reference.</summary>
    public sealed class Provider
    {
        public static readonly Provider FACEBOOK = new Provider("facebook");
        public static readonly Provider TWITTER = new Provider("twitter");
        public static readonly Provider GOOGLE = new Provider("google");
        public static readonly Provider FIREBASE = new Provider("firebase");

        static readonly Provider[] all = { FACEBOOK, TWITTER, GOOGLE, FIREBASE };

        readonly string value;

        Provider(string value) { this.value = value; }

        /// <summary>The provider named value ("facebook"), or null.</summary>
        public static Provider fromString(string value)
        {
            return Array.Find(all, p => p.value == value);
        }

        public override string ToString() { return value; }
    }

    public class UserProfile
    {
        public Provider Provider { get; private set; }
        public string ProfileId { get; private set; }

        /// <summary>The session's tokens by name (access_token, token_secret, id_token); this stand-in's tokens are the profile id.</summary>
        public Dictionary<string, ExtraField> Extra { get; private set; }

        public UserProfile(Provider provider, string profileId)
        {
            Provider = provider;
            ProfileId = profileId;
            Extra = new Dictionary<string, ExtraField>();
            foreach (string key in new[] { "access_token", "token_secret", "id_token" })
                Extra[key] = new ExtraField { str = profileId };
        }
    }

    public class ExtraField
    {
        public string str;
    }

    public enum SocialActionType
    {
        UpdateStory
    }

    public static class ProfileEvents
    {
        public static event Action<Provider, bool, string> OnLoginStarted;
        public static event Action<UserProfile, bool, string> OnLoginFinished;
        public static event Action<Provider, bool, string> OnLoginCancelled;
        public static event Action<Provider, string, bool, string> OnLoginFailed;
        public static event Action<Provider> OnLogoutFinished;
        public static event Action<Provider, SocialActionType, string> OnSocialActionStarted;
        public static event Action<Provider, SocialActionType, string> OnSocialActionFinished;
        public static event Action<Provider, SocialActionType, string> OnSocialActionCancelled;
        public static event Action<Provider, SocialActionType, string, string> OnSocialActionFailed;

        internal static void LoginStarted(Provider provider, bool autoLogin, string payload) { OnLoginStarted?.Invoke(provider, autoLogin, payload); }

        internal static void LoginFinished(UserProfile profile, bool autoLogin, string payload) { OnLoginFinished?.Invoke(profile, autoLogin, payload); }

        internal static void LoginCancelled(Provider provider, bool autoLogin, string payload) { OnLoginCancelled?.Invoke(provider, autoLogin, payload); }

        internal static void LoginFailed(Provider provider, string message, bool autoLogin, string payload) { OnLoginFailed?.Invoke(provider, message, autoLogin, payload); }

        internal static void LogoutFinished(Provider provider) { OnLogoutFinished?.Invoke(provider); }

        internal static void SocialActionStarted(Provider provider, SocialActionType action, string payload) { OnSocialActionStarted?.Invoke(provider, action, payload); }

        internal static void SocialActionFinished(Provider provider, SocialActionType action, string payload) { OnSocialActionFinished?.Invoke(provider, action, payload); }

        internal static void SocialActionCancelled(Provider provider, SocialActionType action, string payload) { OnSocialActionCancelled?.Invoke(provider, action, payload); }

        internal static void SocialActionFailed(Provider provider, SocialActionType action, string message, string payload) { OnSocialActionFailed?.Invoke(provider, action, message, payload); }
    }
}
