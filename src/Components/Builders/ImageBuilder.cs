using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using RalriBex.Vr.Components.Components.Image;
using RalriBex.Vr.Models;
using WaveEngine.Framework.Graphics;
using WaveEngine.Materials;

namespace RalriBex.Vr.Components.Builders
{
    /// <summary>
    /// Images: each sphere's HttpLoadMaterialComponent loads the picture on the sphere's layer.
    /// </summary>
    [DataContract]
    public class ImageBuilder : BaseBuilder
    {
        public override bool CanLoad(ResourceType type)
        {
            return type == (this.IsTwoEyes ? ResourceType.EquirectangularTwoEyesImage : ResourceType.EquirectangularOneEyeImage);
        }

        protected override async Task Build(string uri, CancellationToken token)
        {
            // One sphere after the other, so the second eye finds the picture already downloaded.
            foreach (var (sphere, layer) in this.Spheres)
            {
                var loader = sphere.FindComponent<HttpLoadMaterialComponent>();
                loader.MaterialLayer = layer;
                await loader.UpdateTextureImageAsync(uri, token);

                if ((sphere.FindComponent<MaterialsMap>().DefaultMaterial as StandardMaterial)?.Diffuse == null)
                {
                    throw new InvalidOperationException($"The image {uri} could not be loaded.");
                }
            }
        }
    }
}
