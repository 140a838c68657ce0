// Stand-in for the Firebase Realtime Database (namespace Firebase.Database), part of a small working
// in-memory replacement for Firebase: one JSON-like tree in this process, relative paths, shallow and
// multi-path updates (null deletes), ServerValue.Timestamp, queries by a child's value, snapshots with
// their raw JSON, and ChildAdded for the children there on subscribe and for each new one. No network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public static class ServerValue
    {
        /// <summary>A placeholder the database replaces with its time in milliseconds when it writes.</summary>
        public static readonly object Timestamp = new object();
    }

    public sealed class FirebaseDatabase
    {
        static readonly FirebaseDatabase instance = new FirebaseDatabase();

        // A node is a SortedDictionary<string, object> of its children, or a string, long, double or
        // bool; an empty node does not exist.
        internal readonly SortedDictionary<string, object> Root = new SortedDictionary<string, object>(StringComparer.Ordinal);
        internal readonly List<Query> Listened = new List<Query>();
        long lastPush;
        int pushCount;

        public static FirebaseDatabase DefaultInstance { get { return instance; } }

        public DatabaseReference RootReference { get { return new DatabaseReference(this, ""); } }

        public DatabaseReference GetReference(string path) { return new DatabaseReference(this, Join("", path)); }

        internal static string Join(string path, string relative)
        {
            List<string> parts = new List<string>(path.Split('/'));
            parts.AddRange(relative.Split('/'));
            parts.RemoveAll(p => p.Length == 0);
            return string.Join("/", parts);
        }

        internal object Get(string path)
        {
            object node = Root;
            foreach (string key in path.Split('/'))
            {
                if (key.Length == 0) continue;
                SortedDictionary<string, object> children = node as SortedDictionary<string, object>;
                if (children == null || !children.TryGetValue(key, out node)) return null;
            }
            return node;
        }

        internal void Set(string path, object value)
        {
            string[] keys = path.Split('/');
            SortedDictionary<string, object>[] nodes = new SortedDictionary<string, object>[keys.Length];
            SortedDictionary<string, object> node = Root;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                nodes[i] = node;
                object child;
                if (!node.TryGetValue(keys[i], out child) || !(child is SortedDictionary<string, object>))
                    node[keys[i]] = child = new SortedDictionary<string, object>(StringComparer.Ordinal);
                node = (SortedDictionary<string, object>)child;
            }
            nodes[keys.Length - 1] = node;
            if (value != null) node[keys[keys.Length - 1]] = value;
            else node.Remove(keys[keys.Length - 1]);
            for (int i = keys.Length - 1; i > 0 && nodes[i].Count == 0; i--) nodes[i - 1].Remove(keys[i - 1]);
        }

        /// <summary>A unique key, later keys sorting after earlier ones.</summary>
        internal string PushKey()
        {
            // Keys here are a dash, 13 digits of milliseconds and a 6-digit counter. Firebase push
            // IDs are 20 characters from their own alphabet, so the two formats differ, though
            // both sort by time.
            long now = Math.Max(Now(), lastPush);
            pushCount = now == lastPush ? pushCount + 1 : 0;
            lastPush = now;
            return "-" + now.ToString("D13") + pushCount.ToString("D6");
        }

        internal static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

        /// <summary>A value as the tree holds it: numbers as long (whole) or double, maps and lists as nodes.</summary>
        internal static object Plain(object value, long now)
        {
            if (value == null || value is string || value is bool) return value;
            // The placeholder becomes this process's clock at write time, not a server's time as
            // in Firebase.
            if (value == ServerValue.Timestamp) return now;
            IDictionary map = value as IDictionary;
            IEnumerable list = value as IEnumerable;
            if (map != null || list != null)
            {
                SortedDictionary<string, object> node = new SortedDictionary<string, object>(StringComparer.Ordinal);
                int i = 0;
                if (map != null)
                {
                    foreach (DictionaryEntry e in map) Add(node, e.Key.ToString(), e.Value, now);
                }
                else
                {
                    foreach (object item in list) Add(node, (i++).ToString(), item, now);
                }
                return node.Count > 0 ? node : null;
            }
            if (value is float || value is double || value is decimal)
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return d == Math.Floor(d) && Math.Abs(d) < 9e18 ? (object)(long)d : d;
            }
            if (value.GetType().IsPrimitive) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            throw new ArgumentException("unsupported value type " + value.GetType().Name);
        }

        static void Add(SortedDictionary<string, object> node, string key, object value, long now)
        {
            object plain = Plain(value, now);
            if (plain != null) node[key] = plain;
        }

        /// <summary>A copy of a node for a snapshot's value: maps as Dictionary&lt;string, object&gt;.</summary>
        internal static object Copy(object node)
        {
            SortedDictionary<string, object> children = node as SortedDictionary<string, object>;
            if (children == null) return node;
            Dictionary<string, object> copy = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> c in children) copy[c.Key] = Copy(c.Value);
            return copy;
        }
    }

    public class Query
    {
        internal readonly FirebaseDatabase Database;
        internal readonly string Path;
        string orderBy;
        object equalTo;
        EventHandler<ChildChangedEventArgs> childAdded;

        internal Query(FirebaseDatabase database, string path)
        {
            Database = database;
            Path = path;
        }

        public Query OrderByChild(string child) { return new Query(Database, Path) { orderBy = child, equalTo = equalTo }; }

        /// <summary>
        /// Only a string overload exists here, whereas Firebase also accepts double and bool.
        /// Because the tree stores numbers as long or double and flags as bool, a string given here
        /// never matches them.
        /// </summary>
        public Query EqualTo(string value) { return new Query(Database, Path) { orderBy = orderBy, equalTo = value }; }

        internal string Name { get { return Path.Length == 0 ? null : Path.Substring(Path.LastIndexOf('/') + 1); } }

        /// <summary>The children the query selects, in key order.</summary>
        internal List<KeyValuePair<string, object>> Children()
        {
            List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
            SortedDictionary<string, object> node = Database.Get(Path) as SortedDictionary<string, object>;
            if (node == null) return list;
            foreach (KeyValuePair<string, object> c in node)
            {
                SortedDictionary<string, object> child = c.Value as SortedDictionary<string, object>;
                object v = null;
                // Without EqualTo, every child is kept in key order, even after OrderByChild;
                // Firebase would order the children by the named child's value.
                if (equalTo == null || child != null && child.TryGetValue(orderBy, out v) && equalTo.Equals(v)) list.Add(c);
            }
            return list;
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            lock (Database)
            {
                if (equalTo == null) return Task.FromResult(new DataSnapshot(Name, FirebaseDatabase.Copy(Database.Get(Path))));
                Dictionary<string, object> selected = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> c in Children()) selected[c.Key] = FirebaseDatabase.Copy(c.Value);
                return Task.FromResult(new DataSnapshot(Name, selected.Count > 0 ? selected : null));
            }
        }

        /// <summary>Raised for each child there when a handler is added, then for each new child. The handlers belong to this object.</summary>
        public event EventHandler<ChildChangedEventArgs> ChildAdded
        {
            add
            {
                lock (Database)
                {
                    // Handlers run synchronously, inside this accessor and inside
                    // UpdateChildrenAsync, while the database lock is held; Firebase raises them
                    // asynchronously.
                    if (childAdded == null) Database.Listened.Add(this);
                    childAdded += value;
                    foreach (KeyValuePair<string, object> c in Children()) Raise(value, c);
                }
            }
            remove
            {
                lock (Database)
                {
                    childAdded -= value;
                    if (childAdded == null) Database.Listened.Remove(this);
                }
            }
        }

        internal void RaiseAdded(HashSet<string> before)
        {
            foreach (KeyValuePair<string, object> c in Children())
                if (!before.Contains(c.Key)) Raise(childAdded, c);
        }

        void Raise(EventHandler<ChildChangedEventArgs> handler, KeyValuePair<string, object> child)
        {
            try
            {
                if (handler != null) handler(this, new ChildChangedEventArgs(new DataSnapshot(child.Key, FirebaseDatabase.Copy(child.Value))));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    public sealed class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase database, string path) : base(database, path) { }

        public string Key { get { return Name; } }

        /// <summary>A child with a new unique, time-ordered key; nothing is written.</summary>
        public DatabaseReference Push()
        {
            lock (Database) return new DatabaseReference(Database, FirebaseDatabase.Join(Path, Database.PushKey()));
        }

        /// <summary>Writes each key's value at its path under this one ('/' in a key goes deeper); null deletes.</summary>
        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            // Keys are not checked here for the characters Firebase refuses in paths ('.', '$',
            // '#', '[', ']').
            lock (Database)
            {
                long now = FirebaseDatabase.Now();
                List<KeyValuePair<string, object>> writes = new List<KeyValuePair<string, object>>();
                try
                {
                    foreach (KeyValuePair<string, object> u in update)
                        writes.Add(new KeyValuePair<string, object>(FirebaseDatabase.Join(Path, u.Key), FirebaseDatabase.Plain(u.Value, now)));
                }
                catch (ArgumentException e)
                {
                    return Task.FromException(e);
                }
                List<Query> listened = new List<Query>(Database.Listened);
                List<HashSet<string>> before = listened.ConvertAll(q => new HashSet<string>(q.Children().ConvertAll(c => c.Key)));
                foreach (KeyValuePair<string, object> w in writes) Database.Set(w.Key, w.Value);
                for (int i = 0; i < listened.Count; i++) listened[i].RaiseAdded(before[i]);
            }
            return Task.CompletedTask;
        }
    }

    public sealed class DataSnapshot
    {
        readonly object value;

        internal DataSnapshot(string key, object value)
        {
            Key = key;
            this.value = value;
        }

        public string Key { get; private set; }

        public bool Exists { get { return value != null; } }

        public bool HasChildren { get { return value is Dictionary<string, object>; } }

        public bool HasChild(string path) { return Child(path).Exists; }

        public DataSnapshot Child(string path)
        {
            object node = value;
            string key = null;
            foreach (string k in FirebaseDatabase.Join("", path).Split('/'))
            {
                Dictionary<string, object> children = node as Dictionary<string, object>;
                if (children == null || !children.TryGetValue(key = k, out node)) node = null;
            }
            return new DataSnapshot(key, node);
        }

        /// <summary>The value: string, bool, long for whole numbers, double, Dictionary&lt;string, object&gt;; null when missing.</summary>
        public object GetValue(bool useExportFormat) { return FirebaseDatabase.Copy(value); }

        public string GetRawJsonValue() { return value == null ? null : JsonSerializer.Serialize(value); }
    }

    public sealed class ChildChangedEventArgs : EventArgs
    {
        internal ChildChangedEventArgs(DataSnapshot snapshot) { Snapshot = snapshot; }

        public DataSnapshot Snapshot { get; private set; }

        public DatabaseError DatabaseError { get { return null; } }
    }

    public sealed class DatabaseError
    {
        public string Message { get; private set; }
    }
}
