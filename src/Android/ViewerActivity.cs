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
    /// until the screen goes.
    /// </summary>
    [Activity]
    public class ViewerActivity : Activity
    {
        private CancellationTokenSource frames;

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
            this.frames.Cancel();
            base.OnDestroy();
        }

        private async Task RunFrames(CancellationToken token)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var last = TimeSpan.Zero;
            while (!token.IsCancellationRequested)
            {
                var now = clock.Elapsed;
                this.Game.UpdateFrame(now - last);
                this.Game.DrawFrame(now - last);
                last = now;
                await Task.Delay(16);
            }
        }
    }
}
