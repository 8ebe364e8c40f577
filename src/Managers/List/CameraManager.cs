/*
 * List-scene camera manager using BaseCameraManager behaviour unchanged.
 */
using RalriBex.Vr.Managers.Common;

namespace RalriBex.Vr.Managers.List
{
    public class CameraManager : BaseCameraManager
    {
        public CameraManager()
            : base()
        {
        }
    }
}
