/*
 * Declares a scene that exposes a CancellationToken for other code to observe.
 */
using System.Threading;

namespace RalriBex.Vr.Scenes
{
    public interface ICancellableScene
    {
        CancellationToken CancellationToken { get; }
    }
}
