/*
 * Loads the uri into the engine's shared VideoPlayer and gives each sphere a new StandardMaterial
 * on its layer, textured by the player's VideoTexture; then playback starts. Build returns a
 * completed task at once and ignores the token, so LoadResource finishes before playback has shown
 * anything.
 */
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using RalriBex.Vr.Models;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;

namespace RalriBex.Vr.Components.Builders
{
    /// <summary>
    /// Videos: the video player plays the item and its texture goes on each sphere's layer.
    /// Player errors reach the viewer through VideoPlayer.OnError.
    /// </summary>
    [DataContract]
    public class VideoBuilder : BaseBuilder
    {
        public override bool CanLoad(ResourceType type)
        {
            return type == (this.IsTwoEyes ? ResourceType.EquirectangularTwoEyesVideo : ResourceType.EquirectangularOneEyeVideo);
        }

        public override void Disable()
        {
            // The shared player is stopped before the spheres are hidden.
            WaveServices.VideoPlayer.Stop();
            base.Disable();
        }

        protected override Task Build(string uri, CancellationToken token)
        {
            var video = WaveServices.VideoPlayer.Load(uri);

            foreach (var (sphere, layer) in this.Spheres)
            {
                // Lighting is off, so the video's colours appear without shading.
                sphere.FindComponent<MaterialsMap>().DefaultMaterial = new StandardMaterial(layer, WaveServices.VideoPlayer.VideoTexture)
                {
                    LightingEnabled = false
                };
            }

            WaveServices.VideoPlayer.Play(video);
            return Task.CompletedTask;
        }
    }
}
