/*
 * Captures the current rendered frame as a thumbnail for a resource, saves it as a JPEG in
 * thumbnail storage and records the new file name through the resources service.
 * TryCreateThumbnail skips resources that already have a thumbnail file unless forced. It then
 * runs GetSnapshot, SaveThumbnail and UpdateAsync in that order, setting the file name on the
 * resource only after the file is written. Dependencies are resolved from Locator at construction,
 * so they must be registered before this service is created.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Java.Nio;
using RalriBex.Vr.Extensions;
using RalriBex.Vr.Helpers;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Services
{
    public class ThumbnailService : Service
    {
        private readonly IResourcesService resourcesService;
        private readonly ILoggerService loggerService;

        public ThumbnailService()
        {
            this.resourcesService = Locator.Instance.Resolve<IResourcesService>();
            this.loggerService = Locator.Instance.Resolve<ILoggerService>();
        }

        public async Task TryCreateThumbnail(RenderManager renderManager, Resource resource, bool force, CancellationToken token)
        {
            if (!force && ExistsThumbnail(resource.ThumbnailPath))
            {
                return;
            }

            if (resource.Type == ResourceType.EquirectangularOneEyeVideo ||
                resource.Type == ResourceType.EquirectangularTwoEyesVideo)
            {
                await Task.Delay(1000);
            }

            // Failures are logged and swallowed; if capture or saving throws, the resource keeps
            // its previous thumbnail name.
            try
            {
                uint width, height;
                Color[] colors = this.GetSnapshot(renderManager, out width, out height);

                var fileName = this.GenerateThumbnailFileName(resource);

                await this.SaveThumbnail(fileName, width, height, colors);

                resource.ThumbnailFileName = fileName;
                await this.resourcesService.UpdateAsync(resource);
            }
            catch (Exception ex)
            {
                this.loggerService.LogException(ex);
            }

            // The token is checked only at the end, so cancellation never interrupts a capture
            // already under way.
            token.ThrowIfCancellationRequested();
        }

        private bool ExistsThumbnail(string thumbnailPath)
        {
            return !string.IsNullOrEmpty(thumbnailPath) && System.IO.File.Exists(thumbnailPath);
        }

        private string GenerateThumbnailFileName(Resource resource)
        {
            // The name depends only on the resource id, so regenerating for the same resource
            // overwrites the same file.
            return string.Format("Thumbnail{0}", resource.Id).ConvertToSafeFileName() + ".jpg";
        }

        private async Task SaveThumbnail(string filename, uint width, uint height, Color[] data)
        {
            // The output is half the captured width and a quarter of it tall, a 2:1 image whatever
            // the captured height; for example, a 1920-pixel-wide capture gives 960 by 480.
            uint desiredWidth = (uint)(width * 0.5);
            string pathThumbnail = filename.GetThumbnailFilePath();

            using (Bitmap bitmap = Bitmap.CreateBitmap((int)width, (int)height, Bitmap.Config.Argb8888))
            {
                using (System.IO.FileStream stream = new System.IO.FileStream(pathThumbnail, System.IO.FileMode.Create))
                {
                    // ImageHelper.ToRgba converts the pixels into a byte buffer, which is copied
                    // into a bitmap at full capture size before scaling.
                    var byteBuffer = ByteBuffer.Wrap(ImageHelper.ToRgba(data));
                    await bitmap.CopyPixelsFromBufferAsync(byteBuffer);

                    using (var scaledBitmap = Bitmap.CreateScaledBitmap(bitmap, (int)desiredWidth, (int)desiredWidth / 2, false))
                    {
                        await scaledBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, stream);
                    }
                }
            }
        }

        private Color[] GetSnapshot(RenderManager renderManager, out uint width, out uint height)
        {
            // Capture a snapshot
            var renderTarget = WaveServices.GraphicsDevice.RenderTargets.GetTemporalRenderTarget(WaveServices.Platform.ScreenWidth, WaveServices.Platform.ScreenHeight, PixelFormat.R8G8B8A8);
            var screenContext = WaveServices.ScreenContextManager.CurrentContext;
            screenContext.TakeSnapshot(renderTarget, TimeSpan.Zero);

            var camera = renderManager.ActiveCamera3D;
            // The camera's own target is saved so it can be restored after the frame is drawn into
            // the temporary target.
            var temporalRT = camera.RenderTarget;
            camera.RenderTarget = renderTarget;
            screenContext.Draw(TimeSpan.Zero);

            camera.RenderTarget = null;
            camera.RenderTarget = temporalRT;

            var colors = WaveServices.GraphicsDevice.RenderTargets.GetData<Color>(renderTarget);
            width = (uint)renderTarget.Width;
            height = (uint)renderTarget.Height;
            // The pixels are read out and the size recorded before the temporary target is
            // released.
            WaveServices.GraphicsDevice.RenderTargets.ReleaseTemporalRenderTarget(renderTarget);

            return colors;
        }

        protected override void Initialize()
        {
        }

        protected override void Terminate()
        {
        }
    }
}
