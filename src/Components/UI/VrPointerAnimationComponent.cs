/*
 * Pulses a VR pointer by scaling it relative to the scale it had at initialization. A ScaleFactor
 * dependency property is animated through the required AnimationUI, and its change callback
 * multiplies the saved scale by each new value. StartAnimation grows the factor toward ScaleTo,
 * and CancelAnimation shrinks it back to 1 over 0.3. Each call replaces the stored action and
 * starts from the current factor, so switching partway carries on without a jump.
 */
using System.Runtime.Serialization;
using RalriBex.Vr.Extensions;
using WaveEngine.Common.Math;
using WaveEngine.Components.GameActions;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Components.UI
{
    [DataContract]
    public class VrPointerAnimationComponent : Component
    {
        [RequiredComponent]
        protected Transform3D transform3d = null;

        [RequiredComponent]
        protected AnimationUI animationUI = null;
        /// <summary>
        /// Captured in Initialize; every animated scale is a multiple of it, so edits made to
        /// LocalScale elsewhere are overwritten on the next animation step.
        /// </summary>
        private Vector3 originalScale;

        public static DependencyProperty ScaleFactorProperty = DependencyProperty.Register(
            "ScaleFactor", typeof(float), typeof(VrPointerAnimationComponent), new PropertyMetadata(ScaleFactorChanged));

        [DataMember]
        public float ScaleTo { get; set; }

        [DataMember]
        public float AnimationLength { get; set; }

        protected float ScaleFactor { get; set; }

        private static void ScaleFactorChanged(object sender, ref DependencyPropertyChangedEventArgs e)
        {
            var component = sender as VrPointerAnimationComponent;
            if (component != null)
            {
                component.ScaleFactor = (float)e.NewValue;
                // With an original scale of (1, 1, 1) and ScaleTo 1.2, the last step sets
                // LocalScale to (1.2, 1.2, 1.2).
                component.transform3d.LocalScale = component.originalScale * (float)e.NewValue;
            }
        }

        public VrPointerAnimationComponent() : base("VrPointerAnimationComponent")
        {
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();

            this.AnimationLength = 1.0f;
            // Starting at 1 makes the first animation begin from the original scale.
            this.ScaleFactor = 1.0f;
            this.ScaleTo = 1.2f;
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.originalScale = this.transform3d.LocalScale;
        }

        public void StartAnimation()
        {
            // Stops the previous action first, so two animations never run at once.
            this.animationAction.SafeCancel();

            var animationScale = new SingleAnimation(this.ScaleFactor, this.ScaleTo, this.AnimationLength, EasingFunctions.CubicEaseOut);
            this.animationAction = GameActionFactory.CreateSingleAnimationGameAction(this.Owner.Scene, animationScale, this.animationUI, ScaleFactorProperty);
            this.animationAction.Run();
        }

        /// <summary>
        /// Holds the last started action so the next Start or Cancel can stop it; null before
        /// either method first runs.
        /// </summary>
        private IGameAction animationAction;

        public void CancelAnimation()
        {
            if (this.animationAction != null)
            {
                this.animationAction.SafeCancel();
                this.animationAction = null;
            }

            // Returns to the original size over 0.3 regardless of AnimationLength.
            var animationScale = new SingleAnimation(this.ScaleFactor, 1.0f, 0.3f, EasingFunctions.CubicEaseOut);
            this.animationAction = GameActionFactory.CreateSingleAnimationGameAction(this.Owner.Scene, animationScale, this.animationUI, ScaleFactorProperty);
            this.animationAction.Run();
        }
    }
}
