// Stand-in for Wave Engine 2.x (not served by any registry): an entity, its components and its
// children. The app's async code reaches entities from pool threads while a host updates frames, so
// the lists are read through snapshots.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WaveEngine.Framework
{
    public class Entity
    {
        private readonly List<Component> components = new List<Component>();
        private readonly List<Entity> children = new List<Entity>();
        private bool isInitialized;

        public Entity(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }

        public string Tag { get; set; }

        public Scene Scene { get; private set; }

        /// <summary>
        /// An entity is active only while it and all its ancestors are; the setter sets its own flag.
        /// Behaviours update only on active entities.
        /// </summary>
        public bool IsActive
        {
            get { return this.OwnIsActive && (this.Parent == null || this.Parent.IsActive); }
            set { this.OwnIsActive = value; }
        }

        /// <summary>
        /// Visible only while it and all its ancestors are; the setter sets its own flag.
        /// </summary>
        public bool IsVisible
        {
            get { return this.OwnIsVisible && (this.Parent == null || this.Parent.IsVisible); }
            set { this.OwnIsVisible = value; }
        }

        /// <summary>
        /// Active and visible together.
        /// </summary>
        public bool Enabled
        {
            get { return this.IsActive && this.IsVisible; }
            set { this.IsActive = this.IsVisible = value; }
        }

        public IEnumerable<Component> Components
        {
            get
            {
                lock (this.components)
                {
                    return this.components.ToArray();
                }
            }
        }

        public IEnumerable<Entity> ChildEntities
        {
            get
            {
                lock (this.children)
                {
                    return this.children.ToArray();
                }
            }
        }

        internal Entity Parent { get; private set; }

        internal bool OwnIsActive { get; set; } = true;

        internal bool OwnIsVisible { get; set; } = true;

        /// <summary>
        /// On an entity already initialised in a scene the component is initialised at once.
        /// </summary>
        public Entity AddComponent(Component component)
        {
            component.Owner = this;
            lock (this.components)
            {
                this.components.Add(component);
            }

            if (this.isInitialized)
            {
                component.InitializeOnce();
            }

            return this;
        }

        /// <summary>
        /// The first component of exactly type T, or with isExactType false the first one that is a
        /// T; null when there is none.
        /// </summary>
        public T FindComponent<T>(bool isExactType = true)
            where T : Component
        {
            return (T)this.FindComponent(typeof(T), isExactType);
        }

        public void RemoveComponent<T>()
            where T : Component
        {
            lock (this.components)
            {
                var component = this.components.FirstOrDefault(c => c.GetType() == typeof(T));
                if (component != null)
                {
                    this.components.Remove(component);
                }
            }
        }

        public Entity AddChild(Entity child)
        {
            child.Parent = this;
            lock (this.children)
            {
                this.children.Add(child);
            }

            if (this.Scene != null)
            {
                child.SetScene(this.Scene);
            }

            if (this.isInitialized)
            {
                child.Initialize();
            }

            return this;
        }

        public void RemoveChild(string name)
        {
            lock (this.children)
            {
                var child = this.children.FirstOrDefault(c => c.Name == name);
                if (child != null)
                {
                    this.children.Remove(child);
                    child.Parent = null;
                }
            }
        }

        public Entity FindChild(string name)
        {
            return this.ChildEntities.FirstOrDefault(c => c.Name == name);
        }

        /// <summary>
        /// Descendants at any depth that carry the tag.
        /// </summary>
        public IEnumerable<Entity> FindAllChildrenByTag(string tag)
        {
            return this.SelfAndDescendants().Skip(1).Where(e => e.Tag == tag);
        }

        internal Component FindComponent(Type type, bool isExactType)
        {
            return this.Components.FirstOrDefault(c => isExactType ? c.GetType() == type : type.IsInstanceOfType(c));
        }

        internal IEnumerable<Entity> SelfAndDescendants()
        {
            return new[] { this }.Concat(this.ChildEntities.SelectMany(c => c.SelfAndDescendants()));
        }

        internal void SetScene(Scene scene)
        {
            this.Scene = scene;
            foreach (var child in this.ChildEntities)
            {
                child.SetScene(scene);
            }
        }

        /// <summary>
        /// Runs once the entity is in an initialised scene: its components, then its children.
        /// </summary>
        internal void Initialize()
        {
            if (this.isInitialized)
            {
                return;
            }

            this.isInitialized = true;
            foreach (var component in this.Components)
            {
                component.InitializeOnce();
            }

            foreach (var child in this.ChildEntities)
            {
                child.Initialize();
            }
        }

        internal void Update(TimeSpan gameTime)
        {
            foreach (var component in this.Components)
            {
                if (this.OwnIsActive && component is Behavior behavior && behavior.IsActive && behavior.IsInitialized)
                {
                    behavior.UpdateBehavior(gameTime);
                }
            }

            foreach (var child in this.ChildEntities)
            {
                if (this.OwnIsActive)
                {
                    child.Update(gameTime);
                }
            }
        }
    }
}
