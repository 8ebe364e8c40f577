/*
 * Fades a page's entities in and out as a page transition. EnterPageAction and ExitPageAction
 * build game actions that animate the DepthOpacity dependency property through the required
 * AnimationUI. The change callback copies each animated value into DepthOpacity, and Update pushes
 * that value to the owner through SetOpacity with inDepth set. The actions are returned without
 * being run, so the caller decides when they start.
 */
using System;
using System.Runtime.Serialization;
using RalriBex.Vr.Extensions;
using WaveEngine.Common.Math;
using WaveEngine.Components.GameActions;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Components.UI.Lists
{
    public class FadePageTransition : Behavior, IPageTransition
    {
        /// <summary>
        /// Registered statically so AnimationUI can drive it; the callback below carries each
        /// animated value into the instance.
        /// </summary>
        public static DependencyProperty DepthOpacityProperty = DependencyProperty.Register(
            "DepthOpacity", typeof(float), typeof(FadePageTransition), new PropertyMetadata(DepthOpacityPropertyChanged));

        [RequiredComponent]
        protected AnimationUI animationUI = null;

        protected float DepthOpacity { get; set; }

        /// <summary>
        /// Explicit implementation that forwards to the behavior's own IsActive.
        /// </summary>
        bool IPageTransition.IsActive
        {
            get
            {
                return this.IsActive;
            }

            set
            {
                this.IsActive = value;
            }
        }

        [DataMember]
        public float AnimationLength { get; set; }

        protected override void DefaultValues()
        {
            base.DefaultValues();

            this.DepthOpacity = 1.0f;
            this.AnimationLength = 2f;
        }

        public IGameAction EnterPageAction()
        {
            // Starts from whatever opacity is current when the action is built, so a fade that was
            // cut short continues from there; it ends at 0.
            var animationScale = new SingleAnimation(this.DepthOpacity, 0.0f, this.AnimationLength, EasingFunctions.Linear);

            return GameActionFactory.CreateSingleAnimationGameAction(this.Owner.Scene, animationScale, this.animationUI, DepthOpacityProperty);
        }

        public IGameAction ExitPageAction()
        {
            var animationScale = new SingleAnimation(this.DepthOpacity, 1.0f, this.AnimationLength, EasingFunctions.Linear);

            return GameActionFactory.CreateSingleAnimationGameAction(this.Owner.Scene, animationScale, this.animationUI, DepthOpacityProperty);
        }

        private static void DepthOpacityPropertyChanged(object sender, ref DependencyPropertyChangedEventArgs e)
        {
            var transition = sender as FadePageTransition;
            if (transition != null)
            {
                transition.DepthOpacity = (float)e.NewValue;
            }
        }

        protected override void Update(TimeSpan gameTime)
        {
            this.Owner.SetOpacity(this.DepthOpacity, inDepth: true);
        }
    }
}
