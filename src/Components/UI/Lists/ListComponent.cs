/*
 * Lays out one page of item entities as a vertical column in front of the owner and adds previous
 * and next arrow indicators above and below it. It reacts to the ICollisionTarget callbacks. Items
 * come from an IPageProvider component on the same owner, and page changes play through an
 * IPageTransition component. LoadPage chains the transition's enter action, the page swap, its
 * exit action and the CandidatesReady event. During the swap, UiElements is rebuilt from the items
 * plus each indicator's collider child, and itemTransforms records every element's rest transform.
 * The collision handlers use those rest transforms to push a focused element toward the camera and
 * later put it back.
 */
namespace RalriBex.Vr.Components.UI.Lists
{
    using RalriBex.Vr.Components.Common;
    using RalriBex.Vr.Components.Interactions;
    using RalriBex.Vr.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using WaveEngine.Common.Attributes;
    using WaveEngine.Common.Math;
    using WaveEngine.Components.Cameras3D;
    using WaveEngine.Components.GameActions;
    using WaveEngine.Components.Graphics3D;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Animation;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Framework.Physics3D;
    using WaveEngine.Framework.Services;
    using WaveEngine.Materials;

    [DataContract]
    public class ListComponent : Component, ICollisionTarget
    {
        #region Constants

        /// <summary>
        /// Opacity for elements without focus and for the focused one, applied through SetOpacity.
        /// </summary>
        private const float AlphaForUnselected = 0.5f;
        private const float AlphaForSelected = 1f;
        /// <summary>
        /// Distance a focused item or indicator is pushed from its rest position, along the unit
        /// vector pointing from the element to the camera.
        /// </summary>
        private const float ToFrontDistanceForItems = 0.5f;
        private const float ToFrontDistanceForIndicators = 0.8f;

        /// <summary>
        /// Tags decide how a colliding entity is handled. The two indicator tags map a collider
        /// back to its indicator and page step. ItemEntityTag marks selectable items and is also
        /// how ClearPage finds the items to remove.
        /// </summary>
        public const string PreviousEntityTag = "PreviousEntity";
        public const string NextEntityTag = "NextEntity";
        public const string ItemEntityTag = "ItemEntity";

        #endregion

        #region Fields

        /// <summary>
        /// Resolved once in Initialize from CameraTransformEntityPath; CollisionStarted reads its
        /// position, so that path must name an entity with a Transform3D.
        /// </summary>
        private Transform3D cameraTransform;

        private int pageSize;
        
        private float pageIndicatorsDistance;

        /// <summary>
        /// Created by the first Load and kept across pages; only their Enabled state changes per
        /// page.
        /// </summary>
        private Entity previousPageEntity;
        private Entity nextPageEntity;
        /// <summary>
        /// Rest transforms keyed by item entity or by indicator entity, never by the indicator's
        /// collider child. The map is rebuilt on every page load, and all three collision handlers
        /// index it directly.
        /// </summary>
        private Dictionary<Entity, Transform3D> itemTransforms;

        [RequiredComponent]
        protected AnimationUI animationUI;

        #endregion

        #region Properties

        [DataMember]
        public int PageSize
        {
            get { return this.pageSize; }
            set { this.pageSize = value; }
        }

        [DataMember]
        public float PageIndicatorsDistance
        {
            get { return this.pageIndicatorsDistance; }
            set { this.pageIndicatorsDistance = value; }
        }

        [DataMember]
        [RenderPropertyAsAsset(AssetType.Texture)]
        public string PreviousPageTexture { get; set; }

        [DataMember]
        [RenderPropertyAsAsset(AssetType.Texture)]
        public string NextPageTexture { get; set; }

        [DataMember]
        [RenderPropertyAsEntity]
        public string CameraTransformEntityPath { get; set; }

        /// <summary>
        /// Holds the current page items plus the two indicator collider children. It starts as an
        /// empty array and is replaced, not mutated, on each page load.
        /// </summary>
        [DontRenderProperty]
        public Entity[] UiElements { get; private set; }

        public Entity[] CollisionCandidates => this.UiElements;

        /// <summary>
        /// Looked up on the owner at every access, so the provider must be present whenever a page
        /// is loaded or confirmed.
        /// </summary>
        protected IPageProvider PageProvider => this.Owner.FindComponentAssignableFrom<IPageProvider>();

        protected IPageTransition PageTransition => this.Owner.FindComponentAssignableFrom<IPageTransition>();

