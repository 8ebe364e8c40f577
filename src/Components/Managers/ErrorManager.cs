/*
 * Shows or hides a separate error entity, found by the path in ErrorEntity, and sets the texture
 * of that entity's Billboard to match the exception being reported. IsErrorVisible reads and
 * writes the entity's visible and active flags together.
 */
using System;
using System.Runtime.Serialization;
using RalriBex.Vr.Exceptions;
using RalriBex.Vr.Extensions;
using WaveEngine.Common.Attributes;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Framework;

namespace RalriBex.Vr.Components.Managers
{
    [DataContract]
    public class ErrorManager : Component
    {
        [DataMember]
        [RenderPropertyAsEntity]
        public string ErrorEntity { get; set; }

        [IgnoreDataMember]
        public bool IsErrorVisible
        {
            // Reports visible only when the found entity is both visible and active; a null path
            // counts as hidden.
            get 
            {
                if (ErrorEntity != null)
                {
                    Entity loader = EntityManager.Find(ErrorEntity);
                    return loader.IsVisible && loader.IsActive;
                }
                else return false;
            }

            set 
            {
                if (ErrorEntity != null)
                {
                    Entity loader = EntityManager.Find(ErrorEntity);
                    // Visibility and activity are set together so the getter reads back the value
                    // just written.
                    loader.IsActive = loader.IsVisible = value;
                }
            }
        }

        public ErrorManager() : base("ErrorManager") { }

        public void SetErrorMessageFromException(Exception e) 
        {
            string errorSpritePath = @"Content/Assets/errorSprite.png";

            // Memory exceptions get their own sprite; every other exception keeps the generic one.
            if (e is NotEnoughMemoryException)
            {
                errorSpritePath = @"Content/Assets/memoryErrorSprite.png";
            }
            Billboard errorScreen = EntityManager.Find(ErrorEntity).FindComponent<Billboard>();
            if (errorScreen != null)
            {
                errorScreen.TexturePath = errorSpritePath;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
        }
    }
}
