/*
 * Keeps a scene-wide list of VideoDecoder instances, located through a cached FindObjectOfType
 * lookup. While enabled, it issues the plugin's render event at the end of every frame, and it can
 * sum the pixels of playing decoders. Awake resets the plugin's settings before any decoding.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class VideoDecodersManager : MonoBehaviour
{
    private static VideoDecodersManager _instance;
    private VideoDecodersManager()
    {
    }
    
    public static VideoDecodersManager Instance
    {
        get
        {
            // The lookup runs again on every access while no instance has been found.
            if (_instance == null)
            {
                _instance = FindObjectOfType<VideoDecodersManager>();
            }
            return _instance;
        }
    }

    private List<VideoDecoder> videoDecoders = new List<VideoDecoder>();

    public void Awake()
    {
        VideoDecoderPlugin.ResetVideoPluginSettings();
        if (VideoDecoderPlugin.GetLastPluginError() != VideoPluginError.None)
        {
            Debug.LogError("VideoDecoderPlugin has an error = " + VideoDecoderPlugin.GetLastPluginError());
        }
    }

    void OnEnable()
    {
        // The coroutine is started by name so that StopCoroutine with the same name can stop it in
        // OnDisable.
        StartCoroutine("DecodeCoroutine");
    }

    void OnDisable()
    {
        StopCoroutine("DecodeCoroutine");
    }

    public void Add(VideoDecoder videoDecoder)
    {
        // Duplicates are not checked, and Remove drops only the first match.
        videoDecoders.Add(videoDecoder);
    }

    public void Remove(VideoDecoder videoDecoder)
    {
        videoDecoders.Remove(videoDecoder);
    }

    public List<VideoDecoder> GetDecoders()
    {
        // Returns the live list, not a copy.
        return videoDecoders;
    }

    IEnumerator DecodeCoroutine()
    {
        while (true)
        {
            // Waits for the end of the frame, then sends the same event id that
            // VideoDecoder.LoadVideo uses.
            yield return new WaitForEndOfFrame();
            GL.IssuePluginEvent(VideoDecoderPlugin.GetRenderEventFunc(), 773);
        }
    }

    public ulong CountDecodingPixels()
    {
        ulong pixelsCount = 0;
        foreach (var videoDecoder in videoDecoders)
        {
            // Only decoders that are playing, active and enabled are counted.
            if (!videoDecoder.IsPlaying || !videoDecoder.IsPlaying || !videoDecoder.isActiveAndEnabled)
            {
                continue;
            }

            // Alpha videos count double: a 1920x1080 video with alpha adds 4147200.
            pixelsCount += (ulong)(videoDecoder.Width * videoDecoder.Height * (!videoDecoder.HasAlphaChannel ? 1 : 2));
        }

        return pixelsCount;
    }
}
