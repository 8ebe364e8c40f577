/*
 * Turns a paged list of resources into list-item entities for the current page. Initialize finds a
 * template entity by name in the scene, hides it, and registers a contents layer. GetPageItems
 * then deep-clones that template once per resource on the page, gives each clone a thumbnail, a
 * type icon and a format icon, removes its title, and attaches the resource as data. Paging state
 * lives in the wrapped PagedCollection, which the public properties read and write. Initialize
 * must run before GetPageItems, because the template is set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalriBex.Vr.Components.Common;
using RalriBex.Vr.Components.UI.Lists;
using RalriBex.Vr.Extensions;
using RalriBex.Vr.Helpers;
using RalriBex.Vr.Layers;
using RalriBex.Vr.Models;
using WaveEngine.Common.Graphics;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;

namespace RalriBex.Vr.Components.UI
{
    internal class ResourcesPageProvider : Component, IPageProvider
    {
        private const string ResourceTag = "Resource";
        private const string TemplateName = "listItemTemplate";
        private const string TitleElementName = "title";
        private const string TypeElementName = "type";
        private const string FormatElementName = "format";
        /// <summary>
        /// Built once in the constructor and never replaced; all paging properties forward to it.
        /// </summary>
        private readonly IPagedCollection<Resource> resourceCollection;

        private EntityManager entityManager;
        /// <summary>
        /// The hidden original that every list item is cloned from; null until Initialize.
        /// </summary>
        private Entity templateEntity;

        public int CurrentPage
        {
            get { return this.resourceCollection.CurrentPage; }

            set { this.resourceCollection.CurrentPage = value; }
        }

        public bool HasNextPage
        {
            get { return this.resourceCollection.HasNextPage; }
        }

        public bool HasPreviousPage
        {
            get { return this.resourceCollection.HasPreviousPage; }
        }

        public int PageSize
        {
            get { return this.resourceCollection.PageSize; }

            set { this.resourceCollection.PageSize = value; }
        }

        public ResourcesPageProvider(IEnumerable<Resource> resources)
        {
            this.resourceCollection = new PagedCollection<Resource>(resources);
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.entityManager = this.Owner.Scene.EntityManager;

            this.templateEntity = this.entityManager.Find(ResourcesPageProvider.TemplateName);
            // Hidden so the template itself never shows among the cloned items, which are made
            // visible one by one.
            this.templateEntity.IsVisible = false;

            // Placed after the alpha layer, so the type and format icons drawn in this layer
            // render after the thumbnails, which use the alpha layer.
            this.RenderManager.RegisterLayerAfter(new ListItemContentsLayer(this.RenderManager), DefaultLayers.Alpha);
        }

        public Entity[] GetPageItems()
        {
            // Builds fresh entities on every call; Select passes each item's index on the current
            // page as the position.
            return this.resourceCollection.PageItems.Select((item, index) => this.CreateItem(item, index)).ToArray();
        }

        private Entity CreateItem(Resource resource, int position)
        {
            // The clone's name embeds the resource Id, for example "Resource (42)" for Id 42.
            var entity = this.templateEntity.DeepClone(string.Format("Resource ({0})", resource.Id));

            this.AddResourceThumbnail(entity, resource);

            this.AddResourceName(entity, resource, position);

            this.AddResourceType(entity, resource);

            this.AddResourceFormat(entity, resource);

            // Keeps the resource reachable from the entity that displays it.
            entity.AddComponent(new AttachedDataComponent() { Data = resource });
            entity.IsVisible = true;

            return entity;
        }

        /// <summary>
        /// Async void: CreateItem continues at the first await, so the entity can be returned and
        /// shown before its thumbnail material is set once the texture load finishes.
        /// </summary>
        private async void AddResourceThumbnail(Entity entity, Resource resource)
        {
            var thumbnail = await Texture2DHelper.TryGetTextureFromFile(resource.ThumbnailPath);

            StandardMaterial material = null;

            // When the file yields no texture, a placeholder chosen by image or video type is used
            // instead.
            if (thumbnail != null)
            {
                material = new StandardMaterial(DefaultLayers.Alpha, thumbnail, null, null, null, null);
            }
            else
            {
                var defaultThumbnail = GetDefaultThumbnailForType(resource.Type);
                material = new StandardMaterial(DefaultLayers.Alpha, defaultThumbnail, null, null, null, null);
            }

            if (material != null)
            {
                var materialsMap = entity.FindComponent<MaterialsMap>(isExactType: true);

                // Lighting is turned off so the image shows at its own brightness, and clamped
                // sampling keeps edge texels from wrapping around.
                material.LightingEnabled = false;
                material.SamplerMode = AddressMode.LinearClamp;
                // The material path cloned from the template is cleared, and the new material
                // instance is assigned in its place.
                materialsMap.DefaultMaterialPath = null;
                materialsMap.DefaultMaterial = material;
            }
        }

        private void AddResourceType(Entity entity, Resource resource)
        {
            // Finds the template's type child and gives its map an icon that tells images from
            // videos.
            var materialsMap = entity.FindChild(TypeElementName).FindComponent<MaterialsMap>(isExactType: true);
            var asset = this.GetDefaultTypeTextureForType(resource.Type);

            var material = new StandardMaterial(layer: typeof(ListItemContentsLayer), path: asset)
            {
                LightingEnabled = false
            };
            material.SamplerMode = AddressMode.LinearClamp;

            materialsMap.DefaultMaterialPath = null;
            materialsMap.DefaultMaterial = material;
        }

        private void AddResourceFormat(Entity entity, Resource resource)
        {
            // Works like the type icon, but the icon reflects eye count: one-eye resources get the
            // 2D icon and two-eye resources the 3D icon.
            var materialsMap = entity.FindChild(FormatElementName).FindComponent<MaterialsMap>(isExactType: true);
            var asset = this.GetDefaultFormatTextureForType(resource.Type);

            var material = new StandardMaterial(layer: typeof(ListItemContentsLayer), path: asset)
            {
                LightingEnabled = false
            };
            material.SamplerMode = AddressMode.LinearClamp;

            materialsMap.DefaultMaterialPath = null;
            materialsMap.DefaultMaterial = material;
        }

        private void AddResourceName(Entity entity, Resource resource, int position)
        {
            // Removes the cloned title child, so items carry no title element.
            entity.RemoveChild(TitleElementName);
        }

        /// <summary>
        /// Image and video types map to placeholder pictures; other types leave the result empty.
        /// </summary>
        private string GetDefaultThumbnailForType(ResourceType type)
        {
            var result = string.Empty;
            switch (type)
            {
                case ResourceType.EquirectangularOneEyeImage:
                case ResourceType.EquirectangularTwoEyesImage:
                    result = "Content/Assets/bg_placeholder_photo.png";
                    break;
                case ResourceType.EquirectangularOneEyeVideo:
                case ResourceType.EquirectangularTwoEyesVideo:
                    result = "Content/Assets/bg_placeholder_video.png";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Picks the photo icon for either image type and the video icon for either video type.
        /// </summary>
        private string GetDefaultTypeTextureForType(ResourceType type)
        {
            var result = string.Empty;
            switch (type)
            {
                case ResourceType.EquirectangularOneEyeImage:
                case ResourceType.EquirectangularTwoEyesImage:
                    result = "Content/Assets/ic_photo.png";
                    break;
                case ResourceType.EquirectangularOneEyeVideo:
                case ResourceType.EquirectangularTwoEyesVideo:
                    result = "Content/Assets/ic_video.png";
                    break;
            }

            return result;
        }

        private string GetDefaultFormatTextureForType(ResourceType type)
        {
            var result = string.Empty;
            switch (type)
            {
                case ResourceType.EquirectangularOneEyeImage:
                case ResourceType.EquirectangularOneEyeVideo:
                    result = "Content/Assets/ic_2D.png";
                    break;
                case ResourceType.EquirectangularTwoEyesImage:
                case ResourceType.EquirectangularTwoEyesVideo:
                    result = "Content/Assets/ic_3D.png";
                    break;
            }

            return result;
        }
    }
}
