/*
 * Abstract base of the viewer's item builders, configured with the names of sphere entities.
 * CanLoad tells whether a builder handles a ResourceType. LoadResource finds the item through
 * IResourcesService and hands its ResolvedUri to the subclass's Build. Enable and Disable show or
 * hide all the builder's spheres. Spheres looks the entities up by name on every access.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using RalriBex.Vr.Exceptions;
using RalriBex.Vr.Layers;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using WaveEngine.Common.Attributes;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace RalriBex.Vr.Components.Builders
{
    /// <summary>
    /// Shows one kind of item on its spheres: SphereEntity for one-eye content, or LeftEyeEntity
    /// and RightEyeEntity for two eyes.
    /// </summary>
    [DataContract]
    public abstract class BaseBuilder : Component
    {
        [DataMember]
        [RenderPropertyAsEntity]
        public string SphereEntity { get; set; }

        [DataMember]
        [RenderPropertyAsEntity]
        public string LeftEyeEntity { get; set; }

        [DataMember]
        [RenderPropertyAsEntity]
        public string RightEyeEntity { get; set; }

        /// <summary>
        /// Two-eye mode depends only on LeftEyeEntity; once it is set, RightEyeEntity is used
        /// alongside it and SphereEntity is ignored.
        /// </summary>
        protected bool IsTwoEyes => this.LeftEyeEntity != null;

        /// <summary>
        /// Each sphere with the layer it is drawn on; the eye layers show it to one eye only.
        /// </summary>
        protected (Entity Sphere, Type Layer)[] Spheres
        {
            get
            {
                if (this.IsTwoEyes)
                {
                    return new[]
                    {
                        (this.EntityManager.Find(this.LeftEyeEntity), typeof(LeftEyeLayer)),
                        (this.EntityManager.Find(this.RightEyeEntity), typeof(RightEyeLayer))
                    };
                }

                // A single sphere on the engine's opaque layer, seen by both eyes.
                return new[] { (this.EntityManager.Find(this.SphereEntity), DefaultLayers.Opaque) };
            }
        }

        public abstract bool CanLoad(ResourceType type);

        /// <summary>
        /// The token is passed to both the lookup and Build.
        /// </summary>
        public async Task LoadResource(string resourceId, CancellationToken token)
        {
            try
            {
                var resource = await Locator.Instance.Resolve<IResourcesService>().FindAsync(resourceId, token);
                await this.Build(resource.ResolvedUri, token);
            }
            catch (OutOfMemoryException)
            {
                // Running out of memory in either the lookup or the build surfaces as
                // NotEnoughMemoryException; every other exception passes through unchanged.
                throw new NotEnoughMemoryException();
            }
        }

        public virtual void Enable()
        {
            this.SetEnabled(true);
        }

        public virtual void Disable()
        {
            this.SetEnabled(false);
        }

        protected abstract Task Build(string uri, CancellationToken token);

        private void SetEnabled(bool enabled)
        {
            foreach (var entry in this.Spheres)
            {
                // A name that EntityManager.Find cannot resolve gives null here, so this line
                // throws for that sphere.
                entry.Sphere.IsActive = entry.Sphere.IsVisible = enabled;
            }
        }
    }
}
