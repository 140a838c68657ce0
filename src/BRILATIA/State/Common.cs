/*
 * Holds process-wide Firebase readiness and a storage prefix, and provides converters between
 * values and JSON text. InitializeAsync must succeed before Auth can be built, since Auth checks
 * Initialized; it checks or repairs Firebase dependencies once and records the prefix. VerifyKey
 * tests a name against Realtime Database key rules. Each converter class pairs a Serialize with a
 * Deserialize built on MiniJSON, and some add a Base64 layer over UTF-8.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Firebase;
using UnityEngine;

namespace BRILATIA.State{
	public static class Common{
        /// <summary>
        /// Matches one or more characters, none of which is '.', '$', '[', ']', '#' or '/'; an
        /// empty string therefore fails.
        /// </summary>
        private const string FIREBASE_KEY_REGEXP = @"^[^\.$\[\]#/]+$"; //https://firebase.google.com/docs/database/unity/structure-data#going_beyond_basic_lists
        #region Private property/variables
        /// <summary>
        /// Starts as UnavailableOther until checked, and keeps the last failing status when a
        /// repair does not succeed.
        /// </summary>
        static private DependencyStatus _dependencyStatus = DependencyStatus.UnavailableOther;
        static private bool _firebaseInitialized=false;
        static private string _storagePrefix=null;
        #endregion
        #region Public property/variables
        public static bool Initialized{ get{ return _firebaseInitialized;} }
        public static string StoragePrefix { get { return _storagePrefix; } }
        #endregion
        #region Public methods
        /// <summary>
        /// A non-empty prefix that fails VerifyKey throws ArgumentException synchronously. Once
        /// initialized, later calls return a completed task and keep the stored prefix, even when a
        /// different one is passed. Otherwise dependencies are checked; if they are unavailable,
        /// FixDependenciesAsync runs and the status is checked again. Only an Available result sets
        /// Initialized and the prefix. A failed repair faults the task and leaves Initialized
        /// false, so a later call tries again.
        /// </summary>
        public static Task InitializeAsync(string storagePrefix=null)
        {
            Debug.Log (storagePrefix);
            if(!String.IsNullOrEmpty(storagePrefix)){
                if(!VerifyKey(storagePrefix)){
                    throw new ArgumentException("storagePrefix");
                }
            }
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            if(_firebaseInitialized){
                tcs.SetResult (null);
                return tcs.Task;
            }
            _dependencyStatus = FirebaseApp.CheckDependencies();
            if (_dependencyStatus != DependencyStatus.Available) {
                FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                    _dependencyStatus = FirebaseApp.CheckDependencies();
                    if (_dependencyStatus == DependencyStatus.Available) {
                        _firebaseInitialized = true;
                        _storagePrefix = storagePrefix;
                        tcs.SetResult (null);

                    } else {
                        tcs.SetException (new Exception("Could not resolve all Firebase dependencies: " + _dependencyStatus));
                    }
                });
            } else {
                _firebaseInitialized = true;
                _storagePrefix = storagePrefix;
                tcs.SetResult (null);
            }
            return tcs.Task;

        }
		/// <summary>
		/// A null keyName makes Regex.Match throw ArgumentNullException; InitializeAsync calls this
		/// only for non-empty prefixes.
		/// </summary>
		public static bool VerifyKey(string keyName){
            return Regex.Match(keyName, FIREBASE_KEY_REGEXP).Success;
		}
		#endregion
	}

    public class LongConverter{
        public LongConverter(){
        }
        public static string Serialize(Nullable<long> value)
        {
            return MiniJSON.Json.Serialize (value);
        }
        /// <summary>
        /// The as-cast yields null unless the parsed JSON value is a boxed long, so any other value
        /// type gives null instead of throwing.
        /// </summary>
        public static Nullable<long> Deserialize(string jsonString)
        {
            return (MiniJSON.Json.Deserialize (jsonString) as Nullable<long>);
        }
    }
    public class StringConverter{
        public StringConverter(){
        }
        public static string Serialize(string value)
        {
            return MiniJSON.Json.Serialize (value);
        }
        public static string Deserialize(string jsonString)
        {
            return (MiniJSON.Json.Deserialize (jsonString) as string);
        }
    }
    public class Base64Converter{
        public Base64Converter(){
        }
        /// <summary>
        /// Wraps text as a JSON string of its UTF-8 Base64 form. For example, "hi" becomes the
        /// bytes 0x68 0x69, then aGk=, then the quoted JSON text "aGk=". A null value makes
        /// Encoding.GetBytes throw.
        /// </summary>
        public static string Serialize(string value)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes (value);
            string base64String = System.Convert.ToBase64String (bytes);
            return MiniJSON.Json.Serialize (base64String);
        }
        /// <summary>
        /// Returns null when the JSON is not a non-empty string or when the Base64 is malformed,
        /// instead of throwing.
        /// </summary>
        public static string Deserialize(string jsonString)
        {
            string base64String = (MiniJSON.Json.Deserialize (jsonString) as string);
            if (String.IsNullOrEmpty (base64String)) {
                return null;
            }
            byte[] bytes;
            try{
                bytes = System.Convert.FromBase64String (base64String);
            }catch(System.FormatException){
                return null;
            }
            return System.Text.Encoding.UTF8.GetString (bytes);
        }
    }
    public class SetConverter{
        public SetConverter(){
        }
        public static string Serialize(System.Collections.Generic.Dictionary<string, bool> value)
        {
            return MiniJSON.Json.Serialize (value);
        }
        /// <summary>
        /// A JSON value that is not an object gives null. Each member value is unboxed to bool, so
        /// a member holding anything else throws InvalidCastException.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, bool> Deserialize(string jsonString)
        {
            System.Collections.Generic.Dictionary<string, bool> set = new System.Collections.Generic.Dictionary<string, bool>();
            System.Collections.Generic.Dictionary<string, object> json = (MiniJSON.Json.Deserialize (jsonString) as System.Collections.Generic.Dictionary<string, object>);
            if (json == null) {
                return null;
            }
            foreach (var kv in json) {
                set.Add (kv.Key, (bool)kv.Value);
            }
            return set;
        }
    }
    public class MapConverter{
        public MapConverter(){
        }
        public static string Serialize(System.Collections.Generic.Dictionary<string, string> value)
        {
            return MiniJSON.Json.Serialize (value);
        }
        /// <summary>
        /// Same shape as SetConverter. The string cast keeps JSON null members as null, and throws
        /// InvalidCastException for numbers, booleans or nested values.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> Deserialize(string jsonString)
        {
            System.Collections.Generic.Dictionary<string, string> map = new System.Collections.Generic.Dictionary<string, string>();
            System.Collections.Generic.Dictionary<string, object> json = (MiniJSON.Json.Deserialize (jsonString) as System.Collections.Generic.Dictionary<string, object>);
            if (json == null) {
                return null;
            }
            foreach (var kv in json) {
                map.Add (kv.Key, (string)kv.Value);
            }
            return map;
        }
    }
    public class MapBase64Converter{
        public MapBase64Converter(){
        }
        /// <summary>
        /// Serializes the map to JSON, Base64-encodes its UTF-8 bytes and wraps the result in a
        /// JSON string, so the output is one quoted string rather than an object.
        /// </summary>
        public static string Serialize(System.Collections.Generic.Dictionary<string, string> value)
        {
            string mapJSONString = MiniJSON.Json.Serialize (value);

            byte[] mapJSONStringBytes = System.Text.Encoding.UTF8.GetBytes(mapJSONString);
            string mapBase64String = System.Convert.ToBase64String (mapJSONStringBytes);
            return MiniJSON.Json.Serialize (mapBase64String);
        }
        /// <summary>
        /// Undoes Serialize in reverse order. An empty or non-string outer value, malformed Base64,
        /// or inner JSON that is not an object each give null; non-string member values throw
        /// InvalidCastException.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> Deserialize(string jsonString)
        {
            string mapBase64String = (MiniJSON.Json.Deserialize (jsonString) as string);
            if (String.IsNullOrEmpty (mapBase64String)) {
                return null;
            }
            byte[] mapSONStringBbytes;
            try{
                mapSONStringBbytes = System.Convert.FromBase64String (mapBase64String);
            }catch(System.FormatException){
                return null;
            }
            string mapJSONString = System.Text.Encoding.UTF8.GetString (mapSONStringBbytes);
            
            System.Collections.Generic.Dictionary<string, string> map = new System.Collections.Generic.Dictionary<string, string>();
            System.Collections.Generic.Dictionary<string, object> json = (MiniJSON.Json.Deserialize (mapJSONString) as System.Collections.Generic.Dictionary<string, object>);
            if (json == null) {
                return null;
            }
            foreach (var kv in json) {
                map.Add (kv.Key, (string)kv.Value);
            }
            return map;
        }
    }
}
