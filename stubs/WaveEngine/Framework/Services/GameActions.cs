// Stand-in for Wave Engine 2.x (not served by any registry): game actions, which run over frames
// (see WaveEngine.Components.GameActions for the ones there are).
using System;

namespace WaveEngine.Framework.Services
{
    public enum TaskState
    {
        Ready,
        Waiting,
        Running,
        Finished,
        Cancelled,
    }

    public interface IGameAction
    {
        event Action<IGameAction> Completed;

        event Action<IGameAction> Cancelled;

        event Action<IGameAction> Skipped;

        TaskState State { get; }

        void Run();

        void Cancel();

        /// <summary>
        /// An action that runs this one, then the given one.
        /// </summary>
        IGameAction ContinueWith(IGameAction action);

        /// <summary>
        /// An action that runs this one, then the one the factory creates when this one ends.
        /// </summary>
        IGameAction ContinueWith(Func<IGameAction> actionFactory);

        IGameAction ContinueWithAction(Action action);
    }
}
