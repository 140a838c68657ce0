using BRILATIA.Social;
using UnityEngine;

/// <summary>
/// The player's social login: who is logged in, login and logout through the social SDK, whose
/// events report the outcome.
/// </summary>
public class SocialHolder : MonoBehaviour
{
    public static SocialHolder Instance { get; private set; }

    private static readonly Provider[] providers = { Provider.FACEBOOK, Provider.TWITTER, Provider.GOOGLE };

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// The provider the player is logged in with, or null.
    /// </summary>
    public Provider AuthenticatedProvider
    {
        get { return System.Array.Find(providers, p => SocialProfile.GetStoredUserProfile(p) != null); }
    }

    public bool IsAuthenticated
    {
        get { return AuthenticatedProvider != null; }
    }

    public void SocialLogin(Provider provider, string payload)
    {
        SocialProfile.Login(provider, payload);
    }

    public void SocialLogout()
    {
        if (IsAuthenticated)
            SocialProfile.Logout(AuthenticatedProvider);
    }
}
