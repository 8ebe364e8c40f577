/*
 * A single instance, reached through Instance, whose GetService looks T up in WaveServices; when
 * that fails, it builds T with its parameterless constructor and registers it.
 */
using WaveEngine.Common;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Services
{
    /// <summary>
    /// Gives the app's Wave services, registering each one with the engine on first use.
    /// </summary>
    public sealed class DependenciesService
    {
        private readonly object syncRoot = new object();

        private DependenciesService()
        {
        }

        public static DependenciesService Instance { get; } = new DependenciesService();

        public T GetService<T>()
            where T : Service, new()
        {
            // The lock spans both the lookup and the registration, so concurrent callers of this
            // method cannot each create and register a T.
            lock (this.syncRoot)
            {
                var service = WaveServices.GetService<T>();
                if (service == null)
                {
                    service = new T();
                    WaveServices.RegisterService(service);
                }

                return service;
            }
        }
    }
}
