/*
 * Turns an entity into a tappable 2D sprite button. On initialization it reuses or adds the
 * animation, transform, sprite, renderer, alpha, circle collider and touch components on the
 * owner, then listens for touch presses. A press plays a short pulse on the local X and Y scale,
 * first growing and then shrinking back. Tapped is raised only after the pulse has returned to the
 * starting scale. A flag shared by the press handler and the end of the animation chain ignores
 * presses that arrive while a pulse is still running.
 */
namespace RalriBex.Vr.Components.UI.Buttons
{
    using System.Runtime.Serialization;
    using RalriBex.Vr.Extensions;
    using WaveEngine.Components.GameActions;
    using WaveEngine.Components.Gestures;
    using WaveEngine.Components.Graphics2D;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Animation;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Framework.Physics2D;

    [DataContract]
    public class Button2dComponent : Component
    {
        /// <summary>
        /// These are found on the owner or added to it in Initialize, so they stay null until the
        /// component is initialized; AnimationUI is the component the scale animations run against.
        /// </summary>
        protected AnimationUI animationUi;
        protected Transform2D transform2d;
        protected Sprite sprite;
        protected SpriteRenderer spriteRenderer;
        protected SpriteAlphaBehavior spriteAlphaBehavior;
        protected CircleCollider2D circleCollider2D;
        protected TouchGestures touchGestures;

        /// <summary>
        /// Set when a press starts the pulse and cleared by the last step of the animation chain;
        /// while it is set, further presses are ignored rather than queued.
        /// </summary>
        private bool isAnimating;

        /// <summary>
        /// Raised with the owner entity as sender, not this component, once the pulse has finished.
        /// </summary>
        public event System.EventHandler Tapped;

        public Button2dComponent() : this("Button2dComponent")
        {
        }

        public Button2dComponent(string name) : base(name)
        {
        }

        protected override void Initialize()
        {
            this.animationUi = this.Owner.FindOrCreateComponent<AnimationUI>(new AnimationUI());
            this.transform2d = this.Owner.FindOrCreateComponent<Transform2D>(new Transform2D());
            this.sprite = this.Owner.FindOrCreateComponent<Sprite>(new Sprite());
            this.spriteRenderer = this.Owner.FindOrCreateComponent<SpriteRenderer>(new SpriteRenderer());
            this.spriteAlphaBehavior = this.Owner.FindOrCreateComponent<SpriteAlphaBehavior>(new SpriteAlphaBehavior());
            this.circleCollider2D = this.Owner.FindOrCreateComponent<CircleCollider2D>(new CircleCollider2D());
            // Assigned after the find, so it also replaces whatever radius an existing
            // CircleCollider2D on the owner had.
            this.circleCollider2D.Radius = 0.8f;

            this.touchGestures = this.Owner.FindOrCreateComponent<TouchGestures>(new TouchGestures());
            // Presses, not releases, start the pulse, so Tapped follows the press by the length of
            // both animation phases.
            this.touchGestures.TouchPressed += this.TouchPressed;
        }

        private void TouchPressed(object sender, GestureEventArgs e)
        {
            if (this.isAnimating)
            {
                return;
            }

            this.isAnimating = true;

            // The target scale is taken at press time. For example, a LocalScale of (2, 1) grows
            // to (2.2, 1.1) and then returns to (2, 1), with each phase lasting 0.125.
            var scale = this.transform2d.LocalScale;

            var x1fAnimation = new SingleAnimation(
                this.transform2d.LocalXScale,
                scale.X * 1.1f,
                0.125f,
                EasingFunctions.None);

            var x2fAnimation = new SingleAnimation(
                scale.X * 1.1f,
                this.transform2d.LocalXScale,
                0.125f,
                EasingFunctions.None);

            var y1fAnimation = new SingleAnimation(
                this.transform2d.LocalYScale,
                scale.Y * 1.1f,
                0.125f,
                EasingFunctions.None);

            var y2fAnimation = new SingleAnimation(
                scale.Y * 1.1f,
                this.transform2d.LocalYScale,
                0.125f,
                EasingFunctions.None);

            // X and Y grow together, and WaitAll holds the chain until both finish, so the shrink
            // phase starts from the full 1.1 scale on both axes.
            var initialAnimations =
                this.Owner.Scene.CreateParallelGameActions(
                    this.Owner.Scene.CreateSingleAnimationGameAction(x1fAnimation, this.animationUi, Transform2D.LocalXScaleProperty),
                    this.Owner.Scene.CreateSingleAnimationGameAction(y1fAnimation, this.animationUi, Transform2D.LocalYScaleProperty)).WaitAll();

            var endAnimations =
                this.Owner.Scene.CreateParallelGameActions(
                    this.Owner.Scene.CreateSingleAnimationGameAction(x2fAnimation, this.animationUi, Transform2D.LocalXScaleProperty),
                    this.Owner.Scene.CreateSingleAnimationGameAction(y2fAnimation, this.animationUi, Transform2D.LocalYScaleProperty)).WaitAll();

            // The order is growth, then shrink, then Tapped, then releasing the guard, so handlers
            // see the button back at its original scale and no new pulse can start before Tapped
            // has run.
            var fullAnimationAction =
                initialAnimations.ContinueWith(endAnimations)
                    .ContinueWithAction(() =>
                    {
                        this.Tapped?.Invoke(this.Owner, new System.EventArgs());
                    })
                    .ContinueWithAction(() =>
                    {
                        this.isAnimating = false;
                    });

            fullAnimationAction.Run();
        }
    }
}
