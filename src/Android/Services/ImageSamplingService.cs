/*
 * Registers an Android type for IImageSamplingService that adds no members of its own.
 */
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Android.Services
{
    public class ImageSamplingService : IImageSamplingService
    {
    }
}
