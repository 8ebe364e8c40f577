// Stand-in for Wave Engine 2.x (not served by any registry): the component through which game
// actions set dependency properties on the components of its entity, and the float animation they
// run with its easing.
using System;
using System.Linq;

namespace WaveEngine.Framework.Animation
{
    public class AnimationUI : Component
    {
        /// <summary>
        /// Hands the value to the property's callback, with the entity's component of the
        /// property's owner type (a subclass counts) as sender.
        /// </summary>
        internal void SetValue(DependencyProperty property, object value)
        {
            var owner = this.Owner.Components.FirstOrDefault(c => property.OwnerType.IsInstanceOfType(c));
            if (owner != null && property.Metadata?.PropertyChangedCallback != null)
            {
                var args = new DependencyPropertyChangedEventArgs(value);
                property.Metadata.PropertyChangedCallback(owner, ref args);
            }
        }
    }

    public enum EasingFunctions
    {
        None,
        Linear,
        CubicEaseOut,
    }

    public class SingleAnimation
    {
        public SingleAnimation(float from, float to, float durationSeconds, EasingFunctions easingFunction = EasingFunctions.None)
        {
            this.From = from;
            this.To = to;
            this.Duration = TimeSpan.FromSeconds(durationSeconds);
            this.EasingFunction = easingFunction;
        }

        internal float From { get; }

        internal float To { get; }

        internal TimeSpan Duration { get; }

        internal EasingFunctions EasingFunction { get; }

        /// <summary>
        /// The value at a progress from 0 (start) to 1 (end).
        /// </summary>
        internal float GetValue(float progress)
        {
            if (this.EasingFunction == EasingFunctions.CubicEaseOut)
            {
                progress = 1f - ((1f - progress) * (1f - progress) * (1f - progress));
            }

            return this.From + ((this.To - this.From) * progress);
        }
    }
}
