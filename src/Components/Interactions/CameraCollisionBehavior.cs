/*
 * Casts a ray from a camera each update and tracks, for each candidate entity of an
 * ICollisionTarget on the same entity, how long the ray has hit it. It reports started, confirmed
 * and cancelled hits back to that target. Initialize resolves the camera and subscribes to the
 * target's CandidatesReady event, which rebuilds the per-candidate CollisionData table. Each
 * update rebuilds the ray, tests the candidates' colliders and advances the table: idle entries
 * (zero time) start, active ones gain time until ShouldMarkCollissionAsConfirmed holds, and
 * entries whose hit is lost are reset.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Common.Math;
using RalriBex.Vr.Extensions;
using WaveEngine.Common.Attributes;
using WaveEngine.Components.VR;

namespace RalriBex.Vr.Components.Interactions
{
    [DataContract]
    public class CameraCollisionBehavior : Behavior
    {
        [DataMember]
        public float CollisionConfirmationTimeOut
        {
            get { return this.collisionConfirmationTimeOut; }
            // The setter keeps the TimeSpan in step with the value in seconds; the default of 2
            // gives a confirmation after 2 seconds of continuous hits.
            set
            {
                this.collisionConfirmationTimeOut = value;
                this.collisionConfirmationTime = TimeSpan.FromSeconds(value);
            }
        }

        [DataMember]
        [RenderPropertyAsEntity]
        public string CameraEntityPath { get; set; }

        protected Camera3D camera3d;
        protected VRCameraRig cameraRig;

        protected Ray collisionRay;

        protected ICollisionTarget collisionTarget;

        private float collisionConfirmationTimeOut;
        private TimeSpan collisionConfirmationTime;
        /// <summary>
        /// One entry per candidate, keyed by entity. Entries exist only after
        /// InitializeDetectionStatus runs, from CandidatesReady or after an update with no hits,
        /// and hits on entities without an entry are never tracked.
        /// </summary>
        private Dictionary<Entity, CollisionData> detectionStatus;
        private bool isReady;
        /// <summary>
        /// This flag is true when the previous processed update had at least one hit, and it lets
        /// NoCollisionDetected fire only on the change from some hits to none.
        /// </summary>
        private bool collisionDetectedOnLast;

        public CameraCollisionBehavior()
            : this("CameraCollisionBehavior")
        {
        }

        public CameraCollisionBehavior(string name)
            : base(name)
        {
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();
            this.detectionStatus = new Dictionary<Entity, CollisionData>();
            this.CollisionConfirmationTimeOut = 2f;
            this.collisionDetectedOnLast = false;
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.collisionRay = new Ray();

            Entity cameraEntity = this.Owner.Scene.EntityManager.Find(this.CameraEntityPath);
            if (cameraEntity != null)
            {
                this.camera3d = cameraEntity.FindComponent<Camera3D>();

                // The rig is looked up only when no Camera3D is present, so UpdateRay's preference
                // for the rig matters only in that case.
                if (this.camera3d == null)
                {
                    this.cameraRig = cameraEntity.FindComponent<VRCameraRig>();
                }

                this.UpdateCollisionTarget();
            }
        }

        protected override void Update(TimeSpan gameTime)
        {
            if (this.collisionTarget == null)
            {
                return;
            }
            // The first update after a target is set is skipped; UpdateCollisionTarget clears
            // isReady.
            if (!this.isReady)
            {
                this.isReady = true;
                return;
            }

            this.UpdateRay();

            Entity[] collisions = this.GetCollidingEntities();
            if (collisions.Any())
            {
                this.ManageAnyCollisionDetected(collisions, gameTime);
                this.collisionDetectedOnLast = true;
            }
            else
            {
                this.ManageZeroCollisionsDetected();
                this.collisionDetectedOnLast = false;
            }
        }

        private void ManageZeroCollisionsDetected()
        {
            // Every entry that was still active when the hits stopped is reported as cancelled in
            // one batch.
            Entity[] entities = this.detectionStatus.Values
                .Where(v => v.DetectionTime != TimeSpan.Zero)
                .Select(v => v.CollidingEntity)
                .ToArray();
            if (entities.Any())
            {
                this.collisionTarget.CollisionCancelled(entities);
            }
            if (this.collisionDetectedOnLast)
            {
                this.collisionTarget.NoCollisionDetected();
            }
            // Rebuilding the table resets every entry to idle and picks up the target's current
            // candidate list.
            this.InitializeDetectionStatus();
        }

        private void ManageAnyCollisionDetected(Entity[] collisions, TimeSpan gameTime)
        {
            // The actives are captured before any step changes the table, so an entry started in
            // this update is not also counted as continued.
            var actives = this.detectionStatus.Values.Where(v => v.DetectionTime > TimeSpan.Zero).ToArray();
            this.ManageCancelledCollisions(collisions, actives);
            this.ManageContinuedCollisions(collisions, actives, gameTime);
            // Started entries are handled last, so their first frame of time is added once, by
            // this step only, and an entry cancelled in this update, which is absent from
            // collisions, is not restarted.
            this.ManageStartedCollisions(collisions, gameTime);
        }

        private void ManageCancelledCollisions(Entity[] collisions, CollisionData[] actives)
        {
            var cancelledCollisions = actives
                .Where(c => !collisions.Contains(c.CollidingEntity))
                .ToArray();
            foreach (var data in cancelledCollisions)
            {
                // Resetting to zero time returns the entry to idle, so a later hit raises
                // CollisionStarted again.
                data.IsConfirmed = false;
                data.DetectionTime = TimeSpan.Zero;
            }
            var entities = cancelledCollisions.Select(c => c.CollidingEntity).ToArray();
            if (entities.Any())
            {
                this.collisionTarget.CollisionCancelled(entities);
            }
        }

        private void ManageContinuedCollisions(Entity[] collisions, CollisionData[] actives, TimeSpan gameTime)
        {
            var continuedCollisions = actives
                .Where(c => collisions.Contains(c.CollidingEntity) && !c.IsConfirmed)
                .ToArray();
            foreach (var data in continuedCollisions)
            {
                data.DetectionTime += gameTime;
                data.IsConfirmed = this.ShouldMarkCollissionAsConfirmed(data);
            }
            var entities = continuedCollisions.Where(c => c.IsConfirmed).Select(c => c.CollidingEntity).ToArray();
            if (entities.Any())
            {
                this.collisionTarget.CollisionConfirmed(entities);
            }
        }

        /// <summary>
        /// By default, a hit is confirmed once it has lasted the timeout. For example, at about
        /// 16.7 ms per update with a 2 s timeout, that takes roughly 120 updates.
        /// </summary>
        protected virtual bool ShouldMarkCollissionAsConfirmed(CollisionData collisionData)
        {
            return collisionData.DetectionTime >= this.collisionConfirmationTime;
        }

        private void ManageStartedCollisions(Entity[] collisions, TimeSpan gameTime)
        {
            var startedCollisions = this.detectionStatus.Values.Where(v => v.DetectionTime == TimeSpan.Zero)
                .ToArray()
                .Where(c => collisions.Contains(c.CollidingEntity))
                .ToArray();
            foreach (var data in startedCollisions)
            {
                // A nonzero time marks the entry as active; if gameTime is zero, the entry stays
                // idle and starts again on the next update.
                data.DetectionTime += gameTime;
                data.IsConfirmed = false;
            }
            var entities = startedCollisions.Select(c => c.CollidingEntity).ToArray();
            if (entities.Any())
            {
                this.collisionTarget.CollisionStarted(entities);
            }
        }

        private void UpdateCollisionTarget()
        {
            // The behavior is inactive while handlers are swapped. The old handler is removed
            // before the new one is added, so repeated calls never leave the event subscribed
            // twice.
            this.IsActive = false;
            if (this.collisionTarget != null)
            {
                this.collisionTarget.CandidatesReady -= this.OnCollisionCandidatesReady;
            }

            this.collisionTarget = this.Owner.FindComponentAssignableFrom<ICollisionTarget>();
            if (this.collisionTarget != null)
            {
                this.collisionTarget.CandidatesReady += this.OnCollisionCandidatesReady;
            }
            this.isReady = false;
            this.IsActive = true;
        }

        private void OnCollisionCandidatesReady(object sender, EventArgs e)
        {
            this.InitializeDetectionStatus();
        }

        private void InitializeDetectionStatus()
        {
            this.detectionStatus.Clear();
            if (this.collisionTarget != null)
            {
                this.collisionTarget.CollisionCandidates.ToList().ForEach(candidate =>
                {
                    var data = new CollisionData
                    {
                        CollidingEntity = candidate,
                        IsConfirmed = false,
                        DetectionTime = TimeSpan.Zero
                    };
                    // Dictionary.Add throws if the candidate list holds the same entity twice.
                    this.detectionStatus.Add(candidate, data);
                });
            }
        }

        protected virtual void UpdateRay()
        {
            if (this.cameraRig != null)
            {
                // The rig's center eye anchor gives the ray's origin and forward direction;
                // otherwise, the Camera3D transform is used.
                this.collisionRay.Direction = this.cameraRig.CenterEyeAnchorTransform.WorldTransform.Forward;
                this.collisionRay.Position = this.cameraRig.CenterEyeAnchorTransform.Position;
            }
            else if (this.camera3d != null)
            {
                this.collisionRay.Direction = this.camera3d.Transform.WorldTransform.Forward;
                this.collisionRay.Position = this.camera3d.Transform.Position;
            }
        }

        private Entity[] GetCollidingEntities()
        {
            if (this.collisionTarget == null)
            {
                return null;
            }

            var collidingEntities = new List<Entity>();
            var candidateEntities = this.collisionTarget.CollisionCandidates;
            foreach (var candidateEntity in candidateEntities)
            {
                // Inactive or invisible candidates never count as hits.
                if (candidateEntity.IsActive && candidateEntity.IsVisible)
                {
                    var collider = candidateEntity.FindComponentAssignableFrom<Collider3D>();
                    // Only box and sphere colliders are tested; a candidate with any other
                    // collider, or none, is never hit.
                    if (collider is BoxCollider3D)
                    {
                        var boundingBox = (collider as BoxCollider3D).BoundingBox;
                        float? intersectionDistance = boundingBox.Intersects(ref this.collisionRay);
                        // A hit counts only at a distance greater than 0.001 along the ray.
                        if (intersectionDistance != null && intersectionDistance > 0.001f)
                        {
                            collidingEntities.Add(candidateEntity);
                        }
                    }
                    else if (collider is SphereCollider3D)
                    {
                        var sphere = (collider as SphereCollider3D);
                        float? intersectionDistance = sphere.Intersects(ref this.collisionRay);
                        if (intersectionDistance != null && intersectionDistance > 0.001f)
                        {
                            collidingEntities.Add(candidateEntity);
                        }
                    }
                }
            }
            return collidingEntities.ToArray();
        }

        protected class CollisionData
        {
            public Entity CollidingEntity { get; set; }
            public TimeSpan DetectionTime { get; set; }
            public bool IsConfirmed { get; set; }
        }
    }
}
