/*
 * Drives a native video decoding plugin and shows its output through a material. The video is
 * loaded on first use: a native context is created for a file under the streaming assets folder,
 * or, on Android, for the package file plus the asset's offset and length inside it.
 * Single-channel Y, U, V and optional A textures are then allocated, their native pointers are
 * handed to the plugin, and they are bound to the working material. Each Update advances a clock,
 * either scaled frame time or the audio source's time, asks the plugin to decode the frame for
 * that time, and restarts or completes when decoding ends. Start registers the decoder with
 * VideoDecodersManager, whose per-frame render event pushes decoded frames to the GPU. OnDestroy
 * releases the textures, the context and any copied material, then unregisters.
 */
using UnityEngine;
using System;

public class VideoDecoder : MonoBehaviour
{
    public enum StartMode
    {
        None,          // does not do anything
        ShowFirstFrame,// if mode is set to 'ShowFirstFrame', then show the first frame of video
        Play,          // if mode is set to 'Play', then play from time 0
        ShowLastFrame  // if mode is set to 'ShowLastFrame', then show the last frame of video
    }

    public delegate void PlayingActionHandler(VideoDecoder sender);
    public event PlayingActionHandler PlayingCompleted;
    public event PlayingActionHandler PlayingStarted;
    public event PlayingActionHandler PlayingRestarted;

    private Texture2D yTexture;  // texture for 'Y' channel of decoded video
    private Texture2D uTexture;  // texture for 'U' channel of decoded video
    private Texture2D vTexture;  // texture for 'V' channel of decoded video
    private Texture2D aTexture;  // texture for 'A' channel of decoded video

    /// <summary>
    /// IntPtr.Zero means no video is loaded; IsVideoLoaded, Position and DestroyContext all test
    /// this value.
    /// </summary>
    private IntPtr videoContext; // video context of decoding texture
    /// <summary>
    /// Playback clock in seconds; StartPlaying resets it to 0.
    /// </summary>
    private float elapsedTime;

    [SerializeField]
    private string videoPath;   // the path of video starting from the directory "Assets/StreamingAssets" (include the video container extension, for example 'videos/SampleVideo.mp4')
    [SerializeField]
    private bool hasAlphaChannel; // if it is false then video is no alpha channel contained
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private bool useAudioTime;  // if it is 'true' then in company with 'audioSource' used elapsed time of audio playing

    [SerializeField]
    private Material material;
    [SerializeField]
    private bool copyMeterial;
    private Material workingMaterial;

    [SerializeField]
    private StartMode OnStartMode;
    [SerializeField]
    private bool isCycled;      // if it is 'true' then at the end of video, it will be played again
    [SerializeField]
    private float speed = 1.0f;       // speed ratio, for example 1.0f - normal speed, 0.5f - half speed, 1.5f - speed and half

    /// <summary>
    /// Filled by the FullVideoPath getter on Android only; elsewhere both stay 0 when passed to
    /// CreateVideoContext.
    /// </summary>
    private long videoFileOffset;
    private long videoFileLenght;

    public string VideoPath
    {
        get => videoPath;
        set => videoPath = value;
    }

    public bool HasAlphaChannel
    {
        get => hasAlphaChannel;
        set => hasAlphaChannel = value;
    }


