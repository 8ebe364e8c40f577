// Stand-in for Wave Engine 2.x (not served by any registry): components and behaviours with their
// life cycle. DefaultValues runs at construction; once the owner is in an initialised scene the
// [RequiredComponent] fields are filled from the owner (their own components first) and Initialize
// runs once; a behaviour's Update runs every frame while it and its entity are active.
using System;
using System.Reflection;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework
{
    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredComponentAttribute : Attribute
    {
        /// <summary>
        /// With isExactType false a component of a subclass of the field's type also fills it.
        /// </summary>
        public RequiredComponentAttribute(bool isExactType = true)
        {
            this.IsExactType = isExactType;
        }

        public bool IsExactType { get; }
    }

    public abstract class Component
    {
        protected Component()
            : this(null)
        {
        }

        protected Component(string name)
        {
            this.Name = name ?? this.GetType().Name;
            this.DefaultValues();
        }

        public string Name { get; set; }

        public Entity Owner { get; internal set; }

        public EntityManager EntityManager => this.Owner?.Scene?.EntityManager;

        public RenderManager RenderManager => this.Owner?.Scene?.RenderManager;

        public AssetsContainer Assets => this.Owner?.Scene?.Assets;

        internal bool IsInitialized { get; private set; }

        /// <summary>
        /// A copy of the component's values, on the same owner.
        /// </summary>
        public Component Clone()
        {
            return (Component)this.MemberwiseClone();
        }

        protected virtual void DefaultValues()
        {
        }

        protected virtual void Initialize()
        {
        }

        internal void InitializeOnce()
        {
            if (this.IsInitialized)
            {
                return;
            }

            this.IsInitialized = true;
            for (var type = this.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var required = field.GetCustomAttribute<RequiredComponentAttribute>();
                    if (required != null)
                    {
                        var component = this.Owner.FindComponent(field.FieldType, required.IsExactType);
                        field.SetValue(this, component);
                        component?.InitializeOnce();
                    }
                }
            }

            this.Initialize();
        }
    }

    public abstract class Behavior : Component
    {
        protected Behavior()
        {
        }

        protected Behavior(string name)
            : base(name)
        {
        }

        public bool IsActive { get; set; } = true;

        protected abstract void Update(TimeSpan gameTime);

        internal void UpdateBehavior(TimeSpan gameTime)
        {
            this.Update(gameTime);
        }
    }
}
