/*
 * The kinds of resource: equirectangular images or videos, for one eye or for two eyes.
 */
namespace RalriBex.Vr.Models
{
    public enum ResourceType
    {
        EquirectangularOneEyeImage,
        EquirectangularTwoEyesImage,
        EquirectangularOneEyeVideo,
        EquirectangularTwoEyesVideo
    }
}
