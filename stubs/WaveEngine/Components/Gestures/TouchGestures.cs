// Stand-in for Wave Engine 2.x (not served by any registry): touch gestures on an entity. Which
// entity a touch falls on cannot be worked out here (textures are not decoded, so sprites have no
// size), so a caller reports the press.
using System;
using WaveEngine.Framework;

namespace WaveEngine.Components.Gestures
{
    public class GestureEventArgs : EventArgs
    {
    }

    public class TouchGestures : Component
    {
        public event EventHandler<GestureEventArgs> TouchPressed;

        /// <summary>
        /// Raises TouchPressed, as a touch on the entity does.
        /// </summary>
        public void Press()
        {
            this.TouchPressed?.Invoke(this, new GestureEventArgs());
        }
    }
}
