// Stand-in for Wave Engine 2.x (not served by any registry): the base of the services kept by
// WaveServices.RegisterService.
namespace WaveEngine.Common
{
    public abstract class Service
    {
        protected abstract void Initialize();

        protected abstract void Terminate();

        internal void InitializeService()
        {
            this.Initialize();
        }
    }
}
