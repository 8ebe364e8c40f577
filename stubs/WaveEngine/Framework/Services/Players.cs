// Stand-in for Wave Engine 2.x (not served by any registry): the video and sound players. Nothing is
// decoded or heard: the video player keeps what it plays and a play position that runs with the
// clock while playing; the sound player keeps the last sound it played.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using WaveEngine.Common.Media;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Sound;

namespace WaveEngine.Framework.Services
{
    public class VideoPlayer
    {
        private readonly Stopwatch clock = new Stopwatch();

        internal VideoPlayer()
        {
        }

        public event EventHandler OnError;

        /// <summary>
        /// The texture the playing video is shown on.
        /// </summary>
        public Texture VideoTexture { get; } = new Texture();

        public VideoInfo CurrentVideo { get; private set; }

        public bool IsVideoPlaying { get; private set; }

        public TimeSpan PlayPosition => this.clock.Elapsed;

        public VideoInfo Load(string uri)
        {
            return new VideoInfo(uri);
        }

        public void Play(VideoInfo video)
        {
            this.CurrentVideo = video;
            this.IsVideoPlaying = true;
            this.clock.Restart();
        }

        public void Pause()
        {
            this.IsVideoPlaying = false;
            this.clock.Stop();
        }

        public void Resume()
        {
            this.IsVideoPlaying = true;
            this.clock.Start();
        }

        public void Stop()
        {
            this.IsVideoPlaying = false;
            this.clock.Reset();
        }

        /// <summary>
        /// What a failing video does: playback stops and OnError is raised.
        /// </summary>
        public void ReportError()
        {
            this.Stop();
            this.OnError?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SoundPlayer
    {
        private readonly List<SoundBank> soundBanks = new List<SoundBank>();

        internal SoundPlayer()
        {
        }

        public SoundInfo LastPlayed { get; private set; }

        public void RegisterSoundBank(SoundBank soundBank)
        {
            lock (this.soundBanks)
            {
                this.soundBanks.Add(soundBank);
            }
        }

        public void UnregisterSoundBank(SoundBank soundBank)
        {
            lock (this.soundBanks)
            {
                this.soundBanks.Remove(soundBank);
            }
        }

        /// <summary>
        /// Plays only sounds of a registered bank.
        /// </summary>
        public void Play(SoundInfo sound)
        {
            lock (this.soundBanks)
            {
                if (this.soundBanks.Any(b => b.Contains(sound)))
                {
                    this.LastPlayed = sound;
                }
            }
        }
    }
}