        #endregion

        #region Events

        public event EventHandler Focused;
        public event EventHandler Unfocused;
        public event EventHandler PageLoaded;
        public event EventHandler CandidatesReady;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        #endregion

        #region Initialization/Uninitilization methods

        public ListComponent() : base(nameof(ListComponent))
        {
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();
            // PageSize drives layout spacing and indicator placement only; the items actually
            // shown come from the provider's GetPageItems.
            this.PageSize = 4;
            this.PageIndicatorsDistance = 0.4f;

            this.UiElements = new Entity[0];
            this.itemTransforms = new Dictionary<Entity, Transform3D>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.cameraTransform = this.EntityManager.Find(this.CameraTransformEntityPath).FindComponent<Transform3D>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add the indicators indicating that a new page is avaible.
        /// </summary>
        /// <param name="isUp">Whether the arrow is up or down.</param>
        private Entity AddPageIndicatorsAux(string name, string tag, bool isUp)
        {
            // The indicator sits above the column (isUp) or below it, at z -1. With PageSize 4 and
            // PageIndicatorsDistance 0.4, its Y is ±(2 + 2) = ±4, well outside the outermost items
            // at ±1.5.
            var arrowEntity = new Entity(name) { Tag = tag }
                .AddComponent(new Transform3D()
                {
                    LocalScale = new Vector3(0.25f),
                    LocalPosition = new Vector3(0f, (isUp ? 1f : -1f) * (PageSize / 2f + PageIndicatorsDistance * 5f), -1f)
                })
                .AddComponent(new Model("Content/Assets/planeCenter.fbx"))
                .AddComponent(new ModelRenderer());

            var material = new MaterialsMap();
            // The previous-page texture goes on the upper arrow and the next-page texture on the
            // lower one, drawn in the alpha layer without lighting.
            material.DefaultMaterial = new StandardMaterial(DefaultLayers.Alpha)
            {
                DiffusePath = isUp ? this.PreviousPageTexture : this.NextPageTexture,
                LightingEnabled = false,
                SamplerMode = WaveEngine.Common.Graphics.AddressMode.LinearClamp,
            };

            var indicatorEntity = arrowEntity.AddComponent(material);

            // The collider child carries the same tag as the arrow, so
            // ReplaceEntityByIndicatorIfNecessary can map a hit on it back to the indicator.
            var collider = new Entity($"Collider for {name}") { Tag = tag }
                .AddComponent(new Transform3D() { LocalScale = new WaveEngine.Common.Math.Vector3(4, 1, 4) }) // it shouldn't occupy space but it has to play well with collisions
                .AddComponent(Model.CreateCube(1))
                .AddComponent(new SphereCollider3D());
            indicatorEntity.AddChild(collider); // WaveEngine doesn't allow us to create a valid collider inside a mesh with the scale we need

            this.Owner.AddChild(indicatorEntity);

            return indicatorEntity;
        }

        public void CollisionStarted(Entity[] collidingEntities)
        {
            // We currently support only one element
            var firstColliding = collidingEntities.FirstOrDefault();

            // Focused is raised even when the array is empty. Every other candidate is reset
            // through CollisionCancelled, compared by Name, so item names on a page need to
            // differ.
            if (firstColliding != null)
            {
                var entity = this.ReplaceEntityByIndicatorIfNecessary(firstColliding);
                var transform = entity.FindComponent<Transform3D>();

                // Move the element to the front
                var moveVector = cameraTransform.Position - transform.Position;
                moveVector.Normalize();
                // The offset is added to the stored rest position, not the current one, so
                // repeated CollisionStarted calls for the same element don't accumulate the push.
                var originTransform = this.itemTransforms[entity];
                var tag = entity.Tag;
                if (tag == PreviousEntityTag || tag == NextEntityTag)
                {
                    transform.Position = originTransform.Position + (moveVector * ToFrontDistanceForIndicators);
                }
                else
                {
                    transform.Position = originTransform.Position + (moveVector * ToFrontDistanceForItems);
                }
                entity.SetOpacity(AlphaForSelected);

                this.CollisionCancelled(this.CollisionCandidates.Where(c => c.Name != firstColliding.Name).ToArray());
            }

            this.Focused?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Restores position, orientation and rotation from the stored rest transform and dims each
        /// entity. Indicator colliders are resolved to their indicator first, because only
        /// indicators are keys in itemTransforms.
        /// </summary>
        public void CollisionCancelled(Entity[] collidingEntities)
        {
            foreach (var entity in collidingEntities)
            {
                var effectiveEntity = this.ReplaceEntityByIndicatorIfNecessary(entity);
                var transform = effectiveEntity.FindComponent<Transform3D>();
                var originTransform = this.itemTransforms[effectiveEntity];
                transform.Position = originTransform.Position;
                transform.Orientation = originTransform.Orientation;
                transform.Rotation = originTransform.Rotation;

                effectiveEntity.SetOpacity(AlphaForUnselected);
            }
        }

        /// <summary>
        /// Previous and next move the provider's CurrentPage by one and load that page. Items raise
        /// ItemSelected with their attached data, and entities with any other tag are ignored.
        /// </summary>
        public void CollisionConfirmed(Entity[] collidingEntities)
        {
            // We currently support only one element
            var firstColliding = collidingEntities.FirstOrDefault();

            if (firstColliding != null)
            {
                firstColliding = this.ReplaceEntityByIndicatorIfNecessary(firstColliding);
                switch (firstColliding.Tag)
                {
                    case PreviousEntityTag:
                        this.LoadPage(this.PageProvider.CurrentPage - 1);
                        break;
                    case NextEntityTag:
                        this.LoadPage(this.PageProvider.CurrentPage + 1);
                        break;
                    case ItemEntityTag:
                        this.RaiseItemSelected(firstColliding);
                        break;
                }
            }
        }

        public void NoCollisionDetected()
        {
            this.Unfocused?.Invoke(this, new EventArgs());
        }

        private void RaiseItemSelected(Entity firstColliding)
        {
            // Items without an AttachedDataComponent still get focus visuals but raise no
            // ItemSelected.
            var attached = firstColliding.FindComponent<AttachedDataComponent>();
            if (attached == null)
            {
                return;
            }

            this.ItemSelected?.Invoke(this, new ItemSelectedEventArgs(attached.Data));
        }

        /// <summary>
        /// Public entry point. The first call creates the indicators, which StartPageElementsLoad
        /// needs before it can build UiElements and rest transforms.
        /// </summary>
        public void Load(int page = 0)
        {
            this.AddPageIndicatorsIfNotLoaded();
            this.LoadPage(page);
        }

        private void LoadPage(int page)
        {
            // Marks the transition as running until its enter action completes in
            // EnterPageActionCompleted.
            this.PageTransition.IsActive = true;

            var startLoading = this.PageTransition.EnterPageAction();
            // The steps run in this order: enter transition, swap the page content, exit
            // transition, then announce CandidatesReady.
            var startLoadingAndExitOldPage = startLoading.ContinueWithAction(() => this.StartPageElementsLoad(page)).ContinueWith(this.PageTransition.ExitPageAction);
            var load = startLoadingAndExitOldPage.ContinueWithAction(() => this.EndPageElementsLoad(page));

            load.Run();

            startLoading.Completed += this.EnterPageActionCompleted;
        }

        private void EnterPageActionCompleted(IGameAction action)
        {
            // The handler removes its own subscription, so each LoadPage call attaches it and
            // detaches it once.
            action.Completed -= this.EnterPageActionCompleted;
            this.PageTransition.IsActive = false;

            // After the enter phase every candidate starts dimmed; only CollisionStarted brightens
            // one again.
            foreach (Entity e in this.CollisionCandidates)
            {
                e.SetOpacity(AlphaForUnselected);
            }

            this.PageLoaded?.Invoke(this, new EventArgs());
        }

        private void AddPageIndicatorsIfNotLoaded()
        {
            if (this.previousPageEntity == null)
            {
                this.previousPageEntity = this.AddPageIndicatorsAux("PreviousPageIndicator", ListComponent.PreviousEntityTag, true);
                this.previousPageEntity.IsVisible = false;
            }

            if (this.nextPageEntity == null)
            {
                this.nextPageEntity = this.AddPageIndicatorsAux("NextPageIndicator", ListComponent.NextEntityTag, false);
                this.nextPageEntity.IsVisible = false;
            }
        }

        private void StartPageElementsLoad(int page)
        {
            // PageLoaded is raised here, before the old items are cleared, and again from
            // EnterPageActionCompleted.
            this.PageLoaded?.Invoke(this, new EventArgs());
            this.ClearPage();
            // Setting CurrentPage before GetPageItems is what makes the provider return the
            // requested page.
            this.PageProvider.CurrentPage = page;
            var pageItems = this.PageProvider.GetPageItems();
            for (int i = 0; i < pageItems.Length; i++)
            {
                Entity entity = pageItems[i];
                // Retagging every provided entity lets ClearPage remove it on the next load and
                // lets CollisionConfirmed treat it as an item.
                entity.Tag = ItemEntityTag;

                this.UpdateItemEntity(entity, i);
                this.Owner.AddChild(entity);
            }

            // ElementAt(0) is the collider child added in AddPageIndicatorsAux; Union also drops
            // any duplicate entity.
            this.UiElements = pageItems
                                .Union(new Entity[] {
                                    this.previousPageEntity.ChildEntities.ElementAt(0), 
                                    this.nextPageEntity.ChildEntities.ElementAt(0),
                                    })
                                .ToArray();

            this.UpdateSourcePositions();
            // Indicators are disabled rather than removed when there is no page in that direction.
            this.previousPageEntity.Enabled = this.PageProvider.HasPreviousPage;
            this.nextPageEntity.Enabled = this.PageProvider.HasNextPage;
        }

        /// <summary>
        /// The first time, the indicators have no stored rest transform, so clones of their current
        /// transforms are taken. Afterwards the previously stored ones are kept, so an indicator
        /// that is pushed forward during a page change keeps its real rest position. Item
        /// transforms are read fresh from the just-positioned items.
        /// </summary>
        private void UpdateSourcePositions()
        {
            Transform3D previousTransform, nextTransform;
            if (this.itemTransforms.Any())
            {
                previousTransform = this.itemTransforms[this.previousPageEntity];
                nextTransform = this.itemTransforms[this.nextPageEntity];
            }
            else
            {
                previousTransform = this.previousPageEntity.FindComponent<Transform3D>().Clone() as Transform3D;
                nextTransform = this.nextPageEntity.FindComponent<Transform3D>().Clone() as Transform3D;
            }

            // Drops the previous page's items; the indicator entries are re-added from the locals
            // saved above.
            this.itemTransforms.Clear();

            foreach (var entity in this.UiElements)
            {
                var state = this.ReplaceEntityByIndicatorIfNecessary(entity);

                switch (state.Tag)
                {
                    case NextEntityTag: this.itemTransforms.Add(this.nextPageEntity, nextTransform); break;
                    case PreviousEntityTag: this.itemTransforms.Add(this.previousPageEntity, previousTransform); break;
                    case ItemEntityTag:
                        var transform = state.FindComponent<Transform3D>();
                        this.itemTransforms.Add(state, transform.Clone() as Transform3D);
                        break;
                }
            }
        }

        private void EndPageElementsLoad(int page)
        {
            this.CandidatesReady?.Invoke(this, new EventArgs());
        }

        private void ClearPage()
        {
            // Only children tagged as items match, so the indicators survive. ToArray takes a
            // snapshot before any child is removed.
            var items = this.Owner.FindAllChildrenByTag(ListComponent.ItemEntityTag).ToArray();
            foreach (var entity in items)
            {
                entity.IsActive = false;
                this.Owner.RemoveChild(entity.Name);
            }
        }

        private void UpdateItemEntity(Entity entity, int position)
        {
            var transform = entity.FindComponent<Transform3D>();
            if (transform == null)
            {
                transform = new Transform3D();
                entity.AddComponent(transform);
            }

            // Position 0 is the top item; see GetListElementPositionVector for the spacing.
            transform.LocalPosition = this.GetListElementPositionVector(position);

            entity.AddComponent(new BoxCollider3D());
        }

        private Vector3 GetListElementPositionVector(int position)
        {
            // With PageSize 4, positions 0 to 3 get Y values 1.5, 0.5, -0.5 and -1.5, one unit
            // apart and centred on the owner.
            return new Vector3(0, PageSize / 2f - position - 0.5f, -1);
        }

        /// <summary>
        /// Null is returned unchanged. Indicator collider children, and the indicators themselves,
        /// map to the indicator entity that keys itemTransforms.
        /// </summary>
        private Entity ReplaceEntityByIndicatorIfNecessary(Entity entity)
        {
            if (entity == null)
            {
                return entity;
            }

            if (entity.Tag == ListComponent.PreviousEntityTag)
            {
                return this.previousPageEntity;
            }
            else if (entity.Tag == ListComponent.NextEntityTag)
            {
                return this.nextPageEntity;
            }
            else
            {
                return entity;
            }
        }

        #endregion
    }
}
