/*
 * Loads textures from files through a reference-counted cache keyed by path, so callers asking for
 * the same path share one load task and one texture. Each LoadTextureAsync call adds a reference
 * and each unload removes one; a loaded texture is unloaded and its entry dropped only when the
 * count reaches zero. Decoding and unloading both run on the Wave thread through the dispatcher,
 * while counts change under a lock on the dictionary.
 */
using RalriBex.Vr.Services.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Helpers
{
    public static class Texture2DHelper
    {
        /// <summary>
        /// Each entry holds the shared load task and how many callers currently own it; the count
        /// is read and changed only inside a lock on this dictionary.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Texture2DCount> loadingTextures = new ConcurrentDictionary<string, Texture2DCount>();

        public static async Task<Texture2D> LoadTextureAsync(string imagePath, CancellationToken cancellationToken)
        {
            Texture2DCount textureTaskTuple;

            lock (loadingTextures)
            {
                // Only the first caller for a path starts the load, so its cancellation token
                // governs the shared task; later callers join it whatever token they pass.
                textureTaskTuple = loadingTextures.GetOrAdd(imagePath, (path) => new Texture2DCount(0, InnerLoadTextureAsync(path, cancellationToken)));
                textureTaskTuple.Count++;
            }

            var texture = await textureTaskTuple.TextureTask.ConfigureAwait(false);
            // A load that gave no texture is forgotten, so a later caller reads the file again.
            if (texture == null)
            {
                // Removes the entry only if it still holds this same count object, so a newer
                // entry for the path is left alone.
                loadingTextures.TryRemove(new KeyValuePair<string, Texture2DCount>(imagePath, textureTaskTuple));
            }

            // A caller that cancelled still holds a reference, so it releases it before returning
            // null.
            if (texture != null && cancellationToken.IsCancellationRequested)
            {
                await UnloadAndReduceReference(imagePath, textureTaskTuple);
                return null;
            }

            return texture;
        }

        public static async Task<bool> UnloadTextureAsync(Texture2D texture)
        {
            KeyValuePair<string, Texture2DCount> matchingTuple;
            lock (loadingTextures)
            {
                // Matches the completed task whose result is this exact texture instance; with no
                // match FirstOrDefault yields a default pair whose Value is null.
                matchingTuple = loadingTextures.Where(x => x.Value.TextureTask.IsCompleted && ReferenceEquals(x.Value.TextureTask.Result, texture)).FirstOrDefault();
            }

            if (matchingTuple.Value != null)
            {
                await UnloadAndReduceReference(matchingTuple.Key, matchingTuple.Value).ConfigureAwait(false);
                return true;
            }

            return false;
        }

        public static async Task<Texture2D> TryGetTextureFromFile(string filePath)
        {
            Texture2D texture = null;
            try
            {
                texture = await LoadTextureAsync(filePath, CancellationToken.None);
            }
            catch (Exception ex)
            {
                Locator.Instance.Resolve<ILoggerService>().LogException(ex);
            }

            return texture;
        }

        private static async Task UnloadAndReduceReference(string key, Texture2DCount textureTaskTuple)
        {
            var texture = await textureTaskTuple.TextureTask.ConfigureAwait(false);

            await WaveServices.Dispatcher.RunOnWaveThread(() =>
            {
                lock (loadingTextures)
                {
                    textureTaskTuple.Count--;

                    // At zero the texture is released and its cache entry removed, so a later load
                    // for the path reads the file again.
                    if (textureTaskTuple.Count <= 0)
                    {
                        texture.Unload();
                        loadingTextures.TryRemove(key, out textureTaskTuple);
                    }
                }
            }).ConfigureAwait(false);
        }

        private static async Task<Texture2D> InnerLoadTextureAsync(string imagePath, CancellationToken cancellationToken)
        {
            Texture2D texture = null;
            try
            {
                // The stream stays open until the dispatcher has run the decode, because the
                // decode reads from it on the Wave thread.
                using (var stream = new System.IO.FileStream(imagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    await WaveServices.Dispatcher.RunOnWaveThread(() =>
                    {
                        // Cancellation is checked on the Wave thread just before decoding; a
                        // cancelled load leaves texture null.
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            texture = Texture2D.FromFile(WaveServices.GraphicsDevice, stream);
                        }
                    }).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Open or decode errors are logged and the method returns null, which
                // LoadTextureAsync treats as a failed load.
                Locator.Instance.Resolve<ILoggerService>().LogException(ex);
            }

            return texture;
        }

        private class Texture2DCount
        {
            public Texture2DCount(int initialCount, Task<Texture2D> task)
            {
                this.Count = initialCount;
                this.TextureTask = task;
            }

            public int Count { get; set; }

            public Task<Texture2D> TextureTask { get; set; }
        }
    }
}
