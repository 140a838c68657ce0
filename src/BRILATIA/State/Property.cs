/*
 * Keeps one user's named property in the Firebase Realtime Database and moves item values between
 * users through per-user queues. Values go through a static Serialize or Deserialize method on a
 * caller-chosen ConvT type, found by reflection, and the JSON text is parsed again by MiniJSON so
 * the database stores structured children. Sends and requests are single root-level multi-path
 * updates that add an entry under the recipient's inflow or request queue. Incoming entries reach
 * the internal _Handle methods, are held in a map by transfer id and are announced through
 * ItemReceived or ItemRequestReceived. A handler reads an entry with the matching GetItem call and
 * then acknowledges it, which deletes the database entry and, on success, the local one, while
 * entries that arrive before any handler is attached are queued and replayed when a handler is
 * next added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Unity.Editor;
using System.Threading.Tasks;
using System.Reflection;

namespace BRILATIA.State
{
    /// <summary>
    /// The constructor is internal, so instances are built only inside the assembly, and each is
    /// bound to one user id and one property name for its whole life.
    /// </summary>
    public class Property
    {
        /// <summary>
        /// Both are set once by the constructor and fix the node this instance writes;
        /// _propertyName is also stamped on every outgoing queue entry and every raised event.
        /// </summary>
        private string _userid;
        private string _propertyName;
        /// <summary>
        /// {0} is the storage prefix with its trailing slash or empty, {1} a user id and {2} a
        /// property name; prefix "dev" gives "dev/state/u1/property/coins", and no prefix gives
        /// "state/u1/property/coins".
        /// </summary>
        private const string FIREBASE_PROPERTY_PATH_TEMPLATE = "{0}state/{1}/property/{2}";

        /// <summary>
        /// There is one inflow queue per user, shared by all of that user's properties, so each
        /// entry records its property under TRANSFER_PROPERTY_KEY.
        /// </summary>
        private const string FIREBASE_PROPERTY_INFLOW_QUEUE_PATH_TEMPLATE = "{0}state/{1}/property_inflow_queue";
        /// <summary>
        /// It has the same shape as the inflow queue, but its entries change nobody's property when
        /// written.
        /// </summary>
        private const string FIREBASE_PROPERTY_REQUEST_QUEUE_PATH_TEMPLATE = "{0}state/{1}/property_request_queue";
        
        /// <summary>
        /// These are the child names under a property node; GetAsync treats a node that lacks
        /// either one as never set.
        /// </summary>
        private const string VALUE_KEY = "value";
        private const string TIMESTAMP_KEY = "timestamp";
        
        /// <summary>
        /// These are the child names of one queue entry, written by SendItemAsync and
        /// RequestItemAsync.
        /// </summary>
        private const string TRANSFER_SENDER_KEY = "sender";
        private const string TRANSFER_PROPERTY_KEY = "property";
        private const string TRANSFER_VALUE_KEY = "value";
        private const string TRANSFER_TIMESTAMP_KEY = "timestamp";

        /// <summary>
        /// Pending incoming entries, keyed by transfer id. An id stays here from its _Handle call
        /// until its acknowledgement succeeds, and the GetItem and Ack methods check for it here.
        /// </summary>
        private Dictionary<string, TransferInfo<string>> _itemReceivedMap;
        private Dictionary<string, TransferInfo<string>> _itemRequestReceivedMap;

        /// <summary>
        /// Ids that arrived while no handler was attached, in arrival order, waiting for the
        /// event's add accessor to replay them.
        /// </summary>
        private Queue<string> _itemReceivedTransferIdQueue;
        private Queue<string> _itemRequestReceivedTransferIdQueue;

        /// <summary>
        /// These back the custom events; null means no subscriber, and that decides between raising
        /// at once and queuing.
        /// </summary>
        private EventHandler<TransferEventArgs> _itemReceived;
        private EventHandler<TransferEventArgs> _itemRequestReceived;

        /// <summary>
        /// It fails fast when Common has not been initialized or when either name is null or empty,
        /// so every path built later has non-empty parts.
        /// </summary>
        internal Property(string userId, string propertyName)
        {
            Debug.Log(string.Format("Property({0},{1})", userId, propertyName));
            if (!Common.Initialized)
            {
                throw new System.InvalidOperationException("Common not initialized");
            }
            if (string.IsNullOrEmpty(userId))
            {
                throw new ArgumentException("userId");
            }
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("propertyName");
            }
            _userid = userId;
            _propertyName = propertyName;
            _itemReceivedMap = new Dictionary<string, TransferInfo<string>>();
            _itemRequestReceivedMap = new Dictionary<string, TransferInfo<string>>();
            _itemReceivedTransferIdQueue = new Queue<string>();
            _itemRequestReceivedTransferIdQueue = new Queue<string>();
        }

        /// <summary>
        /// The add accessor combines the new delegate first, then dequeues every waiting id and
        /// raises it once through the whole combined delegate. It skips ids no longer in the map,
        /// so with A and B queued and A already acknowledged, adding a handler raises only B. Once
        /// the queue is drained, later subscribers get no replay.
        /// </summary>
        public event EventHandler<TransferEventArgs> ItemReceived
        {
            add
            {
                _itemReceived += value;
                while (_itemReceivedTransferIdQueue.Count > 0)
                {
                    string transferId = _itemReceivedTransferIdQueue.Dequeue();
                    if (_itemReceivedMap.ContainsKey(transferId))
                    {
                        // Every raise in this class passes null as sender, so handlers identify
                        // the source only through TransferEventArgs.
                        _itemReceived(null, new TransferEventArgs(transferId, _propertyName));
                    }
                }
            }
            remove
            {
                _itemReceived -= value;
            }
        }

        /// <summary>
        /// This follows the same replay rule as ItemReceived, over the request map and request
        /// queue.
        /// </summary>
        public event EventHandler<TransferEventArgs> ItemRequestReceived
        {
            add
            {
                _itemRequestReceived += value;
                while (_itemRequestReceivedTransferIdQueue.Count > 0)
                {
                    string transferId = _itemRequestReceivedTransferIdQueue.Dequeue();
                    if (_itemRequestReceivedMap.ContainsKey(transferId))
                    {
                        _itemRequestReceived(null, new TransferEventArgs(transferId, _propertyName));
                    }
                }
            }
            remove
            {
                _itemRequestReceived -= value;
            }
        }

        /// <summary>
        /// It records one incoming transfer and either raises ItemReceived at once or queues the
        /// id. An entry with a null or empty id is dropped, and an id already pending is ignored,
        /// so a repeated delivery raises the event only once while the entry is pending. After
        /// acknowledgement removes the id, the same id would be accepted as new.
        /// </summary>
        internal void _HandleItemReceived(TransferInfo<string> transferInfo)
        {
            if (!string.IsNullOrEmpty(transferInfo.TransferId) && !_itemReceivedMap.ContainsKey(transferInfo.TransferId))
            {
                _itemReceivedMap[transferInfo.TransferId] = transferInfo;
                if (_itemReceived != null)
                {
                    _itemReceived(null, new TransferEventArgs(transferInfo.TransferId, _propertyName));
                }
                else
                {
                    // The map entry is kept either way, so GetItemReceived works even before
                    // anyone subscribes.
                    _itemReceivedTransferIdQueue.Enqueue(transferInfo.TransferId);
                    Debug.Log(string.Format("_HandleItemReceived: enqueue: _itemReceivedTransferIdQueue<={0}", transferInfo.TransferId));
                }
            }
        }

        /// <summary>
        /// This mirrors _HandleItemReceived for request entries, with the same empty-id and
        /// duplicate rules.
        /// </summary>
        internal void _HandleItemRequestReceived(TransferInfo<string> transferInfo)
        {
            if (!string.IsNullOrEmpty(transferInfo.TransferId) && !_itemRequestReceivedMap.ContainsKey(transferInfo.TransferId)) {
                _itemRequestReceivedMap[transferInfo.TransferId] = transferInfo;
                if (_itemRequestReceived != null)
                {
                    _itemRequestReceived(null, new TransferEventArgs(transferInfo.TransferId, _propertyName));
                }
                else
                {
                    _itemRequestReceivedTransferIdQueue.Enqueue(transferInfo.TransferId);
                    Debug.Log(string.Format("_HandleItemRequestReceived: enqueue: _itemRequestReceivedTransferIdQueue<={0}", transferInfo.TransferId));
                }
            }
        }

        /// <summary>
        /// Asynchronously set the value of the local property
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <typeparam name="ConvT">Type of Serializer class that has Serialize/Deserialize methods</typeparam>
        /// <param name="propertyValue">Value of the property</param>
        /// <returns>Task that represents the state of the operation</returns>
        public Task SetAsync<T, ConvT>(T propertyValue)
        {
            // ConvT's method is looked up by name and invoked with a null target, so it must be a
            // public static method taking one argument. Anything it throws surfaces from SetAsync
            // itself, before any task exists.
            object[] serializeParams = new object[] { propertyValue };
            System.Reflection.MethodInfo serializeMethodInfo = typeof(ConvT).GetMethod("Serialize");
            string serializedValue = (string)serializeMethodInfo.Invoke(null, serializeParams);

            Dictionary<string, object> updateMapping = new Dictionary<string, object>();
            // The serializer's JSON text is parsed back into dictionaries, lists and scalars, so
            // "{\"n\":1}" is stored as a child n holding 1 rather than as one string.
            updateMapping[VALUE_KEY] = BRILATIA.State.MiniJSON.Json.Deserialize(serializedValue);
            // This is a server-side placeholder that the database replaces with its own clock in
            // milliseconds when the write lands, so stored times do not depend on the device
            // clock.
            updateMapping[TIMESTAMP_KEY] = ServerValue.Timestamp;

            // A non-empty StoragePrefix becomes a leading path segment; a null or empty one leaves
            // paths at the root.
            var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
            var path = string.Format(FIREBASE_PROPERTY_PATH_TEMPLATE, prefix, _userid, _propertyName);
            Debug.Log(string.Format("Property:SetAsync {0}/value <= {1}", path, serializedValue));
            var tcs = new TaskCompletionSource<object>();
            // UpdateChildrenAsync merges only the value and timestamp children and leaves any
            // other children of the node untouched. The continuation copies the write's outcome
            // into tcs, so the returned task cancels, faults or completes with it.
            FirebaseDatabase.DefaultInstance.GetReference(path).UpdateChildrenAsync(updateMapping).ContinueWith(taskUpd =>
            {
                if (taskUpd.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else if (taskUpd.IsFaulted)
                {
                    // The original exception goes into the message text of a new plain Exception,
                    // not into an inner exception.
                    tcs.SetException(new Exception("SetAsync property encountered an error: " + taskUpd.Exception));
                }
                else if (taskUpd.IsCompleted)
                {
                    tcs.SetResult(null);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Asynchronous read of a property value of current user
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <typeparam name="ConvT">Type of Serializer class that has Serialize/Deserialize methods</typeparam>
        /// <returns>Task that returns the pair of last updated value and timestamp if any, or returns null if no update has ever been made.</returns>
        public Task<ValueSet<T>> GetAsync<T, ConvT>()
        {
            // It reads the whole node once, with no listener attached. It completes with null
            // rather than failing when the node is missing, lacks value or timestamp, or has a
            // timestamp that does not read back as a 64-bit integer.
            var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
            var path = string.Format(FIREBASE_PROPERTY_PATH_TEMPLATE, prefix, _userid, _propertyName);
            Debug.Log(string.Format("Property:GetAsync {0}/value", path));
            var tcs = new TaskCompletionSource<ValueSet<T>>();
            FirebaseDatabase.DefaultInstance
              .GetReference(path).GetValueAsync().ContinueWith(
                task => {
                    if (task.IsCanceled)
                    {
                        tcs.SetCanceled();
                    }
                    else if (task.IsFaulted)
                    {
                        tcs.SetException(new Exception("GetAsync property encountered an error: " + task.Exception));
                    }
                    else if (task.IsCompleted)
                    {

                        var snapshot = task.Result;
                        // A property that was never written has no children, so callers get null
                        // here, not a default T.
                        if (snapshot.HasChildren
                            && snapshot.HasChild(VALUE_KEY)
                            && snapshot.HasChild(TIMESTAMP_KEY))
                        {
                            // The value child is passed to Deserialize as raw JSON text, the same
                            // form Serialize produced on the write side.
                            var serVal = snapshot.Child(VALUE_KEY).GetRawJsonValue();
                            // Only a timestamp that reads back as a long passes the check below; a
                            // stored 1000 becomes ValueSet.Timestamp 1000, and any other type
                            // makes the read return null.
                            var ts = snapshot.Child(TIMESTAMP_KEY).GetValue(true);

                            if (ts.GetType() == typeof(System.Int64))
                            {
                                object[] deserializeParams = new object[] { serVal };
                                System.Reflection.MethodInfo deserializeMethodInfo = typeof(ConvT).GetMethod("Deserialize");
                                T val;
                                // A value ConvT rejects, or a ConvT with no Deserialize, fails the task.
                                try
                                {
                                    val = (T)deserializeMethodInfo.Invoke(null, deserializeParams);
                                }
                                catch (Exception e)
                                {
                                    tcs.SetException(e);
                                    return;
                                }

                                // The typed value is paired with the server time of the property's
                                // last write.
                                tcs.SetResult(new ValueSet<T>(val, (System.Int64)ts));
                            } else {
                                tcs.SetResult(null);
                            }
                        } else {
                            tcs.SetResult(null);
                        }
                    }
                });
            return tcs.Task;
        }

        /// <summary>
        /// Static version of the above method
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <typeparam name="ConvT">Type of Serializer class that has Serialize/Deserialize methods</typeparam>
        /// <param name="userId">userId of the owner of the property</param>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>Task that returns the pair of last updated value and timestamp if any, or returns null if no update has ever been made.</returns>
        public static Task<ValueSet<T>> GetAsync<T, ConvT>(string userId, string propertyName)
        {
            // It reads any user's property by id without an instance, so it repeats the
            // constructor's name checks. Its read and null rules match the instance GetAsync.
            if (string.IsNullOrEmpty(userId))
            {
                throw new ArgumentException("userId");
            }
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("propertyName");
            }
            var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
            var path = string.Format(FIREBASE_PROPERTY_PATH_TEMPLATE, prefix, userId, propertyName);
            Debug.Log(string.Format("Property:GetAsync {0}/value", path));
            var tcs = new TaskCompletionSource<ValueSet<T>>();
            FirebaseDatabase.DefaultInstance
              .GetReference(path).GetValueAsync().ContinueWith(
                task => {
                    if (task.IsCanceled)
                    {
                        tcs.SetCanceled();
                    }
                    else if (task.IsFaulted)
                    {
                        tcs.SetException(new Exception("GetAsync property encountered an error: " + task.Exception));
                    }
                    else if (task.IsCompleted)
                    {

                        var snapshot = task.Result;
                        if (snapshot.HasChildren
                            && snapshot.HasChild(VALUE_KEY)
                            && snapshot.HasChild(TIMESTAMP_KEY))
                        {
                            var serVal = snapshot.Child(VALUE_KEY).GetRawJsonValue();
                            var ts = snapshot.Child(TIMESTAMP_KEY).GetValue(true);

                            // As in the instance version, a timestamp that is not a long yields
                            // null, not an error.
                            if (ts.GetType() == typeof(System.Int64))
                            {
                                object[] deserializeParams = new object[] { serVal };
                                System.Reflection.MethodInfo deserializeMethodInfo = typeof(ConvT).GetMethod("Deserialize");
                                T val;
                                // A value ConvT rejects, or a ConvT with no Deserialize, fails the task.
                                try
                                {
                                    val = (T)deserializeMethodInfo.Invoke(null, deserializeParams);
                                }
                                catch (Exception e)
                                {
                                    tcs.SetException(e);
                                    return;
                                }

                                tcs.SetResult(new ValueSet<T>(val, (System.Int64)ts));
                            } else {
                                tcs.SetResult(null);
                            }
                        } else {
                            tcs.SetResult(null);
                        }
                    }
                });
            return tcs.Task;
        }

        /// <summary>
        /// Send a value of item to the recipient. Also update the value of the local property.
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <typeparam name="ConvT">Type of Serializer class that has Serialize/Deserialize methods</typeparam>
        /// <param name="recipient">userId of the recipient</param>
        /// <param name="sendValue">Value of the item that is to be sent to the recipient</param>
        /// <param name="updateValue">Value of the item of the sender after it has been transferred</param>
        /// <returns>Task that represents the state of the operation</returns>
        public Task SendItemAsync<T, ConvT>(string recipient, T sendValue, T updateValue)
        {
            // An empty recipient or this instance's own user id is rejected before anything is
            // serialized or written.
            if (string.IsNullOrEmpty(recipient) || recipient == _userid)
                throw new ArgumentException("recipient");
            object[] sendParams = new object[] { sendValue };
            object[] updParams = new object[] { updateValue };
            // Both values are serialized before any path is built, so a Serialize failure leaves
            // nothing written.
            System.Reflection.MethodInfo serializeMethodInfo = typeof(ConvT).GetMethod("Serialize");
            string serializedSendValue = (string)serializeMethodInfo.Invoke(null, sendParams);
            string serializedUpdValue = (string)serializeMethodInfo.Invoke(null, updParams);

            var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
            var inflowPath = string.Format(FIREBASE_PROPERTY_INFLOW_QUEUE_PATH_TEMPLATE, prefix, recipient);
            var propPath = string.Format(FIREBASE_PROPERTY_PATH_TEMPLATE, prefix, _userid, _propertyName);
            // Push().Key makes a fresh, time-ordered unique key on the client without writing
            // anything; it becomes the transfer id the recipient sees.
            var idstr = FirebaseDatabase.DefaultInstance.GetReference(inflowPath).Push().Key;
            // Create multi-path updates
            Dictionary<string, object> updateMapping = new Dictionary<string, object>();
            // update the sender's property
            updateMapping[propPath + "/" + VALUE_KEY] = BRILATIA.State.MiniJSON.Json.Deserialize(serializedUpdValue);
            // Both of the sender's children get the new value and the server time, exactly as
            // SetAsync would write them.
            updateMapping[propPath + "/" + TIMESTAMP_KEY] = ServerValue.Timestamp;
            // update recepient's inflow mailbox
            // create the queue item
            updateMapping[inflowPath + "/" + idstr + "/" + TRANSFER_SENDER_KEY] = _userid;
            // The entry names the sender and the property; no recipient field is written, because
            // the queue's own path identifies the owner.
            updateMapping[inflowPath + "/" + idstr + "/" + TRANSFER_PROPERTY_KEY] = _propertyName;
            updateMapping[inflowPath + "/" + idstr + "/" + TRANSFER_VALUE_KEY] = BRILATIA.State.MiniJSON.Json.Deserialize(serializedSendValue);
            updateMapping[inflowPath + "/" + idstr + "/" + TRANSFER_TIMESTAMP_KEY] = ServerValue.Timestamp;
            Debug.Log(string.Format("Property:SendItemAsync send: {0}:{1} <= {2} update: {3}:{4} <= {5}", recipient, _propertyName, serializedSendValue, _userid, _propertyName, serializedUpdValue));

            var tcs = new TaskCompletionSource<object>();
            // All six paths go into one root-level UpdateChildrenAsync, which the database applies
            // atomically, so the sender's new value and the recipient's entry appear together or
            // not at all. For example, u1 sending 5 coins to u2 while keeping 15 writes
            // state/u1/property/coins/value = 15 and state/u2/property_inflow_queue/<id>/value = 5
            // in one step.
            FirebaseDatabase.DefaultInstance.RootReference.UpdateChildrenAsync(updateMapping).ContinueWith(taskUpd =>
            {
                if (taskUpd.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else if (taskUpd.IsFaulted)
                {
                    tcs.SetException(new Exception("SendItemAsync encountered an error: " + taskUpd.Exception));
                }
                else if (taskUpd.IsCompleted)
                {
                    Debug.Log("Property:SendItemAsync done");
                    tcs.SetResult(null);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Read the value of a received item
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <typeparam name="ConvT">Type of Serializer class that has Serialize/Deserialize methods</typeparam>
        /// <param name="transferId">Transfer id of the received item</param>
        /// <returns>The transferred value</returns>
        public TransferInfo<T> GetItemReceived<T, ConvT>(string transferId)
        {
            // It works only for ids still pending locally, meaning delivered and not yet
            // acknowledged; any other id throws ArgumentException.
            if (string.IsNullOrEmpty(transferId) || !_itemReceivedMap.ContainsKey(transferId))
            {
                throw new ArgumentException("transferId");
            }
            var entry = _itemReceivedMap[transferId];

            // The map holds the serialized string, so each call deserializes it again with the
            // caller's T and ConvT, and anything Deserialize throws propagates out of this call.
            object[] deserializeParams = new object[] { entry.Value };
            System.Reflection.MethodInfo deserializeMethodInfo = typeof(ConvT).GetMethod("Deserialize");
            T val = (T)deserializeMethodInfo.Invoke(null, deserializeParams);

            // Every other field is copied unchanged from the stored entry.
            var transferInfo = new TransferInfo<T>(entry.TransferId, entry.Sender, entry.Recipient, entry.PropertyName, val, entry.Timestamp);
            return transferInfo;
        }

        /// <summary>
        /// Acknowledge that the received item is processed
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <typeparam name="ConvT">Type of Serializer class that has Serialize/Deserialize methods</typeparam>
        /// <param name="transferId">Transfer id of the received item</param>
        /// <param name="updateValue">Value of the property of the recipient after it has been transferred</param>
        /// <returns>Task that represents the state of the operation</returns>
        public Task AckItemReceivedAsync<T, ConvT>(string transferId, T updateValue)
        {
            // The id must still be pending locally, so acknowledging twice, or before delivery,
            // throws before anything is written.
            if (string.IsNullOrEmpty(transferId) || !_itemReceivedMap.ContainsKey(transferId))
                throw new ArgumentException("transferId");
            object[] updParams = new object[] { updateValue };
            System.Reflection.MethodInfo serializeMethodInfo = typeof(ConvT).GetMethod("Serialize");
            string serializedUpdValue = (string)serializeMethodInfo.Invoke(null, updParams);

            var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
            // Both paths use this instance's own user id, because the caller is the recipient
            // clearing its own inflow queue.
            var inflowPath = string.Format(FIREBASE_PROPERTY_INFLOW_QUEUE_PATH_TEMPLATE, prefix, _userid);
            var propPath = string.Format(FIREBASE_PROPERTY_PATH_TEMPLATE, prefix, _userid, _propertyName);
            // Create multi-path updates
            Dictionary<string, object> updateMapping = new Dictionary<string, object>();
            // update the recipient's property
            updateMapping[propPath + "/" + VALUE_KEY] = BRILATIA.State.MiniJSON.Json.Deserialize(serializedUpdValue);
            // In the same update, the null written at the entry's path deletes that node, so the
            // queue entry disappears in the same atomic step that sets the new property value.
            updateMapping[propPath + "/" + TIMESTAMP_KEY] = ServerValue.Timestamp;
            // dequeue the item
            updateMapping[inflowPath + "/" + transferId] = null;
            Debug.Log(string.Format("Property:AckItemReceivedAsync update: {0}:{1} <= {2} InflowQueue: {3}:{4}<=null", _userid, _propertyName, serializedUpdValue, _userid, transferId));

            var tcs = new TaskCompletionSource<object>();
            FirebaseDatabase.DefaultInstance.RootReference.UpdateChildrenAsync(updateMapping).ContinueWith(taskUpd =>
            {
                if (taskUpd.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else if (taskUpd.IsFaulted)
                {
                    tcs.SetException(new Exception("AckItemReceivedAsync encountered an error: " + taskUpd.Exception));
                }
                else if (taskUpd.IsCompleted)
                {
                    Debug.Log("Property:AckItemReceivedAsync done");
                    // The local entry is dropped only after the database write succeeds. On
                    // failure or cancellation it stays, so the transfer can still be read and
                    // acknowledged again.
                    _itemReceivedMap.Remove(transferId);
                    tcs.SetResult(null);
                }
            });
            return tcs.Task;
        }
        
        /// <summary>
        /// Send a request of the value of item to the recipient.
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <typeparam name="ConvT">Type of Serializer class that has Serialize/Deserialize methods</typeparam>
        /// <param name="recipient">userId of the recipient</param>
        /// <param name="requestValue">Value of the item that is requested from the recipient</param>
        /// <returns>Task that represents the state of the operation</returns>
        public Task RequestItemAsync<T, ConvT>(string recipient, T requestValue)
        {
            // The recipient rule is the same as in SendItemAsync. Unlike a send, a request leaves
            // the requester's own property unchanged and writes only the four fields of one
            // request entry.
            if (string.IsNullOrEmpty(recipient) || recipient == _userid)
                throw new ArgumentException("recipient");
            object[] serializeParams = new object[] { requestValue };
            System.Reflection.MethodInfo serializeMethodInfo = typeof(ConvT).GetMethod("Serialize");
            string serializedValue = (string)serializeMethodInfo.Invoke(null, serializeParams);

            var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
            var requestPath = string.Format(FIREBASE_PROPERTY_REQUEST_QUEUE_PATH_TEMPLATE, prefix, recipient);
            // This generated key becomes the request's transfer id on the recipient's side.
            var idstr = FirebaseDatabase.DefaultInstance.GetReference(requestPath).Push().Key;
            // Create multi-path updates
            Dictionary<string, object> updateMapping = new Dictionary<string, object>();
            // update recipient's request queue
            // create the queue item
            updateMapping[requestPath + "/" + idstr + "/" + TRANSFER_SENDER_KEY] = _userid;
            updateMapping[requestPath + "/" + idstr + "/" + TRANSFER_PROPERTY_KEY] = _propertyName;
            updateMapping[requestPath + "/" + idstr + "/" + TRANSFER_VALUE_KEY] = BRILATIA.State.MiniJSON.Json.Deserialize(serializedValue);
            updateMapping[requestPath + "/" + idstr + "/" + TRANSFER_TIMESTAMP_KEY] = ServerValue.Timestamp;
            Debug.Log(string.Format("Property:RequestItemAsync request: {0}:{1} <= {2}", recipient, _propertyName, serializedValue));

            var tcs = new TaskCompletionSource<object>();
            FirebaseDatabase.DefaultInstance.RootReference.UpdateChildrenAsync(updateMapping).ContinueWith(taskUpd =>
            {
                if (taskUpd.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else if (taskUpd.IsFaulted)
                {
                    tcs.SetException(new Exception("RequestItemAsync encountered an error: " + taskUpd.Exception));
                }
                else if (taskUpd.IsCompleted)
                {
                    Debug.Log("Property:RequestItemAsync done");
                    tcs.SetResult(null);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Read the value of a received item request
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <typeparam name="ConvT">Type of Serializer class that has Serialize/Deserialize methods</typeparam>
        /// <param name="transferId">Transfer id of the received item request</param>
        /// <returns>Value of the received request item</returns>
        public TransferInfo<T> GetItemRequestReceived<T, ConvT>(string transferId)
        {
            // The pending-id rule and the per-call deserialization are the same as in
            // GetItemReceived, applied to the request map.
            if (string.IsNullOrEmpty(transferId) || !_itemRequestReceivedMap.ContainsKey(transferId))
            {
                throw new ArgumentException("transferId");
            }
            var entry = _itemRequestReceivedMap[transferId];

            object[] deserializeParams = new object[] { entry.Value };
            System.Reflection.MethodInfo deserializeMethodInfo = typeof(ConvT).GetMethod("Deserialize");
            T val = (T)deserializeMethodInfo.Invoke(null, deserializeParams);

            var transferInfo = new TransferInfo<T>(entry.TransferId, entry.Sender, entry.Recipient, entry.PropertyName, val, entry.Timestamp);
            return transferInfo;
        }

        /// <summary>
        /// Acknowledge that the received item request is processed
        /// </summary>
        /// <param name="transferId">Transfer id of the received item request</param>
        /// <returns>Task that represents the state of the operation</returns>
        public Task AckItemRequestReceivedAsync(string transferId)
        {
            // No ConvT is needed because the only write deletes the request entry; the recipient's
            // property is not touched.
            if (string.IsNullOrEmpty(transferId) || !_itemRequestReceivedMap.ContainsKey(transferId))
                throw new ArgumentException("transferId");
            var prefix = !string.IsNullOrEmpty(Common.StoragePrefix) ? Common.StoragePrefix + "/" : string.Empty;
            var requestPath = string.Format(FIREBASE_PROPERTY_REQUEST_QUEUE_PATH_TEMPLATE, prefix, _userid);
            // Create multi-path updates
            Dictionary<string, object> updateMapping = new Dictionary<string, object>();
            // dequeue the item
            updateMapping[requestPath + "/" + transferId] = null;
            Debug.Log(string.Format("Property:AckItemRequestReceivedAsync RequestQueue: {0}:{1}<=null", _userid, transferId));

            var tcs = new TaskCompletionSource<object>();
            FirebaseDatabase.DefaultInstance.RootReference.UpdateChildrenAsync(updateMapping).ContinueWith(taskUpd =>
            {
                if (taskUpd.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else if (taskUpd.IsFaulted)
                {
                    tcs.SetException(new Exception("AckItemReceivedAsync encountered an error: " + taskUpd.Exception));
                }
                else if (taskUpd.IsCompleted)
                {
                    Debug.Log("Property:AckItemRequestReceivedAsync done");
                    // As in AckItemReceivedAsync, the local entry is removed only after the delete
                    // has succeeded.
                    _itemRequestReceivedMap.Remove(transferId);
                    tcs.SetResult(null);
                }
            });
            return tcs.Task;
        }
    }

    /// <summary>
    /// The result of a property read: the deserialized value and the server timestamp of its last
    /// write, both fixed at construction.
    /// </summary>
    public class ValueSet<T>
    {
        public ValueSet(T value, System.Int64 timestamp)
        {
            Value = value;
            Timestamp = timestamp;
        }
        public T Value { get; private set; }
        public System.Int64 Timestamp { get; private set; }
    }

    /// <summary>
    /// One queue entry. With T = string it holds the entry as stored in the maps, whose Value is
    /// still serialized text, and with the caller's T it holds the value that GetItemReceived or
    /// GetItemRequestReceived has deserialized.
    /// </summary>
    public class TransferInfo<T>
    {
        public TransferInfo(string transferId, string sender, string recipient, string propertyName, T value, System.Int64 timestamp)
        {
            TransferId = transferId;
            Sender = sender;
            Recipient = recipient;
            PropertyName = propertyName;
            Value = value;
            Timestamp = timestamp;
        }
        public string TransferId { get; private set; }
        public string Sender { get; private set; }
        public string Recipient { get; private set; }
        public string PropertyName { get; private set; }
        public T Value { get; private set; }
        public System.Int64 Timestamp { get; private set; }
    }

    /// <summary>
    /// It carries only the id and the property name, so handlers fetch the value with the matching
    /// GetItem call, choosing T and ConvT themselves.
    /// </summary>
    public sealed class TransferEventArgs : EventArgs
    {
        public TransferEventArgs(string transferId, string propertyName)
        {
            TransferId = transferId;
            PropertyName = propertyName;
        }
        public string TransferId {get; private set;}
        public string PropertyName { get; private set; }
    }
}
