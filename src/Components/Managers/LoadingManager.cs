/*
 * Shows or hides a loading indicator entity found by the path in LoaderEntity, with IsLoading
 * reading and writing the entity's visible and active flags together.
 */
using System.Runtime.Serialization;
using RalriBex.Vr.Extensions;
using WaveEngine.Common.Attributes;
using WaveEngine.Framework;

namespace RalriBex.Vr.Components.Managers
{
    [DataContract]
    public class LoadingManager : Component
    {
        [DataMember]
        [RenderPropertyAsEntity]
        public string LoaderEntity { get; set; }

        [IgnoreDataMember]
        public bool IsLoading
        {
            // Reports loading only when the entity is both visible and active; a null path means
            // not loading.
            get 
            {
                if (LoaderEntity != null)
                {
                    Entity loader = EntityManager.Find(LoaderEntity);
                    return loader.IsVisible && loader.IsActive;
                }
                else return false;
            }

            set 
            {
                if (LoaderEntity != null)
                {
                    Entity loader = EntityManager.Find(LoaderEntity);
                    // A path that finds no entity makes the setter do nothing.
                    if (loader != null) loader.IsActive = loader.IsVisible = value;
                }
            }
        }

        public LoadingManager() : base("LoadingManager") { }

        protected override void Initialize()
        {
            base.Initialize();
        }
    }
}
