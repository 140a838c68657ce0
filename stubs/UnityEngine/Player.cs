// Stand-in for the Unity player loop: the part of the engine that the host drives. It keeps the
// scene's objects, calls the MonoBehaviour messages in Unity's order, runs frames at a fixed step,
// destroys objects at the end of the frame, loads scenes and builds prefabs the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Holds the scene as static state and drives it one Frame at a time. Unlike Unity's loop, time
    /// here is game time only and moves by a fixed step. Build, RegisterScene and RegisterPrefab
    /// take the place of scene files and prefab assets.
    /// </summary>
    public static class Player
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> sceneNames = new List<string>();
        static string pendingScene;
        static int deferDepth;

        /// <summary>Game time of one frame, in seconds.</summary>
        const float FrameStep = 1f / 30f;

        internal static bool BuildingAsset { get; set; }

        internal static bool Deferring { get { return deferDepth > 0; } }

        public static string ActiveScene { get; private set; } = "";

        public static int ActiveSceneIndex { get { return sceneNames.IndexOf(ActiveScene); } }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        // ---- objects ----

        internal static void Created(GameObject go)
        {
            if (!go.isAsset) roots.Add(go);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.isAsset && !roots.Contains(go)) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

        public static IEnumerable<GameObject> Roots { get { return roots.Where(r => !r.destroyed).ToArray(); } }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in Walk(root))
                    yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (go.destroyed) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Walk(child.gameObject))
                    yield return g;
        }

        internal static IEnumerable<Component> SceneComponents(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>GameObject.Find: an active object by name, or by a path of names joined by '/'.</summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool fromRoot = path.StartsWith("/");
            string[] parts = path.TrimStart('/').Split('/');
            IEnumerable<GameObject> starts = fromRoot ? roots.ToArray() : SceneObjects();
            foreach (GameObject start in starts)
            {
                if (!start.activeInHierarchy || start.name != parts[0]) continue;
                Transform t = start.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    Transform next = null;
                    foreach (Transform child in t.children)
                        if (child.name == parts[i] && child.gameObject.activeInHierarchy) { next = child; break; }
                    t = next;
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // ---- activation ----

        internal static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.awoken || b.destroyed) return;
            b.awoken = true;
            Messages.Call(b, "Awake", null, false);
            if (b.isEnabled && !b.destroyed && b.go.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b.enableCalled) return;
            b.enableCalled = true;
            Messages.Call(b, "OnEnable", null, false);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Messages.Call(b, "OnDisable", null, false);
        }

        internal static void Activate(GameObject go)
        {
            if (Deferring || go.isAsset) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is Behaviour b)
                {
                    if (!b.awoken) Awaken(b);
                    else if (b.isEnabled && !b.destroyed) Enable(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active && go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Disable(b);
                    if (b is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) Deactivate(child.gameObject);
        }

        // ---- building scenes and prefabs ----

        /// <summary>
        /// Runs a builder that creates scene objects as a scene file would: fields are set before any
        /// Awake, which runs for every new object when the builder returns.
        /// </summary>
        public static void Build(Action builder)
        {
            deferDepth++;
            try { builder(); }
            finally { deferDepth--; }
            if (!Deferring)
                foreach (GameObject root in roots.ToArray())
                    if (root.activeInHierarchy) Activate(root);
        }

        public static void RegisterPrefab(string path, Func<GameObject> builder)
        {
            prefabBuilders[path] = builder;
            prefabs.Remove(path);
        }

        /// <summary>The prefab registered under path, built once as an asset (no messages, not in the scene).</summary>
        public static GameObject GetPrefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab)) return prefab;
            Func<GameObject> builder;
            if (!prefabBuilders.TryGetValue(path, out builder)) return null;
            bool was = BuildingAsset;
            BuildingAsset = true;
            try { prefab = builder(); }
            finally { BuildingAsset = was; }
            prefabs[path] = prefab;
            return prefab;
        }

        public static void RegisterScene(int index, string name, Action builder)
        {
            while (sceneNames.Count <= index) sceneNames.Add(null);
            sceneNames[index] = name;
            sceneBuilders[name] = builder;
        }

        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= sceneNames.Count || sceneNames[index] == null)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded: no such scene");
                return;
            }
            pendingScene = sceneNames[index];
        }

        internal static void RequestScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no such scene");
                return;
            }
            pendingScene = name;
        }

        /// <summary>Loads a scene at once: the loaded scene's objects go, the builder makes the new ones.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject root in roots.ToArray())
                if (!root.persistent) DestroyNow(root);
            ActiveScene = name;
            Build(sceneBuilders[name]);
        }

        // ---- frames ----

        public static void Frame()
        {
            if (pendingScene != null) LoadScene(pendingScene);
            // What a command did between frames belongs to the frame before: its Destroy ends with it.
            EndOfFrame();
            Time.frameCount++;
            Time.deltaTime = FrameStep;
            Time.time += Time.deltaTime;

            // A frame here sends only Start, Update and LateUpdate, while Unity's loop also runs
            // FixedUpdate with physics steps and renders.
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour b in live)
            {
                if (b.started || !IsLive(b)) continue;
                b.started = true;
                if (Messages.Call(b, "Start", null, false) is System.Collections.IEnumerator routine)
                    Coroutines.Start(b, routine, null);
            }
            foreach (MonoBehaviour b in live)
                if (b.started && IsLive(b)) Messages.Call(b, "Update", null, false);
            MainThread.RunPending();
            RunInvokes();
            Coroutines.Resume(false);
            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.started && IsLive(b)) Messages.Call(b, "LateUpdate", null, false);
            Coroutines.Resume(true);
            EndOfFrame();
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames; i++) Frame();
        }

        static bool IsLive(Behaviour b) { return !b.destroyed && b.isEnabled && b.awoken && b.go.activeInHierarchy; }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour b && IsLive(b)) list.Add(b);
            }
            return list;
        }

        static void EndOfFrame()
        {
            List<KeyValuePair<Object, float>> due = pendingDestroy.Where(p => p.Value <= Time.time).ToList();
            foreach (KeyValuePair<Object, float> p in due)
            {
                pendingDestroy.Remove(p);
                if (p.Key) DestroyNow(p.Key);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                go.transform.Detach();
                DestroyHierarchy(go, wasActive);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here, whereas Unity refuses
                // to destroy a Transform component and reports an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyHierarchy(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c, active);
            foreach (Transform child in go.transform.children.ToArray())
                DestroyHierarchy(child.gameObject, active && child.gameObject.active);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (active) Disable(b);
                if (b is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, r => true);
                    CancelInvoke(mb, null);
                }
                if (b.awoken) Messages.Call(b, "OnDestroy", null, false);
            }
            if (!(c is Transform)) c.destroyed = true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.Where(i => i.time <= Time.time).ToList())
            {
                if (!invokes.Contains(entry)) continue;
                if (!entry.owner) { invokes.Remove(entry); continue; }
                invokes.Remove(entry);
                Messages.Call(entry.owner, entry.method, null, true);
            }
        }

        /// <summary>Destroys every object and clears the loop's state: a fresh player, for the next run.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
                DestroyNow(root);
            roots.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            prefabs.Clear();
            prefabBuilders.Clear();
            sceneBuilders.Clear();
            sceneNames.Clear();
            pendingScene = null;
            ActiveScene = "";
            Coroutines.Clear();
            MainThread.Clear();
            Time.Reset();
            Resources.Clear();
        }
    }
}
