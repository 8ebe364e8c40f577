/*
 * Attaches an arbitrary object to an entity; Data is hidden from the editor and, having no
 * DataMember, is left out of the data contract.
 */
using WaveEngine.Framework;
using WaveEngine.Common.Attributes;
using System.Runtime.Serialization;

namespace RalriBex.Vr.Components.Common
{
    [DataContract]
    public class AttachedDataComponent : Component
    {
        [DontRenderProperty]
        public object Data { get; set; }

        public AttachedDataComponent()
            : base("AttachedDataComponent")
        {
        }
    }
}
