/*
 * Cancels a game action only when it is not null and is Running, Waiting or Ready, and returns
 * whether Cancel was called; any other state is left alone.
 */
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Extensions
{
    public static class GameActionExtensions
    {
        public static bool SafeCancel(this IGameAction action)
        {
            bool result = false;

            if (action != null)
            {
                if (action.State == TaskState.Running ||
                    action.State == TaskState.Waiting ||
                    action.State == TaskState.Ready)
                {
                    action.Cancel();
                    result = true;
                }
            }

            return result;
        }
    }
}
