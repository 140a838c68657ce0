/*
 * Wraps Firebase Authentication and keeps a Realtime Database index that links social-provider
 * profiles to Firebase user ids. Callers use one of two lazily created instances, and both need
 * Common.InitializeAsync to have finished first. Each instance binds a FirebaseAuth to the default
 * FirebaseApp or to a named secondary one, and listens to its state changes. Sign-in methods turn
 * Firebase tasks into Task<User> through TaskCompletionSource. Each state change is compared with
 * the last FirebaseUser seen: a new or changed user makes SocialUserMap create or refresh its
 * user_map records, and a sign-in or sign-out raises StateChanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;

using BRILATIA.Social;

namespace BRILATIA.State
{
    public class Auth
    {
        #region Singleton Design Pattern
        // https://en.wikipedia.org/wiki/Singleton_pattern
        // http://www.dofactory.com/net/singleton-design-pattern
        private static Auth _instance;
        /// <summary>
        /// Second instance, bound to a FirebaseApp named "Alt" instead of the default app, with its
        /// own FirebaseAuth and its own tracked user.
        /// </summary>
        private static Auth _altInstance;

        /// <summary>
        /// Created on first read. The constructor throws InvalidOperationException if Common is not
        /// yet initialized; the field then stays null, so a later read tries again.
        /// </summary>
        public static Auth Instance{ get{
                if(_instance==null){
                    _instance = new Auth();
                }
                return _instance;
        }}

        /// <summary>
        /// Same lazy rule as Instance. The name "Alt" makes _InitializeFirebase look up a
        /// FirebaseApp of that name, or create one.
        /// </summary>
        public static Auth AltInstance{ get{
                if(_altInstance==null){
                    _altInstance = new Auth("Alt");
                }
                return _altInstance;
        }}
        #endregion

        #region Private variables
        /// <summary>
        /// Set by _InitializeFirebase; apart from choosing the app, it only appears in the
        /// constructor and finalizer log lines.
        /// </summary>
        string _appName = null;
        FirebaseApp _app = null;
        private FirebaseAuth _auth;
        /// <summary>
        /// Last FirebaseUser seen by _AuthStateChanged, null while signed out; it is compared with
        /// _auth.CurrentUser to tell a sign-in, a sign-out and a changed provider link apart.
        /// </summary>
        private FirebaseUser _user;
        #endregion

        #region Public/Private properties and methods

        /// <summary>
        /// Raises when user signed in/out
        /// The value of CurrentUser property is null when user signed-out.
        /// </summary>
        public event EventHandler StateChanged
        {
            add { _stateChanged += value; }
            remove { _stateChanged -= value;}
        }
        public User CurrentUser
        { get { 
                // Builds a new User wrapper on every read, so two reads give distinct objects.
                return (_auth.CurrentUser!=null)? new User(_auth.CurrentUser): null;
        }}
        /// <summary>
        /// Turns FirebaseAuth.SignInAnonymouslyAsync into Task&lt;User&gt;. Cancellation passes
        /// through. A failure becomes a plain Exception whose message carries the
        /// AggregateException text. Success wraps the FirebaseUser in a User.
        /// </summary>
        public Task<User> SignInAnonymouslyAsync()
        {
            TaskCompletionSource<User> tcs = new TaskCompletionSource<User> ();
            _auth.SignInAnonymouslyAsync().ContinueWith(task =>  
            {
                if (task.IsCanceled) {
                    tcs.SetCanceled();
                    return;
                } 
                if (task.IsFaulted) {
                    tcs.SetException(new Exception("SignInAnonymouslyAsync encountered an error: " + task.Exception));
                    return;
                }
                if (task.IsCompleted) {
                    tcs.SetResult(new User(task.Result));
                }
            });
            return tcs.Task;
        }
        /// <summary>
        /// Picks the credential from provider-specific tokens in userProfile.Extra: Facebook needs
        /// access_token, Twitter needs access_token and token_secret, and Google needs id_token and
        /// access_token. Any other provider leaves credential null and throws ArgumentException
        /// before any network call. Unlike the anonymous path, a failure passes the task's
        /// AggregateException on unchanged.
        /// </summary>
        public Task<User> SignInWithSocialAsync(UserProfile userProfile)
        {
            Credential credential=null;
            if (userProfile.Provider==Provider.FACEBOOK) {
                string fbAccessToken = userProfile.Extra["access_token"].str;
                credential = FacebookAuthProvider.GetCredential(fbAccessToken);
            }else if (userProfile.Provider==Provider.TWITTER) {
                string twitterAccessToken = userProfile.Extra["access_token"].str;
                string twitterTokenSecret = userProfile.Extra["token_secret"].str;
                credential = TwitterAuthProvider.GetCredential(twitterAccessToken, twitterTokenSecret);
            }else if (userProfile.Provider==Provider.GOOGLE) {
                string googleIdToken = userProfile.Extra["id_token"].str;
                string googleAccessToken = userProfile.Extra["access_token"].str;
                credential = GoogleAuthProvider.GetCredential(googleIdToken, googleAccessToken);
            }

            if(credential==null){
                throw new ArgumentException ("userProfile");
            }
            TaskCompletionSource<User> tcs = new TaskCompletionSource<User> ();
            _auth.SignInWithCredentialAsync(credential).ContinueWith(task =>  
            {
                if (task.IsCanceled) {
                    tcs.SetCanceled();
                    return;
                } 
                if (task.IsFaulted) {
                    tcs.SetException(task.Exception);
                    return;
                }
                if (task.IsCompleted) {
                    tcs.SetResult(new User(task.Result));
                }
            });
            return tcs.Task;
        }
        /// <summary>
        /// FirebaseAuth then raises StateChanged; _AuthStateChanged turns that into a signed-out
        /// event when a user was being tracked.
        /// </summary>
        public void SignOut()
        {
            _auth.SignOut();
        }

        /// <summary>
        /// These three lookups forward to SocialUserMap, which reads the user_map node of the
        /// default database instance.
        /// </summary>
        public Task<Dictionary<Provider, string>> GetSocialUserIDAsync(String firebaseUserId){
            return _socialUserMap.GetSocialUserIDAsync (firebaseUserId);
        }
        public Task<string> GetFirebaseUserIDAsync(UserProfile userProfile){
            return _socialUserMap.GetFirebaseUserIDAsync (userProfile);
        }
        public Task<string> GetFirebaseUserIDAsync(Provider provider, string profileId){
            return _socialUserMap.GetFirebaseUserIDAsync (provider, profileId);
        }

        /// <summary>
        /// Keeps records at user_map/&lt;provider&gt;:&lt;profileId&gt;. Each record holds user_id
        /// (the Firebase uid) plus creation and access timestamps, so a social profile can be
        /// mapped to its Firebase user and back again.
        /// </summary>
        private class SocialUserMap{
            private const string FIREBASE_USER_MAP_PATH = "user_map/";
            private const string SOCIAL_USER_PROFILEID_TEMPLATE = "{0}:{1}";
            private const string USER_ID_KEY = "user_id";
            private const string CREATION_TIMESTAMP = "creation_timestamp";
            private const string ACCESS_TIMESTAMP = "access_timestamp";
            public SocialUserMap() {
            }
            /// <summary>
            /// Reverse lookup: queries the user_map children whose user_id equals firebaseUserId
            /// and rebuilds provider-to-profile pairs from their keys. For a key "P:42", elms is
            /// [P, 42]. A key with no colon or with two colons is skipped, and so is a provider
            /// name that Provider.fromString does not know. No match gives an empty dictionary, not
            /// null.
            /// </summary>
            public Task<Dictionary<Provider, string>> GetSocialUserIDAsync(String firebaseUserId){
                TaskCompletionSource<Dictionary<Provider, string>> tcs = new TaskCompletionSource<Dictionary<Provider, string>> ();

                FirebaseDatabase.DefaultInstance
                    .GetReference (FIREBASE_USER_MAP_PATH)
                    .OrderByChild(USER_ID_KEY)
                    .EqualTo(firebaseUserId)
                    .GetValueAsync()
                    .ContinueWith (task => {

                        if (task.IsCanceled) {
                            tcs.SetCanceled ();
                        } else if (task.IsFaulted) {
                            tcs.SetException (task.Exception);
                        } else if (task.IsCompleted) {
                            DataSnapshot snapshot = task.Result;
                            // The keys of this dictionary are the names of the matching records; a
                            // missing or non-object value leaves childDictionary null.
                            Dictionary<string, object> childDictionary = snapshot.GetValue(true) as Dictionary<string, object>; 
                            Dictionary<Provider, string> socialUserIdMap = new Dictionary<Provider, string>();
                            if (childDictionary!=null) {
                                foreach (var key in childDictionary.Keys) {
                                    string[] elms = key.Split(':');
                                    if(elms.Length!=2){
                                        continue;
                                    }
                                    Provider socialProvider = Provider.fromString(elms[0]);
                                    if(socialProvider==null){
                                        continue;
                                    }
                                    string socialProfileId = elms [1];
                                    // Two records of one provider for one user (a social account
                                    // unlinked and another linked) leave the later key's profile.
                                    socialUserIdMap[socialProvider] = socialProfileId;
                                }
                            }
                            tcs.SetResult(socialUserIdMap);
                        }
                    });

                return tcs.Task;
            }
            public Task<string> GetFirebaseUserIDAsync(UserProfile userProfile){
                return GetFirebaseUserIDAsync (userProfile.Provider, userProfile.ProfileId);
            }
            /// <summary>
            /// Direct lookup of one record. Only the three supported providers are accepted and
            /// profileId must be non-null; both checks throw synchronously. The task resolves to
            /// the stored user_id when it is a string, and to null when the record is absent, has
            /// no user_id, or holds a non-string value.
            /// </summary>
            public Task<string> GetFirebaseUserIDAsync(Provider provider, string profileId){
                string providerName=null;
                if(provider==Provider.FACEBOOK || provider==Provider.TWITTER || provider==Provider.GOOGLE){
                    providerName = provider.ToString();
                }
                if(providerName==null){
                    throw new ArgumentException ("provider");
                }
                if(profileId==null){
                    throw new ArgumentException ("profileId");
                }
                TaskCompletionSource<string> tcs = new TaskCompletionSource<string> ();
                // The path is the map prefix plus the formatted key; for example, provider name P
                // and profile 42 read user_map/P:42.
                FirebaseDatabase.DefaultInstance
                    .GetReference (FIREBASE_USER_MAP_PATH + String.Format(SOCIAL_USER_PROFILEID_TEMPLATE, providerName, profileId))
                    .GetValueAsync()
                    .ContinueWith (task => {
                        Debug.Log ("GetReference user_map/" + String.Format(SOCIAL_USER_PROFILEID_TEMPLATE, providerName, profileId));

                        if (task.IsCanceled) {
                            tcs.SetCanceled();
                        } else if (task.IsFaulted) {
                            // Flatten unwraps nested AggregateExceptions, so each underlying error
                            // is logged once before the whole aggregate is passed on.
                            foreach (Exception exception in task.Exception.Flatten().InnerExceptions) {
                                // Casting with 'as' yields null for exceptions that are not
                                // FirebaseException, which have no ErrorCode to log.
                                Debug.Log((exception as FirebaseException)?.ErrorCode);
                                Debug.Log(exception.GetType().Name);
                                Debug.Log(exception.Message);
                            }
                            tcs.SetException(task.Exception);
                        } else if (task.IsCompleted) {
                            DataSnapshot snapshot = task.Result;
                            if (snapshot.HasChildren && snapshot.HasChild (USER_ID_KEY)) {
                                object firebaseUserIDObject = snapshot.Child(USER_ID_KEY).GetValue (true);
                                string firebaseUserID = null;
                                if (firebaseUserIDObject is string) {
                                    firebaseUserID = (string)firebaseUserIDObject;
                                }
                                tcs.SetResult (firebaseUserID);
                            } else {
                                tcs.SetResult (null);
                            }
                        }
                    });
                return tcs.Task;
            }

            /// <summary>
            /// Called for a user who is new or whose linked providers changed. It records every
            /// non-Firebase provider entry of that user in user_map. The writes run in the
            /// background and their failures are only logged.
            /// </summary>
            public void TrackAuthStateChange(User user){
                User.DumpUser (user);
                foreach (IUserInfo userInfo in user.ProviderData) {
                    if (userInfo.ProviderId!=Provider.FIREBASE) {
                        _CreateOrUpdateUserMap (user.UserId, userInfo.ProviderId, userInfo.UserId);
                    }
                }
            }
            /// <summary>
            /// Reads first, then writes. If the record is absent, it writes user_id and
            /// creation_timestamp. If the record exists, only access_timestamp is updated, so the
            /// stored user_id is kept even when it differs from firebaseUserId. UpdateChildrenAsync
            /// merges, leaving the record's other children in place. ServerValue.Timestamp is
            /// filled in by the database server. Unsupported providers return at once, ahead of the
            /// provider check in GetFirebaseUserIDAsync, which throws.
            /// </summary>
            private void _CreateOrUpdateUserMap(string firebaseUserId, Provider socialProvider, string socialProfileId){
                if(socialProvider!=Provider.FACEBOOK && socialProvider!=Provider.TWITTER && socialProvider!=Provider.GOOGLE){
                    return;
                }
                GetFirebaseUserIDAsync (socialProvider, socialProfileId).ContinueWith (task => {
                    if (task.IsCanceled) {
                        Debug.Log("GetFirebaseUserIDAsync was canceled.");
                    } else if (task.IsFaulted) {
                        Debug.Log("GetFirebaseUserIDAsync encountered an error: " + task.Exception);
                    } else if (task.IsCompleted) {
                        string oldFirebaseUserId = task.Result;
                        Debug.Log(socialProfileId+ "=>" + oldFirebaseUserId);
                        Dictionary<string,object> identityUserMap = new Dictionary<string,object>();
                        if(oldFirebaseUserId==null){
                            //creation
                            identityUserMap[USER_ID_KEY] = firebaseUserId;
                            identityUserMap[CREATION_TIMESTAMP] = ServerValue.Timestamp; 
                        }else{
                            identityUserMap[ACCESS_TIMESTAMP] = ServerValue.Timestamp; 
                        }
                        string providerName = socialProvider.ToString();
                        FirebaseDatabase.DefaultInstance
                            .GetReference (FIREBASE_USER_MAP_PATH + String.Format(SOCIAL_USER_PROFILEID_TEMPLATE, providerName, socialProfileId))
                            .UpdateChildrenAsync(identityUserMap).ContinueWith(taskUpd => {
                                if(taskUpd.IsCanceled){
                                    Debug.Log("Update user_map was canceled.");
                                } else if(taskUpd.IsFaulted){
                                    Debug.Log("Update user_map encountered an error: " + taskUpd.Exception);
                                } else if(taskUpd.IsCompleted){
                                    Debug.Log("Update user_map successfull");
                                }
                            });
                    }
                });
            }
        }
        /// <summary>
        /// Created in the constructor before _InitializeFirebase, because that call can already
        /// reach TrackAuthStateChange through this field.
        /// </summary>
        private SocialUserMap _socialUserMap;
        #endregion

        #region Construction and Deconstruction
        /// <summary>
        /// Private, so instances come only from Instance and AltInstance. The map must exist before
        /// _InitializeFirebase runs, because that call runs _AuthStateChanged at once. With a user
        /// already signed in, it reaches _socialUserMap.TrackAuthStateChange, so swapping the two
        /// lines would throw NullReferenceException.
        /// </summary>
        private Auth(string name = null)
        {
            Debug.Log ("constructor Auth()");
            if (!Common.Initialized) {
                throw new System.InvalidOperationException ("Common not initialized");
            }
            _socialUserMap = new SocialUserMap ();
            _InitializeFirebase(name);
            Debug.Log ("constructor Auth():" + _appName);
        }
        /// <summary>
        /// Runs when the garbage collector finalizes the object, and detaches the state handler
        /// from FirebaseAuth.
        /// </summary>
        ~Auth()
        {
            Debug.Log ("deconstructor Auth():" + _appName);
            _FinalizeFirebase();
        }
        #endregion
       
        #region FirebaseApp construction and deconstruction
        /// <summary>
        /// A null or empty name selects the default FirebaseApp. Any other name reuses an existing
        /// app of that name, or creates one with the default app's options, so both apps share one
        /// configuration. Subscribing and then calling the handler once sets _user to any user
        /// already signed in. It raises no StateChanged, because no handler can be attached yet.
        /// </summary>
        private void _InitializeFirebase(string appName)
        {
            if (String.IsNullOrEmpty (appName)) {
                _appName = FirebaseApp.DefaultName;
                _app = FirebaseApp.DefaultInstance;
            } else {
                _appName = appName;
                _app = FirebaseApp.GetInstance (_appName);
                if(_app==null){
                    // Secondary FirebaseApp pattern
                    // https://firebase.google.com/docs/reference/ios/firebasecore/api/reference/Classes/FIRApp?authuser=0#/c:objc(cs)FIRApp(im)initWithName:options:
                    _app = FirebaseApp.Create((FirebaseApp.DefaultInstance).Options, _appName);
                }
            }
            // Get FirebaseAuth WITH application
            if (_app == null) {
                throw new NullReferenceException ("_app");
            }
            _auth = FirebaseAuth.GetAuth (_app);
            if (_auth == null) {
                throw new NullReferenceException ("_auth");
            }
            _auth.StateChanged += _AuthStateChanged;
            _AuthStateChanged (this, null);
        }
        /// <summary>
        /// Detaches the handler so FirebaseAuth no longer calls into this object; _auth is null
        /// afterwards.
        /// </summary>
        private void _FinalizeFirebase()
        {
            if (_auth != null) {
                _auth.StateChanged -= _AuthStateChanged;
                _auth = null;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns true when both are the same reference, or when the counts are equal and every
        /// key of first is in second with an equal value; with equal counts, this makes the key
        /// sets identical. A null comparer falls back to EqualityComparer&lt;TValue&gt;.Default.
        /// </summary>
        private static bool _DictionaryEqual<TKey, TValue>( IDictionary<TKey, TValue> first,  IDictionary<TKey, TValue> second, IEqualityComparer<TValue> valueComparer) {
            if (first == second) return true;
            if ((first == null) || (second == null)) return false;
            if (first.Count != second.Count) return false;

            valueComparer = valueComparer ?? EqualityComparer<TValue>.Default;

            foreach (var kvp in first) {
                TValue secondValue;
                if (!second.TryGetValue (kvp.Key, out secondValue)) return false;
                if (!valueComparer.Equals (kvp.Value, secondValue)) return false;
            }
            return true;
        }

        /// <summary>
        /// True only when both users are non-null, have the same UserId, and have the same map from
        /// non-Firebase ProviderId to provider UserId. Two nulls count as different. Example: a
        /// user who links a Google account keeps the same UserId but gains a map entry, so the
        /// result is false.
        /// </summary>
        private static bool _CompareFirebaseUser(FirebaseUser _luser, FirebaseUser _ruser){
            if (_luser == null && _ruser == null) {
                return false;
            }
            if(_luser == null && _ruser != null || _luser != null && _ruser == null){
                return false;
            }
            if(_luser.UserId!=_ruser.UserId){
                return false;
            }
            Dictionary<string,string> lmap = new Dictionary<string, string> ();
            Dictionary<string,string> rmap = new Dictionary<string, string> ();
            foreach (var userInfo in _luser.ProviderData) {
                // Compares ProviderId with the text of Provider.FIREBASE, ignoring case, and drops
                // the Firebase entry so that only social links are compared.
                if (userInfo.ProviderId.ToLower()!=Provider.FIREBASE.ToString().ToLower()){
                    Debug.Log("_CompareFirebaseUser left_ProviderId: " + userInfo.ProviderId);
                    Debug.Log("_CompareFirebaseUser left_UserId: " + userInfo.UserId);
                    lmap[userInfo.ProviderId] = userInfo.UserId;
                }                
            }
            foreach (var userInfo in _ruser.ProviderData) {
                if (userInfo.ProviderId.ToLower()!=Provider.FIREBASE.ToString().ToLower()){
                    Debug.Log("_CompareFirebaseUser right_ProviderId: " + userInfo.ProviderId);
                    Debug.Log("_CompareFirebaseUser right_UserId: " + userInfo.UserId);
                    rmap[userInfo.ProviderId] = userInfo.UserId;
                }
            }
            return _DictionaryEqual (lmap, rmap, null);
        }
        /// <summary>
        /// Handler for FirebaseAuth.StateChanged, also called once from _InitializeFirebase. A
        /// current user who differs from _user is first recorded in user_map. Then, on any
        /// difference, _user is replaced and StateChanged fires for a sign-in or a sign-out. A
        /// provider newly linked to the same account also counts as a sign-in and raises the event
        /// again. Null to null enters the branch but fires nothing.
        /// </summary>
        private void _AuthStateChanged(object sender, System.EventArgs eventArgs)
        {
            Debug.Log ("**************************************************************");
            Debug.Log ("Auth::AuthStateChanged");
            Debug.Log("_user =" + ((_user!=null)?_user.UserId:"null"));
            Debug.Log("_auth.CurrentUser=" + ((_auth.CurrentUser!=null)?_auth.CurrentUser.UserId:"null"));
            if (_auth.CurrentUser!=null && !_CompareFirebaseUser(_auth.CurrentUser, _user)) {
                Debug.Log ("TrackAuthStateChange");
                _socialUserMap.TrackAuthStateChange (new User(_auth.CurrentUser));
            }
            if (!_CompareFirebaseUser(_auth.CurrentUser, _user)) {
                // Inside this branch the comparison is already false, so signedIn reduces to
                // _auth.CurrentUser != null; signedOut then needs no current user but a tracked
                // one.
                bool signedIn = (!_CompareFirebaseUser(_auth.CurrentUser, _user) && _auth.CurrentUser != null);
                bool signedOut = !signedIn && _user != null;
                if (signedOut) {
                    Debug.Log("Signed out " + _user.UserId);
                }
                _user = _auth.CurrentUser;
                if (signedIn) {
                    Debug.Log("Signed in " + _user.UserId);
                }

                if (_stateChanged != null) {
                    if (signedIn || signedOut) {
                        _stateChanged.Invoke(this, System.EventArgs.Empty);   
                    }
                }
            }
            Debug.Log ("--------------------------------------------------------------");
        }
        /// <summary>
        /// Backing delegate for the StateChanged event; the add and remove accessors above combine
        /// handlers into it.
        /// </summary>
        private EventHandler _stateChanged;
        /// <summary>
        /// Logs each non-empty field of userInfo, indented two spaces per indentLevel, so level 2
        /// gives a four-space prefix.
        /// </summary>
        private void _DisplayUserInfo(Firebase.Auth.IUserInfo userInfo, int indentLevel)
        {
            string indent = new String (' ', indentLevel * 2);
            var userProperties = new Dictionary<string, string> {
                {"Display Name", userInfo.DisplayName},
                {"Email", userInfo.Email},
                {"Photo URL", userInfo.PhotoUrl == null ? null : userInfo.PhotoUrl.ToString()},
                {"Provider ID" , userInfo.ProviderId},
                {"User ID" , userInfo.UserId}
            };
            foreach (var property in userProperties) {
                if (!String.IsNullOrEmpty (property.Value)) {
                    Debug.Log(String.Format("{0}{1}: {2}", indent, property.Key, property.Value));
                }
            }
        }
        /// <summary>
        /// Logs a FirebaseUser's id, its own profile fields, its flags and each provider entry; the
        /// list copy serves only the Count check.
        /// </summary>
        public void DumpUser(FirebaseUser user) {
            Debug.Log("DumpUser:");
            if (user == null) {
                Debug.Log("  user is null");
                return;
            }
            Debug.Log("UserId: " + user.UserId);
            _DisplayUserInfo(user, 1);
            Debug.Log("  Anonymous: " + user.IsAnonymous);
            Debug.Log("  Email Verified: " + user.IsEmailVerified);
            var providerData = new List<Firebase.Auth.IUserInfo>(user.ProviderData);
            if (providerData.Count > 0) {
                Debug.Log("  Provider Data:");
                foreach (var userInfo in user.ProviderData) {
                    _DisplayUserInfo(userInfo, 2);
                }
            }
        }
        #endregion
    }
}
