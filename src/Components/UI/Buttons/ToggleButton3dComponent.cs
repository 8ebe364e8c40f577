/*
 * A 3D button that toggles between two states by swapping its billboard texture: the texture
 * present at initialization for On, and OffStatusTexture for Off. A tap flips the state directly,
 * or, when ToggleRequest has a handler, only reports the proposed state for the handler to apply
 * through ToggleTo. Focus and Unfocus repeat the base scale animation but target
 * ToggleScaleFactorProperty, which is registered on this type.
 */
using System;
using System.Runtime.Serialization;
using RalriBex.Vr.Extensions;
using WaveEngine.Common.Attributes;
using WaveEngine.Components.GameActions;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Components.UI.Buttons
{
	[DataContract]
    public class ToggleButton3dComponent : Button3dComponent
    {
		public event EventHandler<ToggleStatus> ToggleRequest;
        /// <summary>
        /// Registered under the same name as the base property; its callback writes into the
        /// inherited ScaleFactor, which rescales the transform.
        /// </summary>
        public static DependencyProperty ToggleScaleFactorProperty =
            DependencyProperty.Register("ScaleFactor", typeof(float), typeof(ToggleButton3dComponent),
                new PropertyMetadata(ScaleFactorChanged));

        private ToggleStatus currentStatus;
        private string originalTexturePath;

		[DataMember]
		public ToggleStatus DefaultStatus { get; set; }

        [DataMember]
        [RenderPropertyAsAsset(AssetType.Texture)]
        public string OffStatusTexture { get; set; }

		public ToggleButton3dComponent() : this("ToggleButton3dComponent") { }

        public ToggleButton3dComponent(string name) : base(name) { }

        private static void ScaleFactorChanged(object sender, ref DependencyPropertyChangedEventArgs e)
        {
            var thisControl = sender as Button3dComponent;

            if (thisControl != null)
            {
                thisControl.ScaleFactor = (float)e.NewValue;
            }
        }

		public void ToggleTo(ToggleStatus status)
		{
			UpdateToggle(status);
		}

		protected override void Initialize()
		{
			base.Initialize();

            // Read after base.Initialize has found or added the Billboard, so the On texture is
            // whatever was authored on it.
            originalTexturePath = billboard.TexturePath;
			Tapped += OnEntityTapped;

			currentStatus = DefaultStatus;
			UpdateToggle(DefaultStatus);
		}

        protected override void Focus()
        {
            CancelPreviousAnimation();

            var animation = new SingleAnimation(ScaleFactor, 1.4f, 0.3f);
            // Uses the same 1.4 target over 0.3 as the base, but drives this type's property.
            var action = GameActionFactory.CreateSingleAnimationGameAction(Owner.Scene, animation, animationUi, ToggleScaleFactorProperty);
            currentFocusAction = action;
            action.Completed += ActionFinished;
            action.Cancelled += ActionFinished;
            action.Skipped += ActionFinished;

            action.Run();
        }

        protected override void Unfocus()
        {
            CancelPreviousAnimation();

            var animation = new SingleAnimation(ScaleFactor, 1, 0.3f);
            var action = GameActionFactory.CreateSingleAnimationGameAction(Owner.Scene, animation, animationUi, ToggleScaleFactorProperty);
            currentFocusAction = action;
            action.Completed += ActionFinished;
            action.Cancelled += ActionFinished;
            action.Skipped += ActionFinished;

            action.Run();
        }

        private void UpdateToggle(ToggleStatus status)
		{
		    billboard.TexturePath = status == ToggleStatus.On ? originalTexturePath : OffStatusTexture;

			currentStatus = status;
		}

		private void OnEntityTapped(object sender, EventArgs e)
		{
			var eventToTreat = ToggleRequest;
            // The proposed state is the opposite of currentStatus, so On proposes Off;
            // currentStatus changes only when UpdateToggle runs.
            var toggleStatus = currentStatus == ToggleStatus.On ? ToggleStatus.Off : ToggleStatus.On;

			if (eventToTreat != null)
				eventToTreat(this, toggleStatus);
			else
				ToggleTo(toggleStatus);
		}
	}
}
