/*
 * A billboard button in 3D space that grows while a collision is in progress and raises events on
 * focus changes and taps. Initialize finds or adds the transform, animation, billboard, renderer
 * and alpha components, plus a camera-facing rotation and a tap collision behavior when a camera
 * path is set. InitializeChildren adds a cube child with a sphere collider. The collision
 * callbacks run Focus and Unfocus, which animate ScaleFactor through its dependency property, and
 * each change rescales the transform from the scale captured at initialization.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using RalriBex.Vr.Components.Common;
using RalriBex.Vr.Components.Interactions;
using RalriBex.Vr.Extensions;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Components.GameActions;
using WaveEngine.Components.Shared.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Components.UI.Buttons
{
    [DataContract]
    public class Button3dComponent : EditorIndependentComponent, ICollisionTarget
    {
        protected AnimationUI animationUi;
        protected Billboard billboard;
        protected BillboardRenderer billboardRenderer;
        protected TapOnScreenCameraCollisionBehavior collisionBehavior;
        /// <summary>
        /// The running scale animation, kept so that a new focus or unfocus can cancel it first; it
        /// is cleared when the animation ends.
        /// </summary>
        protected IGameAction currentFocusAction;
        private float scaleFactor;
        private Vector3 originalScale;

        [RequiredComponent] protected Transform3D transform3d;

        public event EventHandler Tapped;
        public event EventHandler CandidatesReady;
        public event EventHandler FocusChanged;

        [DataMember]
        [RenderPropertyAsEntity]
        public string CameraEntityPath { get; set; }

        /// <summary>
        /// Only the first child counts as a collision target, such as the collider created in
        /// InitializeChildren; with no children the array is empty.
        /// </summary>
        public Entity[] CollisionCandidates
        {
            get
            {
                if (!Owner.ChildEntities.Any())
                {
                    return new Entity[0];
                }
                return new[] {Owner.ChildEntities.ElementAt(0)};
            }
        }

        [DontRenderProperty]
        public float ScaleFactor
        {
            get { return scaleFactor; }
            // Setting the value rescales the transform immediately, so animations driving this
            // property resize the button as they run.
            set
            {
                scaleFactor = value;
                ScaleFactorUpdated();
            }
        }

        [DontRenderProperty]
        public bool Focused { get; private set; }

        /// <summary>
        /// Animations target this property, and its change callback copies the new value into
        /// ScaleFactor.
        /// </summary>
        public static DependencyProperty ScaleFactorProperty =
            DependencyProperty.Register("ScaleFactor", typeof (float), typeof (Button3dComponent),
                new PropertyMetadata(ScaleFactorChanged));

        public Button3dComponent() : this("Button3dComponent")
        {
        }

        public Button3dComponent(string name) : base(name)
        {
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();
            scaleFactor = 1f;
            Focused = false;
        }

        private static void ScaleFactorChanged(object sender, ref DependencyPropertyChangedEventArgs e)
        {
            var thisControl = sender as Button3dComponent;

            if (thisControl != null)
            {
                thisControl.ScaleFactor = (float) e.NewValue;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The authored scale is captured before any scaling, so later factors multiply the
            // original size instead of compounding.
            originalScale = transform3d.LocalScale;

            transform3d = Owner.FindOrCreateComponent(new Transform3D());
            animationUi = Owner.FindOrCreateComponent(new AnimationUI());
            billboard = Owner.FindOrCreateComponent(new Billboard());

            // The rotation behavior that turns the billboard toward the camera is only added when
            // a camera path is set.
            if (!string.IsNullOrEmpty(CameraEntityPath))
            {
                Owner.FindOrCreateComponent(new BillboardRotationBehavior()
                {
                    AttachedTransformEntityPath = CameraEntityPath
                });
            }

            // Culling is off and the alpha layer is used, so the button is never dropped by the
            // frustum test and its transparency is blended.
            billboardRenderer = Owner.FindOrCreateComponent(new BillboardRenderer()
            {
                FrustumCullingEnabled = false,
                LayerType = DefaultLayers.Alpha
            });

            Owner.FindOrCreateComponent(new BillboardAlphaBehavior());

            // Without a camera path, no tap collision behavior is added here.
            if (!string.IsNullOrEmpty(CameraEntityPath))
            {
                collisionBehavior = Owner.FindOrCreateComponent(new TapOnScreenCameraCollisionBehavior()
                {
                    CameraEntityPath = CameraEntityPath
                });
            }
        }

        /// <summary>
        /// Ending a collision shrinks the button back and reports the loss of focus; Focused is
        /// already false before listeners run.
        /// </summary>
        public void CollisionCancelled(Entity[] collidingEntities)
        {
            Unfocus();
            Focused = false;
            FocusChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// A confirmed collision counts as a tap; the focus state is left unchanged.
        /// </summary>
        public void CollisionConfirmed(Entity[] collidingEntities)
        {
            Tapped?.Invoke(this, new EventArgs());
        }

        public void CollisionStarted(Entity[] collidingEntities)
        {
            Focus();
            Focused = true;
            FocusChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Unlike CollisionCancelled, this only animates back to normal size and leaves Focused and
        /// FocusChanged untouched.
        /// </summary>
        public void NoCollisionDetected()
        {
            Unfocus();
        }

        protected override void InitializeChildren()
        {
            // The collider cube is scaled to 0.9, so its hit area is slightly smaller than the
            // owner.
            var child = new Entity($"Collider for {Name}")
                .AddComponent(new Transform3D {LocalScale = new Vector3(0.9f, 0.9f, 0.9f)})
                .AddComponent(Model.CreateCube())
                .AddComponent(new SphereCollider3D());

            Owner.AddChild(child);

            CandidatesReady?.Invoke(this, new EventArgs());
        }

        protected virtual void Focus()
        {
            CancelPreviousAnimation();

            // Animates from the current factor rather than from 1 up to 1.4 over 0.3, so a focus
            // arriving mid-shrink continues smoothly; with an original scale of (2,2,2), the end
            // scale is (2.8,2.8,2.8).
            var animation = new SingleAnimation(ScaleFactor, 1.4f, 0.3f);
            var action = GameActionFactory.CreateSingleAnimationGameAction(Owner.Scene, animation, animationUi,
                ScaleFactorProperty);
            currentFocusAction = action;
            // All three ending paths unhook the handlers and clear currentFocusAction, so a
            // finished action is never cancelled later.
            action.Completed += ActionFinished;
            action.Cancelled += ActionFinished;
            action.Skipped += ActionFinished;

            action.Run();
        }

        protected virtual void Unfocus()
        {
            CancelPreviousAnimation();

            var animation = new SingleAnimation(ScaleFactor, 1, 0.3f);
            var action = GameActionFactory.CreateSingleAnimationGameAction(Owner.Scene, animation, animationUi,
                ScaleFactorProperty);
            currentFocusAction = action;
            action.Completed += ActionFinished;
            action.Cancelled += ActionFinished;
            action.Skipped += ActionFinished;

            action.Run();
        }

        private void ScaleFactorUpdated()
        {
            if (transform3d != null)
            {
                // Before the transform is available, the factor is only stored.
                transform3d.LocalScale = originalScale*scaleFactor;
            }
        }

        protected void ActionFinished(IGameAction gameAction)
        {
            gameAction.Completed -= ActionFinished;
            gameAction.Cancelled -= ActionFinished;
            gameAction.Skipped -= ActionFinished;

            currentFocusAction = null;
        }

        protected void CancelPreviousAnimation()
        {
            if (currentFocusAction != null)
            {
                currentFocusAction.SafeCancel();
                currentFocusAction = null;
            }
        }
    }
}
