// Stand-in for Wave Engine 2.x (not served by any registry): creating game actions: an animation of
// a dependency property, and parallel actions.
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.GameActions
{
    public static class GameActionFactory
    {
        /// <summary>
        /// Once run, the animation sets the property through the AnimationUI every frame until its
        /// duration has passed.
        /// </summary>
        public static IGameAction CreateSingleAnimationGameAction(Scene scene, SingleAnimation animation, AnimationUI animationUI, DependencyProperty property)
        {
            return new SingleAnimationGameAction(scene, animation, animationUI, property);
        }
    }

    public static class SceneGameActionExtensions
    {
        public static IGameAction CreateSingleAnimationGameAction(this Scene scene, SingleAnimation animation, AnimationUI animationUI, DependencyProperty property)
        {
            return GameActionFactory.CreateSingleAnimationGameAction(scene, animation, animationUI, property);
        }

        public static ParallelGameActions CreateParallelGameActions(this Scene scene, params IGameAction[] actions)
        {
            return new ParallelGameActions(scene, actions);
        }
    }

    public class ParallelGameActions
    {
        private readonly Scene scene;
        private readonly IGameAction[] actions;

        internal ParallelGameActions(Scene scene, IGameAction[] actions)
        {
            this.scene = scene;
            this.actions = actions;
        }

        /// <summary>
        /// One action that runs them all together and ends when all have ended.
        /// </summary>
        public IGameAction WaitAll()
        {
            return new WaitAllGameAction(this.scene, this.actions);
        }
    }
}
