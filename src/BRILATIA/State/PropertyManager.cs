/*
 * Routes property transfers that arrive through two Firebase Realtime Database queues under the
 * current user's state node to Property objects, one per name. SetUser or _SetUserId picks the
 * user and attaches ChildAdded listeners to the inflow and request queues. Each new child is
 * checked and turned into a TransferInfo. If a Property with that name is registered, the transfer
 * goes straight to it; otherwise it waits in a queue for that name until RegisterProperty drains
 * it. One shared instance holds the user id, the listener flag, the pending queues and the
 * property map, so a user must be set before RegisterProperty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Firebase;
using Firebase.Auth;
using Firebase.Database;

namespace BRILATIA.State
{
	public class PropertyManager 
	{
		/// <summary>
		/// Filled with the storage prefix (ending in a slash, or empty) and the user id. With
		/// prefix "dev" and user "u1" this gives "dev/state/u1/property_inflow_queue"; with no
		/// prefix it gives "state/u1/property_inflow_queue".
		/// </summary>
		private const string FIREBASE_PROPERTY_INFLOW_QUEUE_PATH_TEMPLATE = "{0}state/{1}/property_inflow_queue";
		private const string FIREBASE_PROPERTY_REQUEST_QUEUE_PATH_TEMPLATE = "{0}state/{1}/property_request_queue";

		/// <summary>
		/// Child names every queued transfer entry must have; both handlers ignore entries missing
		/// any of them.
		/// </summary>
		private const string TRANSFER_SENDER_KEY    = "sender";
		private const string TRANSFER_PROPERTY_KEY  = "property";
		private const string TRANSFER_VALUE_KEY     = "value";
		private const string TRANSFER_TIMESTAMP_KEY = "timestamp";

		private User _user;
		private string _userId;
		/// <summary>
		/// True while the ChildAdded listeners are attached. It stops a second subscription and
		/// makes finalizing a no-op when nothing is attached.
		/// </summary>
		private bool _propertyExchangeInitialized;
		/// <summary>
		/// Holds transfers for names with no registered Property, kept per name in arrival order
		/// until RegisterProperty drains them. It is cleared when the listeners are detached.
		/// </summary>
		private Dictionary<string, Queue<TransferInfo<string>>> _itemReceivedQueue;
		/// <summary>
		/// Same buffering as _itemReceivedQueue, for request transfers.
		/// </summary>
		private Dictionary<string, Queue<TransferInfo<string>>> _itemRequestReceivedQueue;
		private Dictionary<string, Property> _propertyMap;

		private static PropertyManager instance;

	    private PropertyManager()
		{	
			Debug.Log("constructor PropertyManager()");
			// Instance creates the object lazily on first access, so that first access must come
			// after Common is initialized, or it throws and no instance is kept.
			if (!Common.Initialized) 
			{
				throw new InvalidOperationException("Common not initialized");
			}
			_itemReceivedQueue = new Dictionary<string, Queue<TransferInfo<string>>>();
			_itemRequestReceivedQueue = new Dictionary<string, Queue<TransferInfo<string>>>();
			_propertyMap = new Dictionary<string, Property>();
		}

		public static PropertyManager Instance
		{
			get 
			{
				if (instance == null) 
				{
					instance = new PropertyManager();
				}
				return instance;
			}
		}

		~PropertyManager()
		{	
			Debug.Log("deconstructor PropertyManager()");
		}

		/// <summary>
		/// プロパティ名を登録する（この名前のプロパティが受信された時にコールバックを行う）
		/// </summary>
		/// <param name="propertyName">プロパティの名前</param>
		public void RegisterProperty(string propertyName) 
		{
			// Rejects empty names, names already registered and names Common.VerifyKey refuses.
			// This check runs before the user check, so a bad name fails with ArgumentException
			// even when no user is set.
			if (string.IsNullOrEmpty(propertyName) || _propertyMap.ContainsKey(propertyName) || !Common.VerifyKey(propertyName))
			{
				throw new ArgumentException("propertyName");
			}
			if (string.IsNullOrEmpty(_userId))
			{
				throw new InvalidOperationException("user not set");
			}

			_propertyMap[propertyName] = new Property(_userId, propertyName);

			// Drains transfers that arrived before registration, oldest first, with all received
			// items before any requests. Within each queue the new Property sees them in the order
			// the listener got them.
			if (_itemReceivedQueue.ContainsKey(propertyName))
			{
				while(_itemReceivedQueue[propertyName].Count > 0)
				{
					var transferInfo = _itemReceivedQueue[propertyName].Dequeue();
					_propertyMap[propertyName]._HandleItemReceived(transferInfo);
				}
			}
			if (_itemRequestReceivedQueue.ContainsKey(propertyName))
			{
				while(_itemRequestReceivedQueue[propertyName].Count > 0)
				{
					var transferInfo = _itemRequestReceivedQueue[propertyName].Dequeue();
					_propertyMap[propertyName]._HandleItemRequestReceived(transferInfo);
				}
			}
		}

		/// <summary>
		/// プロパティを取得する
		/// </summary>
		/// <param name="propertyName">プロパティの名前</param>
		/// <returns>プロパティ</returns>
		public Property Property(string propertyName)
		{
			// An unregistered name throws rather than returning null.
			if (string.IsNullOrEmpty(propertyName) || !_propertyMap.ContainsKey(propertyName))
			{
				throw new ArgumentException("propertyName");
			}
			return _propertyMap[propertyName];
		}

		/// <summary>
		/// ユーザーを登録する
		/// </summary>
		/// <param name="user">ユーザー</param>
		public void SetUser(User user)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			// Detaching must happen before _userId changes, because _FinalizePropertyExchange
			// rebuilds the queue paths from the current _userId; doing it afterwards would target
			// the new user's paths and leave the old listeners attached.
			if(_propertyExchangeInitialized)
			{
				_FinalizePropertyExchange();
			}
			// A property acts for the user it was registered for.
			if (_userId != user.UserId)
			{
				// Setting the same user again keeps the registered properties; only the pending
				// queues are emptied by the detach above.
				_propertyMap.Clear();
			}
			_user = user;
			_userId = _user.UserId;
			_InitializePropertyExchange();
		}

		internal void _SetUserId(string userId)
		{
			// Follows the same detach-then-reattach order as SetUser, but keeps the property map
			// whatever id is given and leaves _user unchanged. A null or empty id throws in
			// _InitializePropertyExchange after the old listeners have already been removed.
			if(_propertyExchangeInitialized)
			{
				_FinalizePropertyExchange();
			}
			_userId = userId;
			_InitializePropertyExchange();
		}

		private void _InitializePropertyExchange()
		{
			if (string.IsNullOrEmpty(_userId))
			{
				throw new InvalidOperationException("user not set");
			}
			if (!_propertyExchangeInitialized)
			{
				// A non-empty StoragePrefix gets a trailing slash so it joins the template as a
				// path segment.
				var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
				var inflowQueuePath = string.Format(FIREBASE_PROPERTY_INFLOW_QUEUE_PATH_TEMPLATE, prefix, _userId);
				var requestQueuePath = string.Format(FIREBASE_PROPERTY_REQUEST_QUEUE_PATH_TEMPLATE, prefix, _userId);

				var inflowQueueRef = FirebaseDatabase.DefaultInstance.GetReference(inflowQueuePath);
				var requestQueueRef = FirebaseDatabase.DefaultInstance.GetReference(requestQueuePath);

				// Firebase raises ChildAdded for children already present when the listener
				// attaches, as well as for later ones, so existing queue entries are also
				// delivered here.
				inflowQueueRef.ChildAdded += _HandleItemReceived;
				requestQueueRef.ChildAdded += _HandleItemRequestReceived;

				Debug.Log("_InitializePropertyExchange: + " + inflowQueuePath + " " + requestQueuePath);
				_propertyExchangeInitialized = true;
			}
		}

		private void _FinalizePropertyExchange()
		{
			if (string.IsNullOrEmpty(_userId))
			{
				throw new InvalidOperationException("user not set");
			}
			if (_propertyExchangeInitialized)
			{
				var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
				var inflowQueuePath = string.Format(FIREBASE_PROPERTY_INFLOW_QUEUE_PATH_TEMPLATE, prefix, _userId);
				var requestQueuePath = string.Format(FIREBASE_PROPERTY_REQUEST_QUEUE_PATH_TEMPLATE, prefix, _userId);

				var inflowQueueRef = FirebaseDatabase.DefaultInstance.GetReference(inflowQueuePath);
				var requestQueueRef = FirebaseDatabase.DefaultInstance.GetReference(requestQueuePath);

				inflowQueueRef.ChildAdded -= _HandleItemReceived;
				requestQueueRef.ChildAdded -= _HandleItemRequestReceived;		

				// Pending transfers for the old user are discarded, while registered Property
				// objects stay in _propertyMap.
				_itemReceivedQueue.Clear();
				_itemRequestReceivedQueue.Clear();

				Debug.Log("_FinalizePropertyExchange: - " + inflowQueuePath + " " + requestQueuePath);
				_propertyExchangeInitialized = false;
			}
		}

		/// <summary>
		/// Creates the queue for a name on first use. Transfer ids are not checked, so the same
		/// entry delivered twice is queued twice.
		/// </summary>
		private void _EnqueueItemReceived(TransferInfo<string> transferInfo)
		{
			var propertyName = transferInfo.PropertyName;
			if (!_itemReceivedQueue.ContainsKey(propertyName))
			{
				_itemReceivedQueue[propertyName] = new Queue<TransferInfo<string>>();
			}
			_itemReceivedQueue[propertyName].Enqueue(transferInfo);
			Debug.Log(string.Format("_EnqueueItemReceived: _itemReceivedQueue[{0}]={1}", propertyName, transferInfo.TransferId));
		}

		private void _EnqueueItemRequestReceived(TransferInfo<string> transferInfo)
		{
			var propertyName = transferInfo.PropertyName;
			if (!_itemRequestReceivedQueue.ContainsKey(propertyName))
			{
				_itemRequestReceivedQueue[propertyName] = new Queue<TransferInfo<string>>();
			}
			_itemRequestReceivedQueue[propertyName].Enqueue(transferInfo);
			Debug.Log(string.Format("_EnqueueItemRequestReceived: _itemRequestReceivedQueue[{0}]={1}", propertyName, transferInfo.TransferId));
		}

		private void _HandleItemReceived(object firebaseSender, ChildChangedEventArgs args)
		{	
			Debug.Log("_HandleItemReceived: ");

			// A database error is only logged; nothing is retried or queued.
			if (args.DatabaseError != null) 
			{
				Debug.LogError(args.DatabaseError.Message);
				return;
			}

			var snapshot = args.Snapshot;
			if (snapshot.Exists) 
			{
				string transferId = snapshot.Key;
				if (snapshot.HasChildren && snapshot.HasChild(TRANSFER_SENDER_KEY)
										 && snapshot.HasChild(TRANSFER_PROPERTY_KEY)	
										 && snapshot.HasChild(TRANSFER_VALUE_KEY)
					                     && snapshot.HasChild(TRANSFER_TIMESTAMP_KEY))
				{
					// The value child is kept as raw JSON text for the Property to parse, while
					// the other three are read as plain values. A timestamp that is not a boxed
					// long becomes null through the as cast, and the entry is then skipped.
					var sender = snapshot.Child(TRANSFER_SENDER_KEY).GetValue(true) as string;
					var propertyName = snapshot.Child(TRANSFER_PROPERTY_KEY).GetValue(true) as string;
					var value = snapshot.Child(TRANSFER_VALUE_KEY).GetRawJsonValue();
					var timestamp = snapshot.Child(TRANSFER_TIMESTAMP_KEY).GetValue(true) as long?;

					if (!string.IsNullOrEmpty(sender) && !string.IsNullOrEmpty(propertyName) && !string.IsNullOrEmpty(value) && timestamp.HasValue)
					{
						// A zero timestamp is dropped, so an entry with timestamp 0 never reaches
						// a Property or a queue.
						if (timestamp != 0 || timestamp.HasValue == false) 
						{
							// The snapshot key becomes the transfer id, and the current _userId is
							// passed alongside the sender.
							var transferInfo = new TransferInfo<string>(transferId, sender, _userId, propertyName, value, timestamp.Value);
							if(_propertyMap.ContainsKey(propertyName))
							{
								_propertyMap[propertyName]._HandleItemReceived(transferInfo);
							}
							else
							{
								_EnqueueItemReceived(transferInfo);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same checks and routing as _HandleItemReceived, but for the request queue,
		/// delivering to the Property's _HandleItemRequestReceived or to the request buffer.
		/// </summary>
		private void _HandleItemRequestReceived(object firebaseSender, ChildChangedEventArgs args)
		{	
			Debug.Log("_HandleItemRequestReceived: ");

			if (args.DatabaseError != null) 
			{
				Debug.LogError(args.DatabaseError.Message);
				return;
			}

			var snapshot = args.Snapshot;
			if (snapshot.Exists) 
			{
				string transferId = snapshot.Key;
				if (snapshot.HasChildren && snapshot.HasChild(TRANSFER_SENDER_KEY)
										 && snapshot.HasChild(TRANSFER_PROPERTY_KEY)	
										 && snapshot.HasChild(TRANSFER_VALUE_KEY)
					                     && snapshot.HasChild(TRANSFER_TIMESTAMP_KEY))
				{
					var sender = snapshot.Child(TRANSFER_SENDER_KEY).GetValue(true) as string;
					var propertyName = snapshot.Child(TRANSFER_PROPERTY_KEY).GetValue(true) as string;
					var value = snapshot.Child(TRANSFER_VALUE_KEY).GetRawJsonValue();
					var timestamp = snapshot.Child(TRANSFER_TIMESTAMP_KEY).GetValue(true) as long?;

					if (!string.IsNullOrEmpty(sender) && !string.IsNullOrEmpty(propertyName) && !string.IsNullOrEmpty(value) && timestamp.HasValue)
					{
						if (timestamp != 0 || timestamp.HasValue == false) 
						{
							var transferInfo = new TransferInfo<string>(transferId, sender, _userId, propertyName, value, timestamp.Value);
							if(_propertyMap.ContainsKey(propertyName))
							{
								_propertyMap[propertyName]._HandleItemRequestReceived(transferInfo);
							}
							else
							{
								_EnqueueItemRequestReceived(transferInfo);
							}
						}
					}
				}
			}
		}

	}
}
