/*
 * Shows a remote image as the owner's material and keeps at most one load in effect at a time.
 * Initialize sets a transparent placeholder material. UpdateTextureImageAsync cancels any earlier
 * call, unloads the current texture, resolves the URL to a file path through ImagesService, loads
 * a Texture2D from it, and installs an unlit material on the wave thread. The shared
 * loadTextureCancellationTokenSource is how a newer call supersedes an older one, and
 * currentTexture is the texture that the next call or Dispose unloads.
 */
using System.Threading.Tasks;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using RalriBex.Vr.Extensions;
using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using RalriBex.Vr.Helpers;
using WaveEngine.Materials;
using WaveEngine.Components.Graphics3D;
using System;
using WaveEngine.Framework.Services;
using RalriBex.Vr.Services;
using System.Threading;
using System.Runtime.Serialization;

namespace RalriBex.Vr.Components.Components.Image
{
    [DataContract]
    public class HttpLoadMaterialComponent : Component, IDisposable
    {
        private CancellationTokenSource loadTextureCancellationTokenSource;

        /// <summary>
        /// Layer for the material built from a loaded texture; it defaults to Opaque, while the
        /// placeholder always uses the Alpha layer.
        /// </summary>
        public Type MaterialLayer { get; set; }

        [RequiredComponent]
        protected MaterialsMap materialsMap;

        private ImagesService imagesService;
        private Texture2D currentTexture;

        protected override void DefaultValues()
        {
            base.DefaultValues();

            this.MaterialLayer = DefaultLayers.Opaque;
        }

        protected override void Initialize()
        {
            this.imagesService = DependenciesService.Instance.GetService<ImagesService>();
            this.materialsMap.DefaultMaterial = this.DefaultMaterial();
        }

        /// <summary>
        /// A fully transparent placeholder, so nothing visible is drawn while no texture is loaded
        /// or after one is cleared.
        /// </summary>
        private Material DefaultMaterial()
        {
            return new StandardMaterial(Color.Transparent, DefaultLayers.Alpha);
        }
        
        /// <summary>
        /// A null imageUrl, or a URL for which ImagesService returns no path, leaves the
        /// transparent placeholder in place.
        /// </summary>
        public async Task UpdateTextureImageAsync(string imageUrl, CancellationToken token)
        {
            if (this.materialsMap == null)
            {
                return;
            }

            var nextLoadTextureCancellationTokenSource = new CancellationTokenSource();
            // The swap is atomic, so if two calls overlap, each one cancels exactly the source it
            // replaced, and only the newest call's source remains stored for the next call or
            // Dispose to cancel.
            var oldCancellationTokenSource = Interlocked.Exchange(ref this.loadTextureCancellationTokenSource, nextLoadTextureCancellationTokenSource);

            if (oldCancellationTokenSource != null)
            {
                oldCancellationTokenSource.Cancel();
            }

            // The linked token trips when either a newer call supersedes this one or the caller
            // cancels, and it stops the load and the apply steps.
            using var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(nextLoadTextureCancellationTokenSource.Token, token);
            // The placeholder goes in before loading starts, so the old image vanishes immediately
            // rather than staying until the new one arrives.
            await this.UnloadOldTexture(linkedCancellationTokenSource.Token).ConfigureAwait(false);

            if (imageUrl != null)
            {
                var imagePath = await this.imagesService.GetFilePathAsync(imageUrl).ConfigureAwait(false);

                if (imagePath != null)
                {
                    await this.ApplyTextureFromImagePath(imagePath, linkedCancellationTokenSource.Token).ConfigureAwait(false);
                }
            }

            // Only the caller's own token throws here; a call that a newer call superseded just
            // returns.
            token.ThrowIfCancellationRequested();
        }

        private async Task ApplyTextureFromImagePath(string imagePath, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // With ConfigureAwait(false), the code after this await may run off the wave thread,
            // which is why the material swap in LoadCurrentTexture is dispatched.
            var texture = await Texture2DHelper.LoadTextureAsync(imagePath, cancellationToken).ConfigureAwait(false);

            if (texture != null)
            {
                await this.LoadCurrentTexture(texture, cancellationToken).ConfigureAwait(false);
            }
        }

        private async Task LoadCurrentTexture(Texture2D texture, CancellationToken cancellationToken)
        {
            // The material is built on the wave thread. Cancellation is checked again there
            // because a newer call may cancel while this one waits to be dispatched; a cancelled
            // call lets go of its texture and leaves the current one to the newer call.
            await WaveServices.Dispatcher.RunOnWaveThread(() =>
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    this.currentTexture = texture;
                    this.materialsMap.DefaultMaterial = new StandardMaterial(this.MaterialLayer, this.currentTexture)
                    {
                        LightingEnabled = false,
                        SamplerMode = WaveEngine.Common.Graphics.AddressMode.LinearClamp
                    };
                }
                else
                {
                    // A superseded load's texture is released here, so it is not leaked; the newer
                    // call installs its own.
                    Texture2DHelper.UnloadTextureAsync(texture).FireAndForget();
                }
            }).ConfigureAwait(false);
        }

        private async Task UnloadOldTexture(CancellationToken cancellationToken)
        {
            var oldTexture = this.currentTexture;
            // The placeholder is set before the old texture is unloaded, so the material never
            // refers to a texture that has already been unloaded.
            this.materialsMap.DefaultMaterial = this.DefaultMaterial();

            if (oldTexture != null)
            {
                await WaveServices.Dispatcher.RunOnWaveThread(() =>
                {
                    // GPU resource unloading is dispatched to the wave thread.
                    oldTexture.Unload();
                });
            }
        }

        public void Dispose()
        {
            // Cancelling stops any pending load from installing a material after disposal.
            if (this.loadTextureCancellationTokenSource != null)
            {
                this.loadTextureCancellationTokenSource.Cancel();
            }

            this.materialsMap.DefaultMaterial = null;

            if (this.currentTexture != null)
            {
                // The unload is started without being awaited, since Dispose is synchronous.
                Texture2DHelper.UnloadTextureAsync(this.currentTexture).FireAndForget();
            }
        }
    }
}
