using WaveEngine.Framework;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Framework.Graphics;
using System;
using System.Runtime.Serialization;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Math;

namespace RalriBex.Vr.Components.Common
{
    /// <summary>
    /// Turns a 2D billboard from a 3D transform's rotation, weighted per axis. The default UnitZ
    /// uses only the Z angle.
    /// </summary>
    [DataContract]
    public class BillboardRotationBehavior : Behavior
    {
        /// <summary>
        /// Gets or sets the rotation weight to be applied
        /// </summary>
        [DataMember]
        public Vector3 RotationWeight { get; set; }

        /// <summary>
        /// Gets or sets an entity path of the 3d transform that will be used to rotate the billboard
        /// </summary>
        [DataMember]
        [RenderPropertyAsEntity]
        public string AttachedTransformEntityPath { get; set; }

        private Transform3D attachedTransform;
        private Vector3 resultRotation;

        [RequiredComponent]
        protected Billboard billboard;

        public BillboardRotationBehavior()
            : base("BillboardRotationBehavior")
        {
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();

            this.RotationWeight = Vector3.UnitZ;
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.attachedTransform = this.EntityManager.Find(this.AttachedTransformEntityPath).FindComponent<Transform3D>(false);
        }

        protected override void Update(TimeSpan gameTime)
        {
            // The weight scales each axis angle and the results are summed. Rotation (0.2, 0.4,
            // 0.6) with weight (0, 1, 1) gives 1.0, and (0, 0.5, 0) gives half the Y angle.
            this.resultRotation = this.attachedTransform.Rotation * this.RotationWeight;
            this.billboard.Rotation = resultRotation.X + resultRotation.Y + resultRotation.Z;
        }
    }
}
