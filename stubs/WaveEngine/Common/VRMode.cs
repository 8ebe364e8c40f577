// Stand-in for Wave Engine 2.x (not served by any registry): how a VR camera rig presents the eyes.
namespace WaveEngine.Common.VR
{
    public enum VRMode
    {
        Single,
        Side,
    }
}