    /// <summary>
    /// Read/Write offset and length inside the apk file
    /// </summary>
    /// <param name="fileName">File name.</param>
    private bool GetAndroidPath(string ApkPath, string fileName, out long offset, out long length)
    {

        // Zeroed first so the out values are defined even when the method returns false.
        offset = 0;
        length = 0;

        AndroidJavaObject AndroidAsset = null;
        // Outside an "apk" data path, AndroidAsset stays null and the else branch reports failure
        // with offset and length at 0.
        if (Application.dataPath.EndsWith("apk")){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject mainActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    using (AndroidJavaObject assetManager = mainActivity.Call<AndroidJavaObject>("getAssets")){
                        // The asset file descriptor gives the start offset and byte length that
                        // locate the asset's bytes inside the package file.
                        AndroidAsset = assetManager.Call<AndroidJavaObject>("openFd", videoPath);
                    }
                }
            }
        }
        if (AndroidAsset != null && AndroidAsset.GetRawObject() != IntPtr.Zero){
            offset = AndroidAsset.Call<long>("getStartOffset");
            length = AndroidAsset.Call<long>("getLength");
            // Both values are read before the descriptor is closed and disposed.
            AndroidAsset.Call("close");
            AndroidAsset.Dispose();
            AndroidAsset = null;

            Debug.LogError("Open file: " + fileName + " in Apk at path: " + ApkPath);
            Debug.LogError("offset: " + offset + " lenght: " + length);
        }
        else{
            Debug.LogError("Couldn't open file: " + fileName + " in Apk at path: " + ApkPath);
            return false;
        }

        return true;
    }

    public string FullVideoPath
    {
        get
        {
            var path = "";
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                        path = Application.dataPath; // Apk
                        // The boolean result is ignored; on Android the path returned is the
                        // package itself, and the file is located by the offset and length written
                        // into the fields.
                        GetAndroidPath(path, videoPath,out videoFileOffset,out videoFileLenght);
                    return path;
                default:
                        // For example, "videos/SampleVideo.mp4" becomes the streaming assets
                        // folder followed by "/videos/SampleVideo.mp4".
                        path = Application.streamingAssetsPath + "/" + videoPath;
                        break;
            }

            return path;
        }
    }

    public AudioSource AudioSource
    {
        get => audioSource;
        set => audioSource = value;
    }

    public bool UseAudioTime
    {
        get => useAudioTime;
        set => useAudioTime = value;
    }

    public bool IsCycled
    {
        get => isCycled;
        set => isCycled = value;
    }

    public float Speed
    {
        get => speed;
        set => speed = value;
    }

    public bool CopyMeterial
    {
        get => copyMeterial;
        set => copyMeterial = value;
    }

    public Material WorkingMaterial
    {
        get
        {
            if (workingMaterial == null)
            {
                // Created once on first access: with copyMeterial, a new Material is built so that
                // texture bindings do not touch the shared asset. Changing copyMeterial afterwards
                // has no effect.
                workingMaterial = copyMeterial ? new Material(material) : material;
            }
            return workingMaterial;
        }
    }

    public Material Material
    {
        get => material;
        set => material = value;
    }

    public IntPtr Context => videoContext;

    public int Width { get; private set; }

    public int Height { get; private set; }

    public float Duration { get; private set; }

    /// <summary>
    /// Gets the time in seconds of the currently-visible frame.
    /// Returns -1 if the video is not loaded.
    /// </summary>
    public float Position => videoContext != IntPtr.Zero
        ? VideoDecoderPlugin.GetTimePosition(videoContext)
        : -1f;

    public bool IsVideoLoaded => videoContext != IntPtr.Zero;

    public bool IsPlaying { get; private set; }

    public bool HasAudio { get; private set; }

    public void Start()
    {
        // With None, nothing is loaded here; the video is loaded by the first later call to Play
        // or a ShowFrame method.
        switch (OnStartMode)
        {
            case StartMode.Play:
                Play();
                break;
            case StartMode.ShowFirstFrame:
                ShowFirstFrame();
                break;
            case StartMode.ShowLastFrame:
                ShowLastFrame();
                break;
        }

        VideoDecodersManager.Instance.Add(this);
    }

    public void Play()
    {
        StartPlaying();
        PlayingStarted?.Invoke(this);
    }

    private void StartPlaying()
    {
        // This must come before the HasAudio check, because HasAudio is only set when
        // ShowFirstFrame triggers LoadVideo.
        ShowFirstFrame();

        if (HasAudio)
        {
            // Stopping before playing restarts the clip from its beginning, keeping audio in step
            // with elapsedTime being reset to 0.
            AudioSource.Stop();
            AudioSource.Play();
        }

        elapsedTime = 0;
        IsPlaying = true;
    }

    public void Stop()
    {
        IsPlaying = false;
        if (HasAudio)
        {
            AudioSource.Stop();
        }
    }

    public void ShowFirstFrame()
    {
        if (!IsVideoLoaded)
        {
            LoadVideo();
        }

        // LoadVideo leaves the context at zero on error, so the state is checked again before
        // decoding.
        if (IsVideoLoaded)
        {
            VideoDecoderPlugin.DecodeFirstFrame(videoContext);
        }
    }

    public void ShowLastFrame()
    {
        if (!IsVideoLoaded)
        {
            LoadVideo();
        }

        if (IsVideoLoaded)
        {
            VideoDecoderPlugin.DecodeLastFrame(videoContext);
        }
    }

    private void LoadVideo()
    {
        // Arguments are evaluated left to right, so FullVideoPath runs first and sets the Android
        // offset and length fields before they are read.
        videoContext = VideoDecoderPlugin.CreateVideoContext(FullVideoPath, HasAlphaChannel,videoFileOffset,videoFileLenght);
        // On error, the context is zeroed so that IsVideoLoaded stays false and the next
        // ShowFirstFrame or ShowLastFrame tries loading again.
        if (VideoDecoderPlugin.GetLastPluginError() != VideoPluginError.None)
        {
            Debug.LogError("CreateVideoContext has an error = " + VideoDecoderPlugin.GetLastPluginError());
            Stop();
            videoContext = IntPtr.Zero;
            return;
        }

        Width = VideoDecoderPlugin.GetVideoFrameWidth(videoContext);
        Height = VideoDecoderPlugin.GetVideoFrameHeight(videoContext);
        Duration = VideoDecoderPlugin.GetVideoDuration(videoContext);
        // Audio counts only when both a source and a clip are assigned.
        HasAudio = AudioSource != null && AudioSource.clip != null;

        AllocateTextures();

        // IsVideoLoaded is already true here, so this nested call decodes the first frame without
        // loading again.
        ShowFirstFrame();

        // Sends the same plugin render event, with the same id, that the manager issues at the end
        // of each frame.
        GL.IssuePluginEvent(VideoDecoderPlugin.GetRenderEventFunc(), 773);
    }

    private void Restart()
    {
        StartPlaying();
        PlayingRestarted?.Invoke(this);
    }

    public void Update()
    {
        if (!IsPlaying || !IsVideoLoaded)
        {
            return;
        }

        // Without audio time, for example speed 0.5 at 60 fps adds about 0.0083 s per frame. With
        // audio time, the clock follows AudioSource.time and speed is ignored.
        elapsedTime = !UseAudioTime
            ? elapsedTime + Time.deltaTime * speed
            : AudioSource.time;
        // With audio time, audio that has stopped marks the end of playback.
        var finishPlaying = UseAudioTime && !AudioSource.isPlaying;
        if (IsCycled)
        {
            // When looping, the restart happens before decoding, so the frame at time 0 is
            // decoded. Clearing finishPlaying leaves only a decode failure able to trigger the
            // second restart.
            if (elapsedTime > Duration || finishPlaying)
            {
                Restart();
                finishPlaying = false;
            }
        }

        var isDecoding = VideoDecoderPlugin.DecodeFrameAtTime(videoContext, elapsedTime);

        // The plugin returning false is treated as the end of the video. A non-looping video that
        // passes Duration keeps calling the decoder until this happens, then raises
        // PlayingCompleted.
        if (!isDecoding || finishPlaying)
        {
            if (IsCycled)
            {
                Restart();
            }
            else
            {
                FinishPlaying();
            }
        }
    }

    private void FinishPlaying()
    {
        IsPlaying = false;
        PlayingCompleted?.Invoke(this);
    }

    private void AllocateTextures()
    {
        // Alpha8 stores one byte per texel. U and V are half size in each dimension: 1920x1080
        // gives 960x540, and integer division turns an odd width such as 1921 into 960.
        yTexture = new Texture2D(Width, Height, TextureFormat.Alpha8, false);
        uTexture = new Texture2D(Width / 2, Height / 2, TextureFormat.Alpha8, false);
        vTexture = new Texture2D(Width / 2, Height / 2, TextureFormat.Alpha8, false);

        yTexture.wrapMode = TextureWrapMode.Clamp;
        uTexture.wrapMode = TextureWrapMode.Clamp;
        vTexture.wrapMode = TextureWrapMode.Clamp;

        // Each texture is applied before its native pointer is taken and passed to the plugin.
        yTexture.Apply();
        uTexture.Apply();
        vTexture.Apply();

        VideoDecoderPlugin.SetYTexture(videoContext, yTexture.GetNativeTexturePtr());
        VideoDecoderPlugin.SetUTexture(videoContext, uTexture.GetNativeTexturePtr());
        VideoDecoderPlugin.SetVTexture(videoContext, vTexture.GetNativeTexturePtr());

        // The alpha plane is full resolution, like Y, and exists only for alpha videos.
        if (HasAlphaChannel)
        {
            aTexture = new Texture2D(Width, Height, TextureFormat.Alpha8, false);
            aTexture.wrapMode = TextureWrapMode.Clamp;
            aTexture.Apply();
            VideoDecoderPlugin.SetATexture(videoContext, aTexture.GetNativeTexturePtr());
        }

        UpdateMaterialsTextures();
    }

    private void DestroyTextures()
    {
        // Unbinding first keeps the material from referencing textures that are being destroyed.
        RemoveMaterialsTextures();

        DestroyTexture(ref yTexture);
        DestroyTexture(ref uTexture);
        DestroyTexture(ref vTexture);
        // DestroyTexture skips null, so a missing alpha texture is fine.
        DestroyTexture(ref aTexture);
    }

    private void DestroyContext()
    {
        if (videoContext == IntPtr.Zero)
        {
            return;
        }

        VideoDecoderPlugin.DestroyVideoContext(videoContext);
        videoContext = IntPtr.Zero;
    }

    private void DestroyTexture(ref Texture2D texture)
    {
        if (texture == null)
        {
            return;
        }

        Destroy(texture);

        // Nulling through ref clears the field itself, not just a local copy.
        texture = null;
    }

    void OnDestroy()
    {
        IsPlaying = false;
        DestroyTextures();
        DestroyContext();
        // Only a copied material is destroyed; the shared asset is left alone.
        if (copyMeterial)
        {
            Destroy(workingMaterial);
        }
        
        // Instance can be null, for example when no manager is found, so it is checked before
        // unregistering.
        var videoDecodersManager = VideoDecodersManager.Instance;
        if (videoDecodersManager != null)
        {
            videoDecodersManager.Remove(this);
        }
    }

    private void UpdateMaterialsTextures()
    {
        // The shader is expected to expose these property names for the Y, U, V and A planes.
        WorkingMaterial.SetTexture("_YTex", yTexture);
        WorkingMaterial.SetTexture("_UTex", uTexture);
        WorkingMaterial.SetTexture("_VTex", vTexture);

        if (HasAlphaChannel)
        {
            WorkingMaterial.SetTexture("_ATex", aTexture);
        }
    }

    private void RemoveMaterialsTextures()
    {
        WorkingMaterial.SetTexture("_YTex", null);
        WorkingMaterial.SetTexture("_UTex", null);
        WorkingMaterial.SetTexture("_VTex", null);

        if (HasAlphaChannel)
        {
            WorkingMaterial.SetTexture("_ATex", null);
        }
    }
}
