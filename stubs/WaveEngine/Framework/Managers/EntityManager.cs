// Stand-in for Wave Engine 2.x (not served by any registry): a scene's entities, found by name,
// path ("parent.child") or tag.
using System.Collections.Generic;
using System.Linq;

namespace WaveEngine.Framework.Managers
{
    public class EntityManager
    {
        private readonly Scene scene;
        private readonly List<Entity> entities = new List<Entity>();

        internal EntityManager(Scene scene)
        {
            this.scene = scene;
        }

        /// <summary>
        /// Every entity of the scene, children included.
        /// </summary>
        public IEnumerable<Entity> AllEntities => this.TopEntities.SelectMany(e => e.SelfAndDescendants());

        internal Entity[] TopEntities
        {
            get
            {
                lock (this.entities)
                {
                    return this.entities.ToArray();
                }
            }
        }

        /// <summary>
        /// Once the scene is initialised an added entity is initialised at once; before that, with
        /// the scene.
        /// </summary>
        public void Add(Entity entity)
        {
            lock (this.entities)
            {
                this.entities.Add(entity);
            }

            entity.SetScene(this.scene);
            if (this.scene.IsInitialized)
            {
                entity.Initialize();
            }
        }

        /// <summary>
        /// Null when no entity has that path.
        /// </summary>
        public Entity Find(string entityPath)
        {
            if (entityPath == null)
            {
                return null;
            }

            var names = entityPath.Split('.');
            var entity = this.TopEntities.FirstOrDefault(e => e.Name == names[0]);
            for (int i = 1; i < names.Length && entity != null; i++)
            {
                entity = entity.FindChild(names[i]);
            }

            return entity;
        }

        public IEnumerable<Entity> FindAllByTag(string tag)
        {
            return this.AllEntities.Where(e => e.Tag == tag);
        }
    }
}
