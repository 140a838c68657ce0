// Stand-in for Firebase's core (namespaces Firebase and Firebase.Unity.Editor), part of a small
// working in-memory replacement for Firebase: named apps in this process, whose dependencies are
// always present. No network.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class AppOptions
    {
    }

    public sealed class FirebaseApp
    {
        static readonly Dictionary<string, FirebaseApp> apps = new Dictionary<string, FirebaseApp>();

        public static string DefaultName { get { return "[DEFAULT]"; } }

        public AppOptions Options { get; private set; }

        FirebaseApp(AppOptions options) { Options = options; }

        public static FirebaseApp DefaultInstance
        {
            get { return GetInstance(DefaultName) ?? Create(new AppOptions(), DefaultName); }
        }

        /// <summary>The app of that name, or null.</summary>
        public static FirebaseApp GetInstance(string name)
        {
            lock (apps)
            {
                FirebaseApp app;
                return apps.TryGetValue(name, out app) ? app : null;
            }
        }

        public static FirebaseApp Create(AppOptions options, string name)
        {
            lock (apps) return apps[name] = new FirebaseApp(options);
        }

        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }

        public static Task FixDependenciesAsync() { return Task.CompletedTask; }
    }

    public class FirebaseException : Exception
    {
        public int ErrorCode { get; private set; }

        public FirebaseException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
    }
}

namespace Firebase.Unity.Editor
{
    // The game calls nothing here; this type only makes the namespace exist.
    internal static class Namespace
    {
    }
}
