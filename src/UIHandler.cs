/*
 * Drives a screen of InputFields and parameterless public methods that call the BRILATIA.State and
 * BRILATIA.Social services and log how each returned task ended. Start initializes Common and only
 * then subscribes AuthStateChanged, so the user field is first filled there; later sign-in
 * continuations and auth events keep it current. ProgressManager and PropertyManager receive the
 * user through SetUser. Property methods turn space-separated text into a Dictionary<string, bool>
 * used as a set and pass it with SetConverter. Continuations that write InputField text are
 * scheduled on the caller's synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class UIHandler : MonoBehaviour {

	/// <summary>
	/// The signed-in user as last seen by this screen. Start, AuthStateChanged and the sign-in
	/// continuations write it, and LinkWithSocial needs it to be non-null.
	/// </summary>
	private BRILATIA.State.User user;
	private BRILATIA.State.User savedUser;

	/// <summary>
	/// The InputFields are assigned in the Unity Inspector, which replaces the null initializers
	/// with serialized references when the scene loads. Every method below reads or writes their
	/// text without a null check.
	/// </summary>
	[SerializeField]
	private InputField ProgressName = null; 

	[SerializeField]
	private InputField ProgressData = null; 

	[SerializeField]
	private InputField PropertyName = null; 

	[SerializeField]
	private InputField PropertyValue = null; 

	[SerializeField]
	private InputField PropertySendValue = null; 

	[SerializeField]
	private InputField PropertyUpdateValue = null; 

	[SerializeField]
	private InputField PropertyNewValue = null; 

	[SerializeField]
	private InputField PropertyRequestValue = null; 

	/// <summary>
	/// Holds the target user id for SendProperty and RequestProperty.
	/// </summary>
	[SerializeField]
	private InputField RecepientFirebaseUserId = null; 

	/// <summary>
	/// Holds the id that GetSocialUserId passes to GetSocialUserIDAsync; GetFirebaseUserId and
	/// DumpUser write into it.
	/// </summary>
	[SerializeField]
	private InputField FirebaseUserId = null; 

	/// <summary>
	/// Holds the FACEBOOK profile id. GetSocialUserId writes it and GetFirebaseUserId reads it, so
	/// the two lookups can be chained in either direction.
	/// </summary>
	[SerializeField]
	private InputField SocialUserId = null; 

	/// <summary>
	/// Gets one line for each transfer event from HandleItemReceived and HandleItemRequestReceived;
	/// nothing in this class clears it.
	/// </summary>
	[SerializeField]
	private InputField TransferLog = null; 

	[SerializeField]
	private InputField TransferData = null; 

	/// <summary>
	/// Holds a transfer id typed by hand, used to look up or acknowledge a received item or
	/// request.
	/// </summary>
	[SerializeField]
	private InputField TransferId = null; 

	/// <summary>
	/// Initialization is asynchronous, so the auth handler and the managers' user are set only in
	/// its continuation. A button pressed before that finishes runs with user still null.
	/// </summary>
	void Start() {
		// No scheduler is given, so this continuation may run off the main thread; it touches only
		// service objects, not InputFields.
		BRILATIA.State.Common.InitializeAsync(null).ContinueWith(task => {
			if (task.IsCanceled) {
				Debug.Log("InitializeAsync Canceled");
			} else if (task.IsFaulted) {
				Debug.Log("InitializeAsync Faulted");
				// Flatten unwraps nested AggregateExceptions so that each underlying message is
				// logged on its own line.
				foreach (Exception e in task.Exception.Flatten().InnerExceptions) {
					Debug.LogError(e.Message);
				}
			} else if (task.IsCompleted) {
				Debug.Log ("InitializeAsync Completed");
				BRILATIA.State.Auth.Instance.StateChanged += AuthStateChanged;
				// A CurrentUser already present at this point will not be reported to the handler
				// just subscribed, so it is adopted and handed to both managers directly.
				if (BRILATIA.State.Auth.Instance.CurrentUser != null) {
					user = BRILATIA.State.Auth.Instance.CurrentUser;
					BRILATIA.State.ProgressManager.Instance.SetUser (user);
					BRILATIA.State.PropertyManager.Instance.SetUser (user);
				}
			}
		});
	}

	void OnDestroy() {
		// Auth outlives the screen; its handler was added only once initialization completed.
		if (BRILATIA.State.Common.Initialized) {
			BRILATIA.State.Auth.Instance.StateChanged -= AuthStateChanged;
		}
	}

	public void AuthStateChanged(object sender, System.EventArgs eventArgs) {
		// This is a reference comparison, so repeated events for the same user object are ignored.
		// Example: sign-out makes CurrentUser null, so user becomes null and SetUser is skipped.
		// The managers keep the previous user, while DumpUser still receives null.
		if (BRILATIA.State.Auth.Instance.CurrentUser != user) {
			user = BRILATIA.State.Auth.Instance.CurrentUser;
			if (user != null) {
				BRILATIA.State.ProgressManager.Instance.SetUser (user);
				BRILATIA.State.PropertyManager.Instance.SetUser (user);
			}
			Debug.Log ("AuthStateChanged => user updated");
			BRILATIA.State.User.DumpUser (user);
		}
	}


	/// <summary>
	/// Posts a fixed status message through the provider that SocialHolder reports as
	/// authenticated.
	/// </summary>
	public void UpdateStatus(){ 
		Debug.Log ("UIHandler: UpdateStatus()");
		BRILATIA.Social.SocialProfile.UpdateStatus (SocialHolder.Instance.AuthenticatedProvider, 
			"I LOVE SOOMLA !  http://www.soom.la");
	}

	public void UpdateStory(){ 
		Debug.Log ("UIHandler: UpdateStory()");
		BRILATIA.Social.SocialProfile.UpdateStory (SocialHolder.Instance.AuthenticatedProvider, 
			"The story of SOOMBOT (Profile Test App)", 
			"The story of SOOMBOT (Profile Test App)", 
			"SOOMBOT Story", 
			"DESCRIPTION", 
			"http://about.soom.la/soombots", 
			"http://about.soom.la/wp-content/uploads/2014/05/330x268-spockbot.png");
	}

	/// <summary>
	/// Passes this component to the upload call, together with the authenticated provider and a
	/// fixed title and description.
	/// </summary>
	public void Screenshot(){ 
		Debug.Log ("UIHandler: Screenshot()");
		BRILATIA.Social.SocialProfile.UploadCurrentScreenShot (this, SocialHolder.Instance.AuthenticatedProvider, 
			"Awesome Test App of SOOMLA Profile!", 
			"This a screenshot of the current state of SOOMLA's test app on my computer.");
	}

	public void SignInAnonymously() {
		Debug.Log ("UIHandler: SignInAnonymously()");
		// Only user is updated here. SetUser on the managers happens in Start or AuthStateChanged,
		// not in this continuation.
		BRILATIA.State.Auth.Instance.SignInAnonymouslyAsync().ContinueWith(task => {
			if (task.IsCanceled) {
				Debug.Log("SignInAnonymouslyAsync was canceled.");
			} else if (task.IsFaulted) {
				Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
			} else if (task.IsCompleted) {
				Debug.Log("SignInAnonymouslyAsync successful");
				user = task.Result;
				BRILATIA.State.User.DumpUser (user);
			}
		});
	}

	public void SignInWithSocial() {
		Debug.Log ("UIHandler: SignInWithSocial()");
		// When no social provider is authenticated, the call does nothing beyond the first log
		// line.
		if (SocialHolder.Instance.IsAuthenticated) {
			Debug.Log (string.Format ("Attempting to sign in as {0} user", SocialHolder.Instance.AuthenticatedProvider.ToString ()));
			// The stored profile of the authenticated provider is what identifies the account to
			// sign in with.
			BRILATIA.State.Auth.Instance.SignInWithSocialAsync (BRILATIA.Social.SocialProfile.GetStoredUserProfile (SocialHolder.Instance.AuthenticatedProvider)).ContinueWith (task => {
				if (task.IsCanceled) {
					Debug.Log ("SignInWithSocialAsync was canceled.");
				} else if (task.IsFaulted) {
					Debug.LogError ("SignInWithSocialAsync encountered an error: " + task.Exception);
				} else if (task.IsCompleted) {
					Debug.Log ("SignInWithSocialAsync successful");
					user = task.Result;
					BRILATIA.State.User.DumpUser (user);
				}
			});
		}
	}

	public void LinkWithSocial() {
		Debug.Log ("UIHandler: LinkWithSocial()");
		// Linking needs both a social session and a signed-in user; if either is missing, nothing
		// happens.
		if (SocialHolder.Instance.IsAuthenticated && user != null) {
			user.LinkSocialAsync (BRILATIA.Social.SocialProfile.GetStoredUserProfile (SocialHolder.Instance.AuthenticatedProvider)).ContinueWith (task => {
				if (task.IsCanceled) {
					Debug.Log ("LinkSocialAsync was canceled.");
				} else if (task.IsFaulted) {
					Debug.LogError ("LinkSocialAsync encountered an error: " + task.Exception);
					foreach (Exception e in task.Exception.Flatten().InnerExceptions) {
						Debug.LogError(e.Message);
					}
				} else if (task.IsCompleted) {
					Debug.Log ("LinkSocialAsync successful");
					BRILATIA.State.User.DumpUser (user);
				}
			});
		}
	}
		
	public void SignOut() {
		Debug.Log ("UIHandler: Signing out.");
		BRILATIA.State.Auth.Instance.SignOut ();
	}

	public void GetSocialUserId() {
		Debug.Log ("UIHandler: GetSocialUserId()");
		if (!String.IsNullOrEmpty (FirebaseUserId.text)) {
			// The result maps each linked provider to its profile id. Every pair is logged, but
			// only the FACEBOOK id is copied to SocialUserId, and the continuation runs on the
			// calling synchronization context so that this write happens there.
			BRILATIA.State.Auth.Instance.GetSocialUserIDAsync (FirebaseUserId.text).ContinueWith (task => {
				if (task.IsCanceled) {
					Debug.Log ("GetSocialUserIDAsync was canceled.");
				} else if (task.IsFaulted) {
					Debug.LogError ("GetSocialUserIDAsync encountered an error: " + task.Exception);
				} else if (task.IsCompleted) {
					Debug.Log ("GetSocialUserIDAsync successful");
					Dictionary<BRILATIA.Social.Provider, string> profileIds = task.Result;
					foreach(BRILATIA.Social.Provider provider in profileIds.Keys) {
						Debug.Log("provider: "+provider.ToString()+" profileId:"+profileIds[provider]);
						if (provider == BRILATIA.Social.Provider.FACEBOOK) {
							SocialUserId.text = profileIds [provider];
						}
					}
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
	}

	public void GetFirebaseUserId() {
		Debug.Log ("UIHandler: GetFirebaseUserId()");
		if (!String.IsNullOrEmpty (SocialUserId.text)) {
			// Works in reverse of GetSocialUserId, with the provider fixed to FACEBOOK; the
			// returned id replaces the FirebaseUserId text.
			BRILATIA.State.Auth.Instance.GetFirebaseUserIDAsync (BRILATIA.Social.Provider.FACEBOOK, SocialUserId.text).ContinueWith (task => {
				if (task.IsCanceled) {
					Debug.Log ("GetFirebaseUserId was canceled.");
				} else if (task.IsFaulted) {
					Debug.LogError ("GetFirebaseUserId encountered an error: " + task.Exception);
				} else if (task.IsCompleted) {
					Debug.Log ("GetFirebaseUserId successful");
					Debug.Log ("UserId: " + task.Result);
					FirebaseUserId.text = task.Result;
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
	}

	public void DumpUser() {
		Debug.Log ("UIHandler: DumpUser()");
		BRILATIA.State.User.DumpUser (user);
		// DumpUser above also accepts null, but the field is written only when there is a user id
		// to show.
		if (user != null && user.UserId != null) {
			FirebaseUserId.text = user.UserId;
		}
	}

	public void SaveProgress() { 
		Debug.Log ("UIHandler: SaveProgress()");
		// Only the name is required; empty ProgressData text is still saved.
		if (!String.IsNullOrEmpty (ProgressName.text)) {
			// The payload is a string stored with Base64Converter; LoadProgress reads it back with
			// the same String and Base64Converter pair.
			BRILATIA.State.ProgressManager.Instance.SaveAsync<String, BRILATIA.State.Base64Converter> (ProgressName.text, ProgressData.text).ContinueWith (task => {
				if (task.IsCanceled) {
					Debug.Log ("ProgressManager:SaveAsync was canceled.");
				} else if (task.IsFaulted) {
					Debug.LogError ("ProgressManager:SaveAsync encountered an error: " + task.Exception);
				} else if (task.IsCompleted) {
					Debug.LogFormat ("ProgressManager:SaveAsync successful");
				}
			});
		}
	}

	public void LoadProgress() { 
		Debug.Log ("UIHandler: LoadProgress()");
		if (!String.IsNullOrEmpty (ProgressName.text)) {
			BRILATIA.State.ProgressManager.Instance.LoadAsync<String, BRILATIA.State.Base64Converter> (ProgressName.text).ContinueWith (task => {
				if (task.IsCanceled) {
					Debug.Log ("ProgressManager:LoadAsync was canceled.");
				} else if (task.IsFaulted) {
					Debug.LogError ("ProgressManager:LoadAsync encountered an error: " + task.Exception);
				} else if (task.IsCompleted) {
					Debug.LogFormat ("ProgressManager:LoadAsync successful");
					// A null result means nothing is stored under that name, and ProgressData is
					// then left as it was.
					if (task.Result != null) {
						ProgressData.text = task.Result.Data;
						Debug.Log (task.Result.Timestamp.ToString() + ": " + ProgressName.text + " => " + ObjectDumper.Dump(task.Result.Data));
					} else {
						Debug.Log ("No progress: " + ProgressName.text);
					}
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
	}

	public void RegisterProperty() { 
		Debug.Log ("UIHandler: RegisterProperty()");
		if (!String.IsNullOrEmpty (PropertyName.text)) {
			BRILATIA.State.PropertyManager.Instance.RegisterProperty (PropertyName.text);
		}
	}

	public void SetPropertyHandler() { 
		Debug.Log ("UIHandler: SetPropertyHandler()");
		if (!String.IsNullOrEmpty (PropertyName.text)) {
			// C# events keep every subscription, so calling this twice for one name adds each
			// handler twice and logs every transfer twice.
			BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).ItemReceived += HandleItemReceived;
			BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).ItemRequestReceived += HandleItemRequestReceived;
		}
	}

	void HandleItemReceived (object sender, BRILATIA.State.TransferEventArgs args){
		Debug.Log ("HandleItemReceived: TransferId: "+args.TransferId);
		// Appends rather than replaces, giving a running log. The id shown can be typed into
		// TransferId for GetItemReceived or AckItemReceived.
		TransferLog.text += "recv " + args.TransferId + " " + args.PropertyName + " \n";
	}

	void HandleItemRequestReceived (object sender, BRILATIA.State.TransferEventArgs args){
		Debug.Log ("HandleItemRequestReceived: TransferId: "+args.TransferId);
		TransferLog.text += "req " + args.TransferId + " " + args.PropertyName + " \n";
	}

	public void SetProperty() { 
		Debug.Log ("UIHandler: SetProperty()");
		if (!String.IsNullOrEmpty (PropertyName.text) && !String.IsNullOrEmpty (PropertyValue.text)) {
			Dictionary<string, bool> myDict = new Dictionary<string, bool> ();
			// Splitting on a single space turns the text into a set. For example, "a b a" gives
			// keys a and b, both true, and "a  b" with two spaces also adds an empty-string key.
			string[] vals = PropertyValue.text.Split (new char[] { ' ' });
			foreach (string v in vals) {
				myDict [v] = true;
			}
			// SetConverter is paired with the set dictionary here, and GetProperty and the
			// transfer methods use the same pair.
			BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).SetAsync<Dictionary<string, bool>,BRILATIA.State.SetConverter> (myDict).ContinueWith (task => {
				if (task.IsCanceled) {
					Debug.Log ("Property:SetAsync was canceled.");
				} else if (task.IsFaulted) {
					Debug.LogError ("Property:SetAsync encountered an error: " + task.Exception);
				} else if (task.IsCompleted) {
					Debug.LogFormat ("Property:SetAsync successful");
				}
			});
		}
	}

	public void GetProperty() { 
		Debug.Log ("UIHandler: GetProperty()");
		if (!String.IsNullOrEmpty (PropertyName.text)) {
			BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).GetAsync<Dictionary<string, bool>,BRILATIA.State.SetConverter> ().ContinueWith (task => {
				if (task.IsCanceled) {
					Debug.Log ("Property:GetAsync was canceled.");
				} else if (task.IsFaulted) {
					Debug.LogError ("Property:GetAsync encountered an error: " + task.Exception);
				} else if (task.IsCompleted) {
					Debug.LogFormat ("Property:GetAsync successful");
					if (task.Result != null) {
						// Only the keys are shown and the bool values are dropped, so a false
						// entry displays the same as a true one. For {a, b} the field shows "a b".
						Dictionary<string, bool> myVal = task.Result.Value;
						Debug.Log (task.Result.Timestamp.ToString() + ": " + PropertyName.text + " => " + ObjectDumper.Dump(myVal));
						string[] myKeys = new string[myVal.Keys.Count];
						myVal.Keys.CopyTo (myKeys, 0);
						PropertyValue.text = String.Join (" ", myKeys);
					} else {
						Debug.LogFormat ("No property");
					}
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
	}

	public void SendProperty() {
		Debug.Log ("UIHandler: SendProperty()");
		// All four fields are required: the item set to send, the update set and the recipient's
		// id.
		if (!String.IsNullOrEmpty (PropertyName.text) && !String.IsNullOrEmpty (PropertySendValue.text) && !String.IsNullOrEmpty (PropertyUpdateValue.text) && !String.IsNullOrEmpty (RecepientFirebaseUserId.text)) {
			Dictionary<string, bool> myDict = new Dictionary<string, bool> ();
			string[] vals = PropertySendValue.text.Split (new char[] { ' ' });
			foreach (string v in vals) {
				myDict [v] = true;
			}
			Dictionary<string, bool> myUpdateDict = new Dictionary<string, bool> ();
			vals = PropertyUpdateValue.text.Split (new char[] { ' ' });
			foreach (string v in vals) {
				myUpdateDict [v] = true;
			}
			// The two sets go to SendItemAsync as the item and update values. No continuation is
			// attached, so this screen does not log the outcome.
			BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).SendItemAsync<Dictionary<string, bool>, BRILATIA.State.SetConverter> (RecepientFirebaseUserId.text, myDict, myUpdateDict);
		}
	}

	public void RequestProperty() { 
		Debug.Log ("UIHandler: RequestProperty()");
		// Needs the property name, the requested set and the recipient id; the set is built the
		// same way as in SetProperty.
		if (!String.IsNullOrEmpty (PropertyName.text) && !String.IsNullOrEmpty (PropertyRequestValue.text) && !String.IsNullOrEmpty (RecepientFirebaseUserId.text)) {
			Dictionary<string, bool> myDict = new Dictionary<string, bool> ();
			string[] vals = PropertyRequestValue.text.Split (new char[] { ' ' });
			foreach (string v in vals) {
				myDict [v] = true;
			}
			BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).RequestItemAsync<Dictionary<string, bool>, BRILATIA.State.SetConverter> (RecepientFirebaseUserId.text, myDict);
		}
	}

	public void GetItemReceived() { 
		Debug.Log ("UIHandler: GetItemReceived()");
		if (!String.IsNullOrEmpty (PropertyName.text) && !String.IsNullOrEmpty (TransferId.text)) {
			// This lookup is synchronous and keyed by the TransferId text; a null payload leaves
			// TransferData unchanged.
			BRILATIA.State.TransferInfo<Dictionary<string, bool>> payload = BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).GetItemReceived<Dictionary<string, bool>, BRILATIA.State.SetConverter> (TransferId.text);
			if (payload != null) {
				Dictionary<string, bool> myVal = payload.Value;
				string[] myKeys = new string[myVal.Keys.Count];
				myVal.Keys.CopyTo (myKeys, 0);
				// TransferData is cleared first and then rebuilt with one line per field; Value
				// lists only the keys of the received set.
				TransferData.text = String.Empty;
				TransferData.text += "transferId:" + payload.TransferId + "\n";
				TransferData.text += "\tSender:" + payload.Sender + "\n";
				TransferData.text += "\tRecepient:" + payload.Recipient + "\n";
				TransferData.text += "\tValue:" + String.Join (" ", myKeys) + "\n";
				TransferData.text += "\tTimestamp:" + payload.Timestamp + "\n";
			}
		}
	}

	public void GetItemRequestReceived() { 
		Debug.Log ("UIHandler: GetItemRequestReceived()");
		if (!String.IsNullOrEmpty (PropertyName.text) && !String.IsNullOrEmpty (TransferId.text)) {
			// Uses the same lookup and display as GetItemReceived, but for incoming requests
			// rather than delivered items.
			BRILATIA.State.TransferInfo<Dictionary<string, bool>> payload = BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).GetItemRequestReceived<Dictionary<string, bool>, BRILATIA.State.SetConverter> (TransferId.text);
			if (payload != null) {
				Dictionary<string, bool> myVal = payload.Value;
				string[] myKeys = new string[myVal.Keys.Count];
				myVal.Keys.CopyTo (myKeys, 0);
				TransferData.text = String.Empty;
				TransferData.text += "transferId:" + payload.TransferId + "\n";
				TransferData.text += "\tSender:" + payload.Sender + "\n";
				TransferData.text += "\tRecepient:" + payload.Recipient + "\n";
				TransferData.text += "\tValue:" + String.Join (" ", myKeys) + "\n";
				TransferData.text += "\tTimestamp:" + payload.Timestamp + "\n";
			}
		}
	}

	public void AckItemReceived() { 
		Debug.Log ("UIHandler: AckItemReceived()");
		// Acknowledging a received item needs a new value set, built from PropertyNewValue as in
		// SetProperty and passed with the transfer id.
		if (!String.IsNullOrEmpty (PropertyName.text) && !String.IsNullOrEmpty (TransferId.text) && !String.IsNullOrEmpty (PropertyNewValue.text)) {
			Dictionary<string, bool> myDict = new Dictionary<string, bool> ();
			string[] vals = PropertyNewValue.text.Split (new char[] { ' ' });
			foreach (string v in vals) {
				myDict [v] = true;
			}
			BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).AckItemReceivedAsync<Dictionary<string, bool>, BRILATIA.State.SetConverter> (TransferId.text, myDict);
		}
	}

	public void AckItemRequestReceived() { 
		Debug.Log ("UIHandler: AckItemRequestReceived()");
		if (!String.IsNullOrEmpty (PropertyName.text) && !String.IsNullOrEmpty (TransferId.text)) {
			// Acknowledging a request takes only the transfer id and no value.
			BRILATIA.State.PropertyManager.Instance.Property (PropertyName.text).AckItemRequestReceivedAsync (TransferId.text);
		}
	}

}
