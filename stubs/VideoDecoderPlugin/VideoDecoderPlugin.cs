// Stand-in for the native video decoder plugin (a plain stand-in: no decoding, no rendering). A
// context opens the file it is given and reads the frame size and duration from it; a file of
// this stand-in's own format starts with the text "WIDTH HEIGHT SECONDS". Decoding a frame only moves
// the visible frame's time; a missing or unreadable file sets the plugin's last error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

public enum VideoPluginError
{
    None = 0,
    FileNotFound = 1,
    UnsupportedFormat = 2,
    InvalidContext = 3
}

public static class VideoDecoderPlugin
{
    class Context
    {
        public int Width, Height;
        public float Duration, Position;
    }

    delegate void RenderEvent(int eventId);

    static readonly Dictionary<IntPtr, Context> contexts = new Dictionary<IntPtr, Context>();
    static readonly RenderEvent renderEvent = OnRenderEvent;
    static long nextContext;
    static VideoPluginError lastError;

    public static IntPtr CreateVideoContext(string path, bool hasAlpha, long offset, long length)
    {
        string header;
        try
        {
            using (FileStream file = File.OpenRead(path))
            {
                file.Seek(offset, SeekOrigin.Begin);
                byte[] bytes = new byte[Math.Min(64, length > 0 ? length : file.Length - offset)];
                header = System.Text.Encoding.ASCII.GetString(bytes, 0, file.Read(bytes, 0, bytes.Length));
            }
        }
        catch (IOException)
        {
            lastError = VideoPluginError.FileNotFound;
            return IntPtr.Zero;
        }
        string[] words = header.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        Context context = new Context();
        if (words.Length < 3 || !int.TryParse(words[0], out context.Width) || !int.TryParse(words[1], out context.Height)
            || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out context.Duration))
        {
            lastError = VideoPluginError.UnsupportedFormat;
            return IntPtr.Zero;
        }
        IntPtr handle = (IntPtr)(++nextContext);
        contexts[handle] = context;
        lastError = VideoPluginError.None;
        return handle;
    }

    public static void DestroyVideoContext(IntPtr context)
    {
        contexts.Remove(context);
    }

    public static VideoPluginError GetLastPluginError()
    {
        return lastError;
    }

    public static void ResetVideoPluginSettings()
    {
        lastError = VideoPluginError.None;
    }

    static Context Get(IntPtr handle)
    {
        Context context;
        if (!contexts.TryGetValue(handle, out context))
        {
            lastError = VideoPluginError.InvalidContext;
            return new Context();
        }
        return context;
    }

    public static int GetVideoFrameWidth(IntPtr context) { return Get(context).Width; }

    public static int GetVideoFrameHeight(IntPtr context) { return Get(context).Height; }

    public static float GetVideoDuration(IntPtr context) { return Get(context).Duration; }

    public static float GetTimePosition(IntPtr context) { return Get(context).Position; }

    // Nothing is drawn to the textures: setting one only checks the context.
    public static void SetYTexture(IntPtr context, IntPtr texture) { Get(context); }

    public static void SetUTexture(IntPtr context, IntPtr texture) { Get(context); }

    public static void SetVTexture(IntPtr context, IntPtr texture) { Get(context); }

    public static void SetATexture(IntPtr context, IntPtr texture) { Get(context); }

    public static void DecodeFirstFrame(IntPtr context) { Get(context).Position = 0f; }

    public static void DecodeLastFrame(IntPtr context) { Context c = Get(context); c.Position = c.Duration; }

    /// <summary>False when no frame lies at that time: past the end of the video.</summary>
    public static bool DecodeFrameAtTime(IntPtr context, float time)
    {
        Context c = Get(context);
        if (time < 0f || time > c.Duration) return false;
        c.Position = time;
        return true;
    }

    public static IntPtr GetRenderEventFunc()
    {
        return Marshal.GetFunctionPointerForDelegate(renderEvent);
    }

    // The native plugin uploads the decoded planes to the textures here; nothing is decoded.
    static void OnRenderEvent(int eventId) { }
}
