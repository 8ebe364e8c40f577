/*
 * Extension helpers for Wave Engine entities: clearing children, finding or adding components,
 * cloning through serialization and setting opacity. SetOpacity tries three private setters in a
 * fixed order and stops at the first one that finds a matching component. It then repeats on every
 * child, so a whole subtree fades together. The component lookups differ only in how they call
 * FindComponent and what they return when nothing matches.
 */
using System;
using System.IO;
using System.Linq;
using RalriBex.Vr.Components;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services.Serialize;
using WaveEngine.Materials;

namespace RalriBex.Vr.Extensions
{
    public static class EntityExtensions
    {
        public static void ClearChildren(this Entity entity)
        {
            // Names are copied to an array first because removing a child while enumerating
            // ChildEntities would change the collection being walked.
            foreach (var child in entity.ChildEntities.Select(x => x.Name).ToArray())
            {
                entity.RemoveChild(child);
            }
        }

        /// <summary>
        /// OfType matches any component assignable to TBase, interfaces included, and yields
        /// default (null for reference types) when none matches.
        /// </summary>
        public static TBase FindComponentAssignableFrom<TBase>(this Entity entity)
        {
            return entity.Components.OfType<TBase>().FirstOrDefault();
        }

        public static TComponent FindOrCreateComponent<TComponent>(this Entity entity, TComponent component)
            where TComponent : Component
        {
            var existingComponent = entity.FindComponent<TComponent>();
            // The passed instance is added only when no component of that type exists; otherwise
            // it is dropped and the existing one is returned.
            if (existingComponent == null)
            {
                entity.AddComponent(component);
                existingComponent = component;
            }

            return existingComponent;
        }

        public static Entity DeepClone(this Entity entity, string name)
        {
            Entity result = null;
            // Cloning is a serialize and deserialize round trip through memory, so the copy is
            // built from freshly deserialized objects rather than references to the source.
            var serializer = SerializerFactory.GetSerializer<Entity>();
            using (var memStream = new MemoryStream())
            {
                serializer.Serialize(memStream, entity);
                memStream.Seek(0, SeekOrigin.Begin);
                result = serializer.Deserialize(memStream) as Entity;
            }

            result.Name = name;
            return result;
        }

        public static void SetOpacity(this Entity entity, float opacity, bool inDepth = true)
        {
            // FirstOrDefault stops at the first setter returning true, so an entity with a
            // StandardMaterial default never has its billboard or sprite alpha set; the returned
            // setter is not used.
            new Func<Entity, float, bool>[]
            {
                TrySetOpacityForMaterialsMap,
                TrySetOpacityForBillboard,
                TrySetOpacityForSprite,
            }.FirstOrDefault(c => c.Invoke(entity, opacity));

            if (inDepth)
            {
                foreach (var child in entity.ChildEntities)
                {
                    // Children are called with the default inDepth of true, so the opacity reaches
                    // every descendant.
                    child.SetOpacity(opacity);
                }
            }
        }

        public static bool TryGetComponent<TComponent>(this Entity entity, out TComponent component)
            where TComponent : Component
        {
            component = entity.FindComponent<TComponent>(false);
            return component != null;
        }

        public static bool HasComponent<TComponent>(this Entity entity)
            where TComponent : Component
        {
            return entity.FindComponent<TComponent>(false) != null;
        }

        private static bool TrySetOpacityForMaterialsMap(Entity entity, float opacity)
        {
            bool result = false;

            var materialsMap = entity.FindComponent<MaterialsMap>();
            if (materialsMap != null)
            {
                // Only a StandardMaterial default material is changed; any other material returns
                // false so the billboard and sprite setters are tried next.
                var stdMaterial = materialsMap.DefaultMaterial as StandardMaterial;
                if (stdMaterial != null)
                {
                    stdMaterial.Alpha = opacity;
                    result = true;
                }
            }

            return result;
        }

        private static bool TrySetOpacityForBillboard(Entity entity, float opacity)
        {
            var billboardComponent = entity.FindComponent<Components.BillboardAlphaBehavior>();
            if (billboardComponent != null)
            {
                billboardComponent.Alpha = opacity;
            }

            return billboardComponent != null;
        }

        private static bool TrySetOpacityForSprite(Entity entity, float opacity)
        {
            var spriteComponent = entity.FindComponent<Components.SpriteAlphaBehavior>();
            if (spriteComponent != null)
            {
                spriteComponent.Alpha = opacity;
            }

            return spriteComponent != null;
        }
    }
}
