using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using RalriBex.Vr.Services;

namespace RalriBex.Vr.Android
{
    /// <summary>
    /// The viewer screen hosts the Game and runs its frames, as the engine's Android host does,
    /// until the screen goes; then the game is deactivated and its scene ended.
    /// </summary>
    [Activity]
    public class ViewerActivity : Activity
    {
        private CancellationTokenSource frames;
        private readonly object frame = new object();

        public Game Game { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.Game = new Game(Locator.Instance.Resolve<IDeviceScreenService>());
            this.frames = new CancellationTokenSource();
            var token = this.frames.Token;
            Task.Run(() => this.RunFrames(token));
        }

        protected override void OnDestroy()
        {
            // Waits for a running frame, unless the screen goes from within one (the scene's back
            // button); no frame runs after this.
            lock (this.frame)
            {
                this.frames.Cancel();
                this.Game.OnDeactivated();
                this.Game.ClearScenes();
            }

            base.OnDestroy();
        }

        private async Task RunFrames(CancellationToken token)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var last = TimeSpan.Zero;
            while (true)
            {
                var now = clock.Elapsed;
                lock (this.frame)
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    this.Game.UpdateFrame(now - last);
                    this.Game.DrawFrame(now - last);
                }

                last = now;
                await Task.Delay(16);
            }
        }
    }
}
