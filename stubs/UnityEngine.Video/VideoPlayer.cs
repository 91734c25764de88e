// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip): playback state only, no frames are decoded.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public double length { get; set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        public VideoClip clip { get; set; }
        public string url { get; set; }
        public bool isLooping { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }

        // There is nothing to decode, so preparing completes at once.
        public void Prepare()
        {
            if (!isPrepared)
            {
                isPrepared = true;
                prepareCompleted?.Invoke(this);
            }
        }

        public void Play()
        {
            Prepare();
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            time = 0;
        }

        internal override void EngineEnable()
        {
            EngineLoop.FrameEnded += Advance;
        }

        internal override void EngineDisable()
        {
            EngineLoop.FrameEnded -= Advance;
        }

        // Each frame advances the clock; the end of the clip raises loopPointReached and loops or stops.
        private void Advance()
        {
            if (!isPlaying || clip == null)
            {
                return;
            }
            time += Time.deltaTime;
            if (time >= clip.length)
            {
                time = isLooping ? time - clip.length : clip.length;
                isPlaying = isLooping;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
