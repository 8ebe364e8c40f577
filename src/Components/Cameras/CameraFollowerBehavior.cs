/*
 * Keeps the owner entity floating at a fixed horizontal distance in front of a camera, turned to
 * the camera's heading. Each update first tries to resolve the camera, then repositions the owner.
 * CameraLookUp searches the scene by CameraEntityPath until it finds a Camera3D, or a
 * VRCameraRig's attached camera, and caches that camera's Transform3D. From then on, JustFollowIt
 * copies the camera position into the owner's Transform3D and pushes it out along the camera's
 * forward direction.
 */
using System;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Common.Math;
using System.Runtime.Serialization;
using WaveEngine.Common.Attributes;
using WaveEngine.Components.VR;
using RalriBex.Vr.Extensions;

namespace RalriBex.Vr.Components.Cameras
{
    [DataContract]
    public class CameraFollowerBehavior : Behavior
    {
        [DataMember]
        public bool Follow { get; set; }

        [DataMember]
        [RenderPropertyAsEntity]
        public string CameraEntityPath { get; set; }

        [DataMember]
        public float Distance { get; set; }

        public Transform3D CameraTransform { get; private set; }

        private Transform3D followerTransform;

        public CameraFollowerBehavior()
            : base("CameraFollowerBehavior")
        {
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();
            this.Follow = true;
            this.Distance = 1f;
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.followerTransform = this.Owner.FindComponent<Transform3D>();
        }

        protected override void Update(TimeSpan gameTime)
        {
            this.CameraLookUp();

            // Following waits until a camera has been found, so a path that resolves later starts
            // being followed from that update on.
            if (!this.Follow || this.CameraTransform == null)
            {
                return;
            }

            this.JustFollowIt();
        }

        private void JustFollowIt()
        {
            this.followerTransform.Position = this.CameraTransform.Position;
            // Multiplying by (1, 0, 1) zeroes the vertical part of the forward vector, so looking
            // up or down does not lift or sink the follower. Normalizing keeps the offset equal to
            // Distance; with Distance 1 and a forward of (0.6, 0.8, 0), the offset is (1, 0, 0).
            Vector3 fordward = this.CameraTransform.WorldTransform.Forward * new Vector3(1, 0, 1);
            fordward.Normalize();
            this.followerTransform.Position += fordward * this.Distance;
            // Only the Y (yaw) component of the camera's rotation is kept, so the follower turns
            // with the camera but does not tilt or roll.
            this.followerTransform.Rotation = this.CameraTransform.Rotation * new Vector3(0, 1, 0);
        }

        private void CameraLookUp()
        {
            if (this.CameraTransform != null)
            {
                return;
            }

            Entity cameraEntity = this.Owner.Scene.EntityManager.Find(this.CameraEntityPath);
            if (cameraEntity == null)
            {
                return;
            }

            Camera3D camera3D;
            VRCameraRig cameraRig;
            // A Camera3D on the entity wins; the rig's AttachedCamera is used only when no
            // Camera3D is present.
            if (!cameraEntity.TryGetComponent(out camera3D) && cameraEntity.TryGetComponent(out cameraRig))
            {
                camera3D = cameraRig.AttachedCamera;
            }

            if (camera3D != null)
            {
                this.CameraTransform = camera3D.Transform;
            }
        }
    }
}
