// Stands in for Unity's UnityEngine.Video VideoPlayer: shows nothing; a video lasts a fixed virtual length, then loopPointReached fires.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public partial class VideoClip : Object { }

    public partial class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        /// <summary>How long every video plays, in virtual seconds.</summary>
        public static float PlaceholderLength = 5f;
        public event EventHandler prepareCompleted, loopPointReached, started;
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public VideoSource source { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get { return !isPlaying && isPrepared && played > 0; } }
        public RenderTexture targetTexture { get; set; }
        public double length { get { return PlaceholderLength; } }
        public double time { get { return played; } set { played = (float)value; } }
        float played;

        public void Prepare()
        {
            if (isPrepared) return;
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }
        public void Play()
        {
            Prepare();
            if (isPlaying) return;
            isPlaying = true;
            started?.Invoke(this);
        }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; isPrepared = false; played = 0; }

        /// <summary>
        /// Playback advances by Time.deltaTime, and every clip or url lasts PlaceholderLength,
        /// where Unity plays the real media and reports its length.
        /// </summary>
        void Update()
        {
            if (!isPlaying) return;
            played += Time.deltaTime;
            if (played < PlaceholderLength) return;
            played = 0;
            if (!isLooping) isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}
