/*
 * The viewer's camera manager adds no members of its own and inherits all behavior from
 * BaseCameraManager.
 */
using RalriBex.Vr.Managers.Common;

namespace RalriBex.Vr.Managers.Viewer
{
    public class CameraManager : BaseCameraManager
    {
    }
}
