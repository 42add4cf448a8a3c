// Stands in for the AVPro Video plug-in (RenderHeads.Media.AVProVideo): a MediaPlayer that "plays" any opened file for a fixed length of virtual time and sends its events.
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None, LoadFailed, DecodeFailed }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing }
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        bool IsPlaying();
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder, RelativeToDataFolder, RelativeToPeristentDataFolder }

        /// <summary>Setting: how long every video plays (seconds of virtual time).</summary>
        public static float VideoLength = 5f;
        public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public string m_VideoPath;
        public bool m_AutoStart = true;
        readonly MediaPlayerEvent events = new MediaPlayerEvent();
        bool opening, opened, playing, playWanted, startedSent, firstFrameSent;
        float position;

        public MediaPlayerEvent Events { get { return events; } }
        public IMediaControl Control { get { return this; } }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            if (opened) Send(MediaPlayerEvent.EventType.Closing);
            m_VideoLocation = location;
            m_VideoPath = path;
            m_AutoStart = autoPlay;
            opening = true;
            opened = playing = playWanted = startedSent = firstFrameSent = false;
            position = 0f;
            // Any non-empty path is treated as opened and later plays, whether or not the file
            // exists; the AVPro plug-in instead reports a file that fails to load through an Error
            // event, which this stub's EventType does not have.
            return !string.IsNullOrEmpty(path);
        }

        void IMediaControl.Play()
        {
            if (!opened) { playWanted = true; return; }
            if (position >= VideoLength) { position = 0f; firstFrameSent = false; }
            playing = true;
            if (!startedSent) { startedSent = true; Send(MediaPlayerEvent.EventType.Started); }
        }
        void IMediaControl.Pause() { playing = playWanted = false; }
        bool IMediaControl.IsPlaying() { return playing; }

        void Send(MediaPlayerEvent.EventType type) { events.Invoke(this, type, ErrorCode.None); }

        void Update()
        {
            if (opening)
            {
                opening = false;
                opened = true;
                Send(MediaPlayerEvent.EventType.MetaDataReady);
                Send(MediaPlayerEvent.EventType.ReadyToPlay);
                if (m_AutoStart || playWanted) Control.Play();
                return;
            }
            if (!playing) return;
            if (!firstFrameSent) { firstFrameSent = true; Send(MediaPlayerEvent.EventType.FirstFrameReady); return; }
            position += Time.deltaTime;
            if (position < VideoLength) return;
            playing = false;
            Send(MediaPlayerEvent.EventType.FinishedPlaying);
        }
    }
}
