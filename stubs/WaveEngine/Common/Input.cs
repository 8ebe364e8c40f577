// Stand-in for Wave Engine 2.x (not served by any registry): the state of the motion sensor and the
// touch panel. There is no device behind them: a caller (a test, a host) sets them.
using System.Collections.Generic;
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Input
{
    public class MotionState
    {
        public bool IsConnected { get; set; }

        public Quaternion Orientation { get; set; } = Quaternion.Identity;
    }

    /// <summary>
    /// The touches now on the panel, first touch first.
    /// </summary>
    public class TouchPanelState : List<TouchLocation>
    {
        public bool IsConnected { get; set; }
    }

    public struct TouchLocation
    {
        public Vector2 Position { get; set; }
    }
}
