/*
 * An empty marker interface that declares no members.
 */
namespace RalriBex.Vr.Services.Interfaces
{
    public interface IImageSamplingService
    {
    }
}
