// The main menu's video objects, as its scene file would hold them: the decoders' manager and the
// menu's background video, which plays at start and loops. Its file is in the streaming assets
// (src/StreamingAssets/videos/menu.mp4, in the plugin stand-in's format).
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Videos(Transform canvas)
        {
            Blank.Make<VideoDecodersManager>("VideoDecodersManager");
            Blank.Make<VideoDecoder>("Video", canvas, v =>
            {
                v.VideoPath = "videos/menu.mp4";
                v.IsCycled = true;
                v.Material = new Material { name = "VideoYUV" };
                Blank.Set(v, "OnStartMode", VideoDecoder.StartMode.Play);
            });
        }
    }
}
