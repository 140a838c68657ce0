using System;
using System.Threading.Tasks;
using UnityEngine;

using Firebase.Database;

namespace BRILATIA.State
{
	/// <summary>
	/// Singleton that saves named progress of the current user beside the user's properties, at
	/// "{prefix}state/{user}/progress/{name}", as a value and the server time of the save.
	/// </summary>
	public class ProgressManager
	{
		private const string FIREBASE_PROGRESS_PATH_TEMPLATE = "{0}state/{1}/progress/{2}";
		private const string VALUE_KEY = "value";
		private const string TIMESTAMP_KEY = "timestamp";

		private string _userId;

		private static ProgressManager instance;

		private ProgressManager()
		{
			Debug.Log("constructor ProgressManager()");
			if (!Common.Initialized)
			{
				throw new InvalidOperationException("Common not initialized");
			}
		}

		public static ProgressManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ProgressManager();
				}
				return instance;
			}
		}

		public void SetUser(User user)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			_userId = user.UserId;
		}

		/// <summary>
		/// Saves data under the name, serialized by ConvT's static Serialize.
		/// </summary>
		public async Task SaveAsync<T, ConvT>(string name, T data)
		{
			string serializedData = (string)typeof(ConvT).GetMethod("Serialize").Invoke(null, new object[] { data });
			var updateMapping = new System.Collections.Generic.Dictionary<string, object>();
			updateMapping[VALUE_KEY] = MiniJSON.Json.Deserialize(serializedData);
			updateMapping[TIMESTAMP_KEY] = ServerValue.Timestamp;
			Debug.Log(string.Format("ProgressManager:SaveAsync {0} <= {1}", _Path(name), serializedData));
			await FirebaseDatabase.DefaultInstance.GetReference(_Path(name)).UpdateChildrenAsync(updateMapping);
		}

		/// <summary>
		/// The data saved under the name, read by ConvT's static Deserialize, with the time of the save; null if none.
		/// </summary>
		public async Task<Progress<T>> LoadAsync<T, ConvT>(string name)
		{
			DataSnapshot snapshot = await FirebaseDatabase.DefaultInstance.GetReference(_Path(name)).GetValueAsync();
			object timestamp = snapshot.Child(TIMESTAMP_KEY).GetValue(true);
			if (!snapshot.HasChild(VALUE_KEY) || !(timestamp is long))
			{
				return null;
			}
			T data = (T)typeof(ConvT).GetMethod("Deserialize").Invoke(null, new object[] { snapshot.Child(VALUE_KEY).GetRawJsonValue() });
			return new Progress<T>(data, (long)timestamp);
		}

		private string _Path(string name)
		{
			if (string.IsNullOrEmpty(_userId))
			{
				throw new InvalidOperationException("user not set");
			}
			if (string.IsNullOrEmpty(name) || !Common.VerifyKey(name))
			{
				throw new ArgumentException("name");
			}
			var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
			return string.Format(FIREBASE_PROGRESS_PATH_TEMPLATE, prefix, _userId, name);
		}
	}

	/// <summary>
	/// Saved progress and the server time of its save, in milliseconds.
	/// </summary>
	public class Progress<T>
	{
		public Progress(T data, long timestamp)
		{
			Data = data;
			Timestamp = timestamp;
		}
		public T Data { get; private set; }
		public long Timestamp { get; private set; }
	}
}
