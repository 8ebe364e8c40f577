/*
 * A two-state 2D button that shows its own entity when On and a child named offEntity when Off,
 * flipping between them on tap. Tapped comes from the base button. When a ToggleRequest handler is
 * attached, a tap only proposes the new state, and nothing changes until ToggleTo is called.
 */
using RalriBex.Vr.Extensions;
using WaveEngine.Framework;
using System;
using System.Runtime.Serialization;
using WaveEngine.Framework.Graphics;
using WaveEngine.Common.Math;

namespace RalriBex.Vr.Components.UI.Buttons
{
	[DataContract]
    public class ToggleButton2dComponent : Button2dComponent
    {
        private const string OffEntityName = "offEntity";
        private Entity offEntity;
        private ToggleStatus currentStatus;

		[DataMember]
		public ToggleStatus DefaultStatus { get; set; }

        public event EventHandler<ToggleStatus> ToggleRequest;

        public ToggleButton2dComponent() : this("ToggleButton2dComponent") { }

        public ToggleButton2dComponent(string name) : base(name) { }

		public void ToggleTo(ToggleStatus status)
		{
			UpdateToggle(status);
		}

		protected override void Initialize()
		{
			base.Initialize();

            // Reuses an existing child named offEntity, or creates one holding a plain
            // Button2dComponent.
            offEntity = Owner.FindChild(OffEntityName) ?? CreateButtonEntity(OffEntityName, Owner);

			Tapped += OnEntityTapped;

			currentStatus = DefaultStatus;
			UpdateToggle(DefaultStatus);
		}

        private Entity CreateButtonEntity(string name, Entity parent)
        {
            var entity = new Entity(name)
                .AddComponent(new Button2dComponent());

            parent.AddChild(entity);
            return entity;
        }

        private void UpdateToggle (ToggleStatus status)
		{
            // The entity matching the state gets opacity 1 and the other gets 0; for example, Off
            // gives the owner 0 and offEntity 1.
            Owner.SetOpacity(status == ToggleStatus.On ? 1 : 0);
            offEntity.SetOpacity(status == ToggleStatus.Off ? 1 : 0);

			currentStatus = status;
		}

		private void OnEntityTapped(object sender, EventArgs e)
		{
			var eventToTreat = ToggleRequest;
            var toggleStatus = currentStatus == ToggleStatus.On ? ToggleStatus.Off : ToggleStatus.On;

			if (eventToTreat != null)
				eventToTreat(this, toggleStatus);
			else
				ToggleTo(toggleStatus);
		}        
    }
}
