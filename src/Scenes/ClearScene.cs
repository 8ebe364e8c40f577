/*
 * Defines a scene whose CreateScene adds nothing, so the scene stays empty.
 */
using WaveEngine.Framework;

namespace RalriBex.Vr.Scenes
{
    public class ClearScene : Scene
    {
        #region Overrided methods

        protected override void CreateScene()
        {
        }

        #endregion
    }
}
