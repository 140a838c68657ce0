// Stand-in for Unity's media and rendering types. Nothing is drawn or heard: sprites, textures,
// clips and materials are plain records; AudioSource reports playing for its clip's length;
// Animator remembers the state played and the parameters set (nothing animates).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Records sizes, names and set values in place of Unity's media and rendering objects; where
    /// Unity would hand work to the graphics device, audio system or network, the members here
    /// return at once with fixed or counted values.
    /// </summary>
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum TextureFormat { Alpha8 = 1, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        [NonSerialized] readonly IntPtr nativePtr = (IntPtr)System.Threading.Interlocked.Increment(ref nextPtr);
        static long nextPtr;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mipChain arguments are dropped here, unlike Unity, which creates the
        /// texture in that format, with or without mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where Apply uploads the texture's pixel changes
        /// to the graphics device.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Returns a number from a shared counter (1 for the first texture made, 2 for the next)
        /// rather than the graphics API handle that Unity returns.
        /// </summary>
        public IntPtr GetNativeTexturePtr() { return nativePtr; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored in this stub, while Unity's sprite keeps it and reports it
        /// through its pivot property.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of that length: the host's stand-in for the game's sounds.</summary>
        public static AudioClip Blank(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] float startedAt = -1f;

        public void Play() { startedAt = Time.time; }

        public void PlayDelayed(float delay) { startedAt = Time.time + delay; }

        public void Stop() { startedAt = -1f; }

        public float time
        {
            get { return isPlaying ? Time.time - startedAt : 0f; }
            set { if (startedAt >= 0f) startedAt = Time.time - value; }
        }

        public bool isPlaying
        {
            get
            {
                if (startedAt < 0f || clip == null || Time.time < startedAt) return false;
                return loop || Time.time - startedAt < clip.length;
            }
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>The state last played.</summary>
        public string State { get; private set; }

        public void Play(string stateName) { State = stateName; }

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public void SetFloat(string name, float value) { parameters[name] = value; }

        public void SetTrigger(string name) { parameters[name] = true; }

        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float f ? f : 0f; }
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Texture> pair in source.textures) textures[pair.Key] = pair.Value;
        }

        public Material() { }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        [NonSerialized] readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Camera : Behaviour
    {
        public LayerMask cullingMask;
    }

    public class Canvas : Behaviour { }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public float startLifetime = 1f;
        public Color startColor = Color.white;
        [NonSerialized] readonly EmissionModule emissionModule = new EmissionModule();
        [NonSerialized] readonly MainModule mainModule = new MainModule();

        public bool isPlaying { get; private set; }

        public EmissionModule emission { get { return emissionModule; } }

        public MainModule main { get { return mainModule; } }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        // Nothing emits here: a burst is only taken.
        public struct Burst
        {
            public Burst(float time, short minCount, short maxCount) { }
        }

        // Unity's modules are structs that write through to their system; classes held by the system do the same here.
        public class EmissionModule
        {
            public bool enabled { get; set; }
            public void SetBursts(Burst[] bursts) { }
        }

        public class MainModule
        {
            public int maxParticles { get; set; } = 1000;
        }
    }

    public static class GL
    {
        /// <summary>
        /// Empty in this stub: Unity calls the native plugin callback on its render thread with the
        /// event ID, while here neither the callback nor the ID is used.
        /// </summary>
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
    }

    /// <summary>Web request stand-in: file:// URLs and plain paths are read from disk at once.</summary>
    public class WWW : CustomYieldInstruction
    {
        readonly byte[] data;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try
            {
                if (path.Contains("://")) error = "Unsupported URL: " + url;
                else data = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get; private set; }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return data == null ? "" : System.Text.Encoding.UTF8.GetString(data); } }
        public Texture2D texture { get { return new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(url) }; } }
        public override bool keepWaiting { get { return false; } }
    }

    /// <summary>Android's Java bridge: not on Android here, so any call throws, as on a desktop player.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw NotAndroid(); }

        protected AndroidJavaObject() { }

        internal static Exception NotAndroid() { return new Exception("JNI: Android Java bridge is available on Android only"); }

        public T Call<T>(string methodName, params object[] args) { throw NotAndroid(); }

        public void Call(string methodName, params object[] args) { throw NotAndroid(); }

        public T GetStatic<T>(string fieldName) { throw NotAndroid(); }

        public IntPtr GetRawObject() { throw NotAndroid(); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NotAndroid(); }
    }
}
