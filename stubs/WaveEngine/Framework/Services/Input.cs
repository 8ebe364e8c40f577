// Stand-in for Wave Engine 2.x (not served by any registry): the input service. There is no device:
// the motion sensor and the touch panel are state that a caller (a test, a host) sets.
using WaveEngine.Common.Input;

namespace WaveEngine.Framework.Services
{
    public class Input
    {
        internal Input()
        {
        }

        public MotionState MotionState { get; } = new MotionState();

        public TouchPanelState TouchPanelState { get; set; } = new TouchPanelState { IsConnected = true };

        public void StartMotion()
        {
        }

        public void StopMotion()
        {
        }
    }
}
