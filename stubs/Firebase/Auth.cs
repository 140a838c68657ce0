// Stand-in for Firebase Auth (namespace Firebase.Auth), part of a small working in-memory
// replacement for Firebase: the project's accounts live in this process; anonymous and credential
// sign-in, linking and unlinking, and StateChanged on every change of the signed-in user.
// There is no provider to ask here: a credential's token stands for the account on the provider.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public interface IUserInfo
    {
        string DisplayName { get; }
        string Email { get; }
        Uri PhotoUrl { get; }
        string ProviderId { get; }
        string UserId { get; }
    }

    public class Credential
    {
        internal readonly string Provider;
        internal readonly string Id;

        internal Credential(string provider, string id) { Provider = provider; Id = id; }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) { return new Credential("facebook.com", accessToken); }
    }

    public static class TwitterAuthProvider
    {
        /// <summary>
        /// The secret is ignored here, while Firebase builds a Twitter credential from both token
        /// and secret.
        /// </summary>
        public static Credential GetCredential(string token, string secret) { return new Credential("twitter.com", token); }
    }

    public static class GoogleAuthProvider
    {
        /// <summary>
        /// Only the id token is kept here, while Firebase's Google credential uses both tokens.
        /// </summary>
        public static Credential GetCredential(string idToken, string accessToken) { return new Credential("google.com", idToken); }
    }

    /// <summary>One account of the project: its id and the provider accounts linked to it.</summary>
    class Account
    {
        public readonly string Uid = Guid.NewGuid().ToString("N").Substring(0, 28);
        public bool Anonymous;
        public readonly Dictionary<string, string> Providers = new Dictionary<string, string>();
    }

    class ProviderInfo : IUserInfo
    {
        public string DisplayName { get { return null; } }
        public string Email { get { return null; } }
        public Uri PhotoUrl { get { return null; } }
        public string ProviderId { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>The account as it was when this object was handed out.</summary>
    public sealed class FirebaseUser : IUserInfo, IDisposable
    {
        readonly FirebaseAuth auth;
        readonly Account account;
        readonly List<IUserInfo> providerData = new List<IUserInfo>();

        internal FirebaseUser(FirebaseAuth auth, Account account)
        {
            this.auth = auth;
            this.account = account;
            foreach (KeyValuePair<string, string> p in account.Providers)
                providerData.Add(new ProviderInfo { ProviderId = p.Key, UserId = p.Value });
        }

        /// <summary>
        /// These are always null here, and IsEmailVerified is always false, while Firebase fills
        /// them from the account's profile where it has one.
        /// </summary>
        public string DisplayName { get { return null; } }
        public string Email { get { return null; } }
        public Uri PhotoUrl { get { return null; } }
        public string ProviderId { get { return "firebase"; } }
        public string UserId { get { return account.Uid; } }
        public bool IsAnonymous { get { return account.Anonymous && providerData.Count == 0; } }
        public bool IsEmailVerified { get { return false; } }
        public IEnumerable<IUserInfo> ProviderData { get { return providerData; } }

        public Task DeleteAsync() { return auth.Delete(account); }

        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential) { return auth.Link(account, credential); }

        public Task<FirebaseUser> UnlinkAsync(string provider) { return auth.Unlink(account, provider); }

        // Nothing native to release.
        public void Dispose() { }
    }

    public sealed class FirebaseAuth
    {
        const int CredentialInUse = 1, ProviderAlreadyLinked = 2, NoSuchProvider = 3;

        static readonly Dictionary<FirebaseApp, FirebaseAuth> auths = new Dictionary<FirebaseApp, FirebaseAuth>();
        static readonly List<Account> accounts = new List<Account>();

        Account current;

        public event EventHandler StateChanged;

        public static FirebaseAuth DefaultInstance { get { return GetAuth(FirebaseApp.DefaultInstance); } }

        public static FirebaseAuth GetAuth(FirebaseApp app)
        {
            lock (accounts)
            {
                FirebaseAuth auth;
                if (!auths.TryGetValue(app, out auth)) auths[app] = auth = new FirebaseAuth();
                return auth;
            }
        }

        /// <summary>The signed-in user, or null.</summary>
        public FirebaseUser CurrentUser
        {
            get { lock (accounts) return current != null ? new FirebaseUser(this, current) : null; }
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            return SignIn(new Account { Anonymous = true });
        }

        /// <summary>Signs in the account the credential's provider account is linked to, made on first use.</summary>
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            Account account;
            lock (accounts)
            {
                account = Owner(credential);
                if (account == null)
                {
                    account = new Account();
                    account.Providers[credential.Provider] = credential.Id;
                }
            }
            return SignIn(account);
        }

        public void SignOut()
        {
            lock (accounts)
            {
                if (current == null) return;
                current = null;
            }
            Raise();
        }

        Task<FirebaseUser> SignIn(Account account)
        {
            lock (accounts)
            {
                if (!accounts.Contains(account)) accounts.Add(account);
                current = account;
            }
            Raise();
            // The task is already complete when it is returned, while Firebase's sign-in tasks
            // finish only after the server answers.
            return Task.FromResult(new FirebaseUser(this, account));
        }

        static Account Owner(Credential credential)
        {
            string id;
            return accounts.Find(a => a.Providers.TryGetValue(credential.Provider, out id) && id == credential.Id);
        }

        internal Task<FirebaseUser> Link(Account account, Credential credential)
        {
            lock (accounts)
            {
                if (Owner(credential) != null)
                    return Fail(CredentialInUse, "This credential is already associated with a different user account.");
                if (account.Providers.ContainsKey(credential.Provider))
                    return Fail(ProviderAlreadyLinked, "User has already been linked to the given provider.");
                account.Providers[credential.Provider] = credential.Id;
            }
            Changed(account, false);
            return Task.FromResult(new FirebaseUser(this, account));
        }

        internal Task<FirebaseUser> Unlink(Account account, string provider)
        {
            lock (accounts)
            {
                if (!account.Providers.Remove(provider))
                    return Fail(NoSuchProvider, "User was not linked to an account with the given provider.");
            }
            Changed(account, false);
            return Task.FromResult(new FirebaseUser(this, account));
        }

        internal Task Delete(Account account)
        {
            lock (accounts) accounts.Remove(account);
            Changed(account, true);
            return Task.CompletedTask;
        }

        static Task<FirebaseUser> Fail(int code, string message)
        {
            return Task.FromException<FirebaseUser>(new FirebaseException(code, message));
        }

        /// <summary>Tells every auth signed in to the account; a deleted account is signed out.</summary>
        static void Changed(Account account, bool deleted)
        {
            List<FirebaseAuth> signedIn;
            lock (accounts) signedIn = new List<FirebaseAuth>(auths.Values).FindAll(a => a.current == account);
            foreach (FirebaseAuth auth in signedIn)
            {
                if (deleted) auth.current = null;
                auth.Raise();
            }
        }

        void Raise()
        {
            EventHandler handler = StateChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
