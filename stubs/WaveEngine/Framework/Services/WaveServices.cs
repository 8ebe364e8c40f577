// Stand-in for Wave Engine 2.x (not served by any registry): the engine's services, one of each for
// the process, and the registry of the app's own services.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Framework.Managers;

namespace WaveEngine.Framework.Services
{
    public static class WaveServices
    {
        private static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();

        public static Dispatcher Dispatcher { get; } = new Dispatcher();

        public static VideoPlayer VideoPlayer { get; } = new VideoPlayer();

        public static SoundPlayer SoundPlayer { get; } = new SoundPlayer();

        public static Input Input { get; } = new Input();

        public static GraphicsDevice GraphicsDevice { get; } = new GraphicsDevice();

        public static Platform Platform { get; } = new Platform();

        public static ScreenContextManager ScreenContextManager { get; } = new ScreenContextManager();

        /// <summary>
        /// Keeps the service under its type and initialises it.
        /// </summary>
        public static void RegisterService<T>(T service)
            where T : Service
        {
            lock (services)
            {
                services[typeof(T)] = service;
            }

            service.InitializeService();
        }

        /// <summary>
        /// Null when no service of that type is registered.
        /// </summary>
        public static T GetService<T>()
            where T : Service
        {
            lock (services)
            {
                services.TryGetValue(typeof(T), out var service);
                return (T)service;
            }
        }
    }

    /// <summary>
    /// Runs work on the thread that updates the game. Here that is the caller's own thread: the work
    /// runs at once.
    /// </summary>
    public class Dispatcher
    {
        internal Dispatcher()
        {
        }

        public Task RunOnWaveThread(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        public Task RunOnWaveThread(Func<Task> action)
        {
            return action();
        }
    }

    public class Platform
    {
        internal Platform()
        {
        }

        public int ScreenWidth { get; set; } = 1920;

        public int ScreenHeight { get; set; } = 1080;
    }

    /// <summary>
    /// What a scene's sound banks are loaded from. No asset files are read.
    /// </summary>
    public class AssetsContainer
    {
        internal AssetsContainer()
        {
        }
    }
}
