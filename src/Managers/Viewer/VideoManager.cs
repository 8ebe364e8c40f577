/*
 * Tracks playback state for the video player service and forwards play, pause and stop calls to it
 * only when the current state allows. Status changes only through these calls or through
 * IsAvailable, which resets it. PlayOrPause pauses from Playing and otherwise calls Play, which
 * only resumes from Paused, so from Stopped or None it does nothing.
 */
using System;
using RalriBex.Vr.Extensions;
using RalriBex.Vr.Managers.Common;
using RalriBex.Vr.Services.Interfaces;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Managers.Viewer
{
    public class VideoManager
    {
        VideoStatus status = VideoStatus.None;
        bool isAvailable;

        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }

            set
            {
                isAvailable = value;
                // Setting availability discards any earlier state. The viewer's builder starts an
                // available video, so available means Playing and unavailable means None.
                status = isAvailable ? VideoStatus.Playing : VideoStatus.None;
            }
        }

        public bool IsPlaying => Status == VideoStatus.Playing;

        public VideoStatus Status
        {
            get => status;
            private set
            {
                if (status != value)
                {
                    status = value;
                }
            }
        }

        /// <summary>
        /// Play only resumes a paused video; Stopped and None leave CanPlay false, so nothing here
        /// restarts playback.
        /// </summary>
        public bool CanPlay => Status == VideoStatus.Paused;

        public bool CanStop => Status == VideoStatus.Playing ||
                                Status == VideoStatus.Paused;

        public bool CanPause => Status == VideoStatus.Playing;

        public TimeSpan PlayPosition => WaveServices.VideoPlayer.PlayPosition;

        public void Initialize(EntityManager entityManager)
        {
        }

        public void PlayOrPause()
        {
            if (IsPlaying)
            {
                this.Pause();
            }
            else
            {
                this.Play();
            }
        }

        public void Play()
        {
            if (CanPlay)
            {
                if (Status == VideoStatus.Paused)
                {
                    WaveServices.VideoPlayer.Resume();
                }

                Status = VideoStatus.Playing;
            }
        }

        public void Stop()
        {
            if (CanStop)
            {
                // Stop is allowed from Playing or Paused and leaves Stopped, which only
                // IsAvailable can move out of.
                WaveServices.VideoPlayer.Stop();
                Status = VideoStatus.Stopped;
            }
        }

        public void Pause()
        {
            if (CanPause)
            {
                // Example: Playing, then Pause gives Paused; PlayOrPause then resumes and returns
                // to Playing.
                WaveServices.VideoPlayer.Pause();
                Status = VideoStatus.Paused;
            }
        }
    }
}
