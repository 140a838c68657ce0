namespace BRILATIA.State
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using UnityEngine;

	/// <summary>
	/// User info for BRILATIA
	/// </summary>
	public class User : IUserInfo
	{
		/// <summary>
		/// The firebase user.
		/// </summary>
		private Firebase.Auth.FirebaseUser _firebaseUser;

		/// <summary>
		/// Initializes a new instance of the <see cref="User"/> class.
		/// </summary>
		/// <param name="firebaseUser">Firebase user.</param>
		internal User(Firebase.Auth.FirebaseUser firebaseUser)
		{
			// Each User owns its Firebase user and disposes it from the finalizer, so a Firebase
			// user should be wrapped by only one User at a time.
			Debug.Log("constructor User()");
			if (firebaseUser == null)
			{
				throw new ArgumentNullException("firebaseUser");
			}

			this._firebaseUser = firebaseUser;
		}

		/// <summary>
		/// Runs on the finalizer thread once this wrapper is collected; the Firebase user passed to
		/// the constructor is unusable after that.
		/// </summary>
		~User()
		{
			Debug.Log("deconstructor User()");
			this._firebaseUser.Dispose();
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName
		{
			get
			{
				return this._firebaseUser.DisplayName;
			}
		}

		/// <summary>
		/// Gets the email.
		/// </summary>
		/// <value>The email.</value>
		public string Email
		{
			get
			{
				return this._firebaseUser.Email;
			}
		}

		/// <summary>
		/// Gets the photo URL.
		/// </summary>
		/// <value>The photo URL.</value>
		public Uri PhotoUrl
		{
			get
			{
				return this._firebaseUser.PhotoUrl;
			}
		}

		/// <summary>
		/// Gets the provider identifier.
		/// </summary>
		/// <value>The provider identifier.</value>
		public BRILATIA.Social.Provider ProviderId
		{
			get
			{
				// The match is case-sensitive and only these two spellings per provider are
				// mapped. Any other id, such as "FACEBOOK.COM", yields null rather than throwing.
				switch (this._firebaseUser.ProviderId)
				{
					case "Facebook.com":
					case "facebook.com":
						return BRILATIA.Social.Provider.FACEBOOK;

					case "Google.com":
					case "google.com":
						return BRILATIA.Social.Provider.GOOGLE;

					case "Twitter.com":
					case "twitter.com":
						return BRILATIA.Social.Provider.TWITTER;

					case "Firebase":
					case "firebase":
						return BRILATIA.Social.Provider.FIREBASE;

					default:
						break;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the user identifier.
		/// </summary>
		/// <value>The user identifier.</value>
		public string UserId
		{
			get
			{
				return this._firebaseUser.UserId;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is anonymous.
		/// </summary>
		/// <value><c>true</c> if this instance is anonymous; otherwise, <c>false</c>.</value>
		public bool IsAnonymous
		{
			get
			{
				return this._firebaseUser.IsAnonymous;
			}
		}

		/// <summary>
		/// Gets the provider data.
		/// </summary>
		/// <value>The provider data.</value>
		public IEnumerable<IUserInfo> ProviderData
		{
			get
			{
				// Builds a fresh list of new wrappers on every read, so callers get a snapshot and
				// repeated reads allocate again.
				var ret = new List<IUserInfo>();
				foreach (Firebase.Auth.IUserInfo userInfo in this._firebaseUser.ProviderData)
				{
					ret.Add(new UserInfoHolder(userInfo));
				}

				return ret;
			}
		}

		/// <summary>
		/// Delete this user.
		/// </summary>
		public Task DeleteAsync()
		{
			var tcs = new TaskCompletionSource<object>();

			this._firebaseUser.DeleteAsync().ContinueWith(task =>
			{
				// Canceled and faulted must be tested before IsCompleted, because IsCompleted is
				// also true for canceled and faulted tasks. Checking it first would report success
				// for a failed delete.
				if (task.IsCanceled)
				{
					tcs.SetCanceled();
				}
				else if (task.IsFaulted)
				{
					tcs.SetException(task.Exception);
				}
				else if (task.IsCompleted)
				{
					tcs.SetResult(null);
				}
			});

			return tcs.Task;
		}

		/// <summary>
		/// Links the social.
		/// </summary>
		/// <returns>The social async.</returns>
		/// <param name="userProfile">User profile.</param>
		public Task<User> LinkSocialAsync(BRILATIA.Social.UserProfile userProfile)
		{
			// An unsupported provider throws ArgumentException synchronously, before any Firebase
			// call, instead of returning a faulted task.
			Debug.Log("LinkSocialAsync1:");
			Debug.Log("===================================================");
			Auth.Instance.DumpUser(this._firebaseUser);
			Auth.Instance.DumpUser(Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser);

			Firebase.Auth.Credential credential = null;
			if (userProfile.Provider == BRILATIA.Social.Provider.FACEBOOK)
			{
				// Facebook needs "access_token" in Extra, Twitter needs "access_token" and
				// "token_secret", and Google needs "id_token" and "access_token".
				string fbAccessToken = userProfile.Extra["access_token"].str;
				Debug.Log("fbAccessToken: [redacted]");
				credential =  Firebase.Auth.FacebookAuthProvider.GetCredential(fbAccessToken);
			}
			else if (userProfile.Provider == BRILATIA.Social.Provider.TWITTER)
			{
				string twitterAccessToken = userProfile.Extra["access_token"].str;
				string twitterTokenSecret = userProfile.Extra["token_secret"].str;
				Debug.Log("twitterAccessToken: [redacted] twitterTokenSecret: [redacted]");
				credential = Firebase.Auth.TwitterAuthProvider.GetCredential(twitterAccessToken, twitterTokenSecret);
			}
			else if (userProfile.Provider == BRILATIA.Social.Provider.GOOGLE)
			{
				string googleIdToken = userProfile.Extra["id_token"].str;
				string googleAccessToken = userProfile.Extra["access_token"].str;
				Debug.Log("googleIdToken [redacted] ");
				Debug.Log("googleAccessToken: [redacted] ");
				credential = Firebase.Auth.GoogleAuthProvider.GetCredential(googleIdToken, googleAccessToken);
			}

			if (credential == null)
			{
				throw new ArgumentException("userProfile");
			}

			var tcs = new TaskCompletionSource<User>();
			this._firebaseUser.LinkWithCredentialAsync(credential)
			  .ContinueWith(task => {
					Debug.Log("LinkSocialAsync_task");
					Debug.Log("---------------------------------------------------");
					Auth.Instance.DumpUser(this._firebaseUser);
					Auth.Instance.DumpUser(Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser);
					if (task.IsCanceled)
					{
						tcs.SetCanceled();
					}
					else if (task.IsFaulted)
					{
						foreach (Exception exception in task.Exception.Flatten().InnerExceptions) 
						{
							Debug.Log(((Firebase.FirebaseException)exception).ErrorCode);
							Debug.Log(exception.GetType().Name);
							Debug.Log(exception.Message);
						}
						tcs.SetException(task.Exception);
					}
					else if (task.IsCompleted)
					{
						// The linked result is wrapped in a new User, which then owns it. Callers
						// should switch to the returned User.
						tcs.SetResult(new User(task.Result));
					}
				});

			// This logs right after the link request is started, usually before it has finished,
			// so it shows the state before linking.
			Debug.Log("LinkSocialAsync2:");
			Debug.Log("===================================================");
			Auth.Instance.DumpUser(this._firebaseUser);
			Auth.Instance.DumpUser(Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser);
			return tcs.Task;
		}

		/// <summary>
		/// Unlinks the social.
		/// </summary>
		/// <returns>The social async.</returns>
		/// <param name="provider">Provider.</param>
		public Task<User> UnlinkSocialAsync(BRILATIA.Social.Provider provider)
		{
			// Only the three social providers are accepted. FIREBASE, null or any other value
			// throws ArgumentException synchronously.
			string providerId = null;
			if (provider == BRILATIA.Social.Provider.FACEBOOK)
			{
				providerId = "facebook.com";
			}
			else if (provider == BRILATIA.Social.Provider.TWITTER)
			{
				providerId = "twitter.com";
			}
			else if (provider == BRILATIA.Social.Provider.GOOGLE)
			{
				providerId = "google.com";
			}

			if (providerId == null)
			{
				throw new ArgumentException("provider");
			}

			var tcs = new TaskCompletionSource<User>();
			this._firebaseUser.UnlinkAsync(providerId).ContinueWith(task => {
				if (task.IsCanceled)
				{
					tcs.SetCanceled();
				}
				else if (task.IsFaulted)
				{
					tcs.SetException(task.Exception);
				}
				else if (task.IsCompleted)
				{
					tcs.SetResult(new User(task.Result));
				}
			});

			return tcs.Task;
		}

		/// <summary>
		/// Displays the user info.
		/// </summary>
		/// <param name="userInfo">User info.</param>
		/// <param name="indentLevel">Indent level.</param>
		public static void DisplayUserInfo(IUserInfo userInfo, int indentLevel)
		{
			// Two spaces per level. For example, level 2 gives four spaces, as in "    User ID:
			// abc".
			string indent = new string(' ', indentLevel * 2);
			var userInfoProperties = new Dictionary<string, string> {
				{ "Display Name", userInfo.DisplayName },
				{ "Email", userInfo.Email },
				{ "Photo URL", userInfo.PhotoUrl != null ? userInfo.PhotoUrl.ToString() : null},
				{ "Provider ID", userInfo.ProviderId != null ? userInfo.ProviderId.ToString() : null },
				{ "User ID", userInfo.UserId },
			};

			foreach (var property in userInfoProperties) {
				// Null and empty values are left out, so an anonymous user may log only its ids.
				if (!String.IsNullOrEmpty(property.Value)) {
					Debug.Log(String.Format("{0}{1}: {2}", indent, property.Key, property.Value));
				}
			}
		}

		/// <summary>
		/// Dumps the user.
		/// </summary>
		/// <param name="user">User.</param>
		public static void DumpUser(User user)
		{
			Debug.Log("DumpUser:");
			// A null user is logged rather than treated as an error.
			if (user == null) {
				Debug.Log("  user is null");
				return;
			}

			Debug.Log("UserId: " + user.UserId);
			DisplayUserInfo(user, 1);
			Debug.Log("  Anonymous: " + user.IsAnonymous);
			// The list is copied only to count the entries. The loop below reads ProviderData
			// again and builds a second set of wrappers.
			var providerDataList = new List<IUserInfo>(user.ProviderData);
			if (providerDataList.Count > 0) {
				Debug.Log("  Provider Data:");
				foreach (IUserInfo info in user.ProviderData) {
					DisplayUserInfo(info, 2);
				}
			}
		}

		/// <summary>
		/// User info holder.
		/// </summary>
		private class UserInfoHolder : IUserInfo
		{
			/// <summary>
			/// The user info.
			/// </summary>
			private Firebase.Auth.IUserInfo _userInfo;

			/// <summary>
			/// Initializes a new instance of the <see cref="User.UserInfoHolder"/> class.
			/// </summary>
			/// <param name="userInfo">User info.</param>
			public UserInfoHolder(Firebase.Auth.IUserInfo userInfo)
			{
				// No null check is done here. A null info only fails later, when a property is
				// read.
				this._userInfo = userInfo;
			}

			/// <summary>
			/// Gets the display name.
			/// </summary>
			/// <value>The display name.</value>
			public string DisplayName
			{
				get
				{
					return this._userInfo.DisplayName;
				}
			}

			/// <summary>
			/// Gets the email.
			/// </summary>
			/// <value>The email.</value>
			public string Email
			{
				get
				{
					return this._userInfo.Email;
				}
			}

			/// <summary>
			/// Gets the photo URL.
			/// </summary>
			/// <value>The photo URL.</value>
			public Uri PhotoUrl
			{
				get
				{
					return this._userInfo.PhotoUrl;
				}
			}

			/// <summary>
			/// Gets the provider identifier.
			/// </summary>
			/// <value>The provider identifier.</value>
			public BRILATIA.Social.Provider ProviderId
			{
				get
				{
					// Uses the same mapping as User.ProviderId, so both switches must be changed
					// together.
					switch (this._userInfo.ProviderId)
					{
						case "Facebook.com":
						case "facebook.com":
							return BRILATIA.Social.Provider.FACEBOOK;

						case "Google.com":
						case "google.com":
							return BRILATIA.Social.Provider.GOOGLE;

						case "Twitter.com":
						case "twitter.com":
							return BRILATIA.Social.Provider.TWITTER;

						case "Firebase":
						case "firebase":
							return BRILATIA.Social.Provider.FIREBASE;

						default:
							break;
					}

					return null;
				}
			}

			/// <summary>
			/// Gets the user identifier.
			/// </summary>
			/// <value>The user identifier.</value>
			public string UserId
			{
				get
				{
					return this._userInfo.UserId;
				}
			}
		}
	}
}
