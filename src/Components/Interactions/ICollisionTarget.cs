/*
 * Contract for objects that supply candidate entities for collision tests and are told when a
 * collision starts, is cancelled or is confirmed, or that none was found.
 */
using System;
using WaveEngine.Framework;

namespace RalriBex.Vr.Components.Interactions
{
    public interface ICollisionTarget
    {
        event EventHandler CandidatesReady;

        Entity[] CollisionCandidates { get; }

        void CollisionStarted(Entity[] collidingEntities);

        void CollisionCancelled(Entity[] collidingEntities);

        void CollisionConfirmed(Entity[] collidingEntities);

        void NoCollisionDetected();
    }
}
