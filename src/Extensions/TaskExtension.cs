using System.Threading.Tasks;

namespace RalriBex.Vr.Extensions
{
    public static class TaskExtension
    {
        // Beware only use one async method per task
        public static async void FireAndForget(this Task task)
        {
            // Exceptions from the task surface inside async void and never reach the caller.
            await task.ConfigureAwait(false);
        }
    }
}
