/*
 * Social login screen. Start subscribes four login event handlers, which OnDestroy removes, and
 * locks the Facebook, Twitter and Google buttons when SocialHolder is already authenticated.
 * SocialLogin locks the buttons, then asks SocialHolder to log in once connectivity is confirmed,
 * tagging the request with the payload "SocialScreen". The handlers act only on events that carry
 * that payload, so logins started elsewhere leave this screen untouched. Cancel or failure unlocks
 * the buttons for a retry, and a finished login unlocks them and closes the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialScreen : ScreenBase
{
	[SerializeField]
	Button FacebookLoginButton;
	[SerializeField]
	Button TwitterLoginButton;
	[SerializeField]
	Button GoogleLoginButton;


	void Start()
	{
		BRILATIA.Social.ProfileEvents.OnLoginStarted  += _OnLoginStarted;
		BRILATIA.Social.ProfileEvents.OnLoginCancelled  += _OnLoginCancelled;
		BRILATIA.Social.ProfileEvents.OnLoginFailed  += _OnLoginFailed;
		BRILATIA.Social.ProfileEvents.OnLoginFinished  += _OnLoginFinished;

		if(SocialHolder.Instance.IsAuthenticated)
		{
			_LockControlUI();
		}
	}

	void OnDestroy()
	{
		BRILATIA.Social.ProfileEvents.OnLoginStarted  -= _OnLoginStarted;
		BRILATIA.Social.ProfileEvents.OnLoginCancelled  -= _OnLoginCancelled;
		BRILATIA.Social.ProfileEvents.OnLoginFailed  -= _OnLoginFailed;
		BRILATIA.Social.ProfileEvents.OnLoginFinished  -= _OnLoginFinished;
	}

	private void _LockControlUI()
	{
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

	public void Play()
	{
		Debug.Log("SocialScreen: Play");
		// Unity destroys the object at the end of the frame, so NewGame still runs after this
		// call.
		Destroy(gameObject);
		MainMenu.Instance.NewGame();
	}

	public void SocialLogin(string providerTypeStr)
	{
		Debug.Log("SocialScreen: SocialLogin: " + providerTypeStr);
		BRILATIA.Social.Provider targetProvider = BRILATIA.Social.Provider.fromString(providerTypeStr);
		// Locking first keeps a second tap from starting another login while the connectivity
		// check runs; the failure callback unlocks the buttons so the user can try again.
		_LockControlUI();
		AudioManager.Instance.Play(AudioManager.AudioType.Click, true);
        InternetConnection.CheckInternetConnected(() => SocialHolder.Instance.SocialLogin(targetProvider, "SocialScreen"), _UnlockControlUI);
	}
		
	public void SocialLogout()
	{
		Debug.Log("SocialScreen: SocialLogout()");
		SocialHolder.Instance.SocialLogout();
	}

	private void _OnLoginStarted(BRILATIA.Social.Provider provider, bool autoLogin, string payload)
	{
		// The payload is the tag passed in SocialLogin, so only requests made from this screen
		// lock the buttons here.
		if(payload == "SocialScreen")
		{
			_LockControlUI();
			Debug.Log("SocialScreen: OnLoginStarted: " + provider.ToString() + " autoLogin: " + autoLogin + " payload: " + payload);
		}
	}
		
	private void _OnLoginCancelled(BRILATIA.Social.Provider provider,  bool autoLogin, string payload)
	{
		if(payload == "SocialScreen")
		{
			Debug.Log("SocialScreen: OnLoginCancelled: " + provider.ToString() + " autoLogin: " + autoLogin + " payload: " + payload);
			_UnlockControlUI();
		}
	}

	private void _OnLoginFailed(BRILATIA.Social.Provider provider, string message, bool autoLogin, string payload)
	{
		if(payload == "SocialScreen")
		{
			Debug.Log("SocialScreen OnLoginFailed: " + provider.ToString() + " autoLogin: " + autoLogin + " payload: " + payload + " error: " + message);
			_UnlockControlUI();
		}
	}

	private void _OnLoginFinished(BRILATIA.Social.UserProfile userProfile, bool autoLogin, string payload)
	{
		if(payload == "SocialScreen")
		{
			Debug.Log("SocialScreen OnLoginFinished (Logged In): " + userProfile.Provider.ToString() + " autoLogin: " + autoLogin + " payload: " + payload);
			_UnlockControlUI();
			Destroy(gameObject);
		}
	}
}
