/*
 * Base for behaviors that defer their setup until the second update after initialization, then run
 * it once through InitializeChildren. Initialize clears both flags, so re-initializing runs the
 * setup again. Update is sealed, so subclasses cannot add per-frame logic here.
 */
using System;
using System.Runtime.Serialization;
using WaveEngine.Framework;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Graphics;
using WaveEngine.Materials;
using WaveEngine.Framework.Services;
using WaveEngine.Components.UI;
using WaveEngine.Framework.UI;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace RalriBex.Vr.Components.Common
{
    [DataContract]
    public abstract class EditorIndependentComponent : Behavior
    {
        private bool alreadyUpdated;
        private bool alreadyInitialized;

        public EditorIndependentComponent()
            : this("EditorIndependentComponent")
        {
        }

        public EditorIndependentComponent(string name)
            : base(name)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.alreadyUpdated = false;
            this.alreadyInitialized = false;
        }

        protected override sealed void Update(TimeSpan gameTime)
        {
            // The first update after Initialize is skipped entirely; InitializeChildren runs on
            // the second.
            if (!this.alreadyUpdated)
            {
                this.alreadyUpdated = true;
                return;
            }

            // This flag keeps InitializeChildren to a single call; every later update does
            // nothing.
            if (!this.alreadyInitialized)
            {
                this.alreadyInitialized = true;
                this.InitializeChildren();
            }
        }

        protected abstract void InitializeChildren();
    }
}
