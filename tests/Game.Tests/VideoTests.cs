/*
 * Tests for VideoDecoder: the menu's own video, extra decoders built by Watched, and the manager
 * that tracks them. Time moves only through run.Do waits and Player.Frame, so positions and event
 * counts can be checked against exact durations. Watched subscribes its counters before the first
 * frame, so a start triggered by the start mode is counted too. Every decoder here plays the same
 * 2-second, 64x36 file unless the path is missing.
 */
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class VideoTests
    {
        /// <summary>A decoder on an object of its own, counting its events; its file is 64x36 and lasts 2 s.</summary>
        class Watched
        {
            public VideoDecoder Video;
            public int Started, Completed, Restarted;

            public Watched(string path, bool cycled, VideoDecoder.StartMode mode = VideoDecoder.StartMode.None, float audio = 0f)
            {
                // Path, looping, material, start mode and optional audio are set inside the
                // Blank.Make callback, before the first frame runs.
                Video = Blank.Make<VideoDecoder>("TestVideo", null, v =>
                {
                    v.VideoPath = path;
                    v.IsCycled = cycled;
                    v.Material = new Material();
                    Blank.Set(v, "OnStartMode", mode);
                    // Given an audio length, the decoder gets a clip of that many seconds and
                    // times itself by the audio instead of the video.
                    if (audio > 0f) { v.AudioSource = v.gameObject.AddComponent<AudioSource>(); v.AudioSource.clip = AudioClip.Blank("music", audio); v.UseAudioTime = true; }
                });
                Video.PlayingStarted += s => Started++;
                Video.PlayingCompleted += s => Completed++;
                Video.PlayingRestarted += s => Restarted++;
                // One frame lets the decoder apply its start mode.
                Player.Frame();
            }
        }

        [Fact]
        public void TheMenuVideoPlaysAtStartAndFollowsItsControls()
        {
            using (Run run = new Run())
            {
                VideoDecoder menu = GameObject.Find("Video").GetComponent<VideoDecoder>();
                Assert.True(menu.IsPlaying);
                Assert.Equal(2f, menu.Duration);
                run.Do("wait 1");
                // After one second of play the position lies between 1 and 1.1.
                Assert.InRange(menu.Position, 1f, 1.1f);
                run.Do("send Video Stop");
                Assert.False(menu.IsPlaying);
                // ShowLastFrame jumps to the 2 s end and ShowFirstFrame back to 0, neither of them
                // starting playback.
                run.Do("send Video ShowLastFrame");
                Assert.Equal(2f, menu.Position);
                run.Do("send Video ShowFirstFrame");
                Assert.Equal(0f, menu.Position);
                Assert.False(menu.IsPlaying);

                // Starting in ShowLastFrame mode sits at 2 s without playing; Play then restarts
                // from 0 and fires PlayingStarted once.
                Watched last = new Watched("videos/menu.mp4", false, VideoDecoder.StartMode.ShowLastFrame);
                Assert.Equal(2f, last.Video.Position);
                Assert.False(last.Video.IsPlaying);
                last.Video.Play();
                Assert.Equal(1, last.Started);
                Assert.True(last.Video.IsPlaying);
                Assert.Equal(0f, last.Video.Position);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void AVideoCompletesOnceOrLoops()
        {
            using (Run run = new Run())
            {
                Watched once = new Watched("videos/menu.mp4", false, VideoDecoder.StartMode.Play);
                Watched loop = new Watched("videos/menu.mp4", true, VideoDecoder.StartMode.Play);
                // After 2.5 s the single video has completed once and stopped. The looping one has
                // restarted once and is about 0.5 s in (2.5 − 2).
                run.Do("wait 2.5");
                Assert.Equal(1, once.Completed);
                Assert.False(once.Video.IsPlaying);
                Assert.Equal(0, loop.Completed);
                Assert.Equal(1, loop.Restarted);
                Assert.True(loop.Video.IsPlaying);
                Assert.InRange(loop.Video.Position, 0.4f, 0.6f);
                // Two seconds later (4.5 s in all) the loop restarts a second time, while the
                // single video's count stays at 1.
                run.Do("wait 2");
                Assert.Equal(1, once.Completed);
                Assert.Equal(2, loop.Restarted);
            }
        }

        [Fact]
        public void OnAudioTimeTheEndOfTheAudioEndsOrRestartsTheVideo()
        {
            using (Run run = new Run())
            {
                // The 1-second audio is shorter than the video, so its end decides. At 0.9 s
                // nothing has ended; by 1.2 s the single video has completed and the loop has
                // restarted with its audio, about 0.2 s in.
                Watched once = new Watched("videos/menu.mp4", false, VideoDecoder.StartMode.Play, audio: 1f);
                Watched loop = new Watched("videos/menu.mp4", true, VideoDecoder.StartMode.Play, audio: 1f);
                run.Do("wait 0.9");
                Assert.Equal(0, once.Completed + loop.Restarted);
                Assert.InRange(loop.Video.Position, 0.8f, 1f);
                run.Do("wait 0.3");
                Assert.Equal(1, once.Completed);
                Assert.Equal(1, loop.Restarted);
                Assert.True(loop.Video.IsPlaying);
                Assert.True(loop.Video.AudioSource.isPlaying);
                Assert.InRange(loop.Video.Position, 0f, 0.3f);
            }
        }

        [Fact]
        public void TheManagerListsItsDecodersAndCountsThePixelsOfThosePlaying()
        {
            using (Run run = new Run())
            {
                // The manager already lists the menu video, so one new decoder makes two.
                VideoDecodersManager manager = VideoDecodersManager.Instance;
                Watched alpha = new Watched("videos/menu.mp4", true);
                alpha.Video.HasAlphaChannel = true;
                Assert.Equal(2, manager.GetDecoders().Count);
                // Only the menu video plays at first: 64 × 36 pixels. Playing the decoder with an
                // alpha channel raises the total to three times that, so it counts double.
                Assert.Equal(64UL * 36, manager.CountDecodingPixels());
                alpha.Video.Play();
                Assert.Equal(3UL * 64 * 36, manager.CountDecodingPixels());
                run.Do("send Video Stop");
                // With the menu video stopped, only the alpha decoder's doubled share is left.
                Assert.Equal(2UL * 64 * 36, manager.CountDecodingPixels());
                // After the object is destroyed and a frame runs, the manager lists only the menu
                // video again.
                Object.Destroy(alpha.Video.gameObject);
                Player.Frame();
                Assert.Single(manager.GetDecoders());
            }
        }

        [Fact]
        public void AMissingFileReportsThePluginError()
        {
            using (Run run = new Run())
            {
                Watched missing = new Watched("videos/none.mp4", false);
                missing.Video.Play();
                // A missing file logs the FileNotFound error, leaves the video unloaded at
                // position -1, and never fires PlayingCompleted.
                Assert.Contains("CreateVideoContext has an error = FileNotFound", run.Errors);
                Assert.False(missing.Video.IsVideoLoaded);
                Assert.Equal(-1f, missing.Video.Position);
                run.Do("wait 1");
                Assert.Equal(0, missing.Completed);
            }
        }
    }
}
