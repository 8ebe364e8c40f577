// Stand-in for Wave Engine 2.x (not served by any registry): an entity's place in 2D. The scale
// axes are dependency properties, so animations can drive them.
using System.Runtime.Serialization;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Animation;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Keeps a 2D position and a scale starting at (1, 1); the X and Y scale properties let
    /// AnimationUI.SetValue route a float through the static callbacks into LocalScale.
    /// </summary>
    [DataContract]
    public class Transform2D : Component
    {
        public static readonly DependencyProperty LocalXScaleProperty = DependencyProperty.Register(
            "LocalXScale", typeof(float), typeof(Transform2D), new PropertyMetadata(OnLocalXScaleChanged));

        public static readonly DependencyProperty LocalYScaleProperty = DependencyProperty.Register(
            "LocalYScale", typeof(float), typeof(Transform2D), new PropertyMetadata(OnLocalYScaleChanged));

        [DataMember]
        public Vector2 LocalPosition { get; set; }

        [DataMember]
        public Vector2 LocalScale { get; set; }

        public float LocalXScale
        {
            get { return this.LocalScale.X; }
            set { this.LocalScale = new Vector2(value, this.LocalScale.Y); }
        }

        public float LocalYScale
        {
            get { return this.LocalScale.Y; }
            set { this.LocalScale = new Vector2(this.LocalScale.X, value); }
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();
            this.LocalScale = new Vector2(1f, 1f);
        }

        private static void OnLocalXScaleChanged(object sender, ref DependencyPropertyChangedEventArgs e)
        {
            ((Transform2D)sender).LocalXScale = (float)e.NewValue;
        }

        private static void OnLocalYScaleChanged(object sender, ref DependencyPropertyChangedEventArgs e)
        {
            ((Transform2D)sender).LocalYScale = (float)e.NewValue;
        }
    }
}
