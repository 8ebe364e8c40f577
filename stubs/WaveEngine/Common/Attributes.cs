// Stand-in for Wave Engine 2.x (not served by any registry): editor hints on component members.
// Nothing here has an editor, so they only mark the members.
using System;

namespace WaveEngine.Common.Attributes
{
    public enum AssetType
    {
        Texture,
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DontRenderPropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RenderPropertyAsEntityAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RenderPropertyAsAssetAttribute : Attribute
    {
        public RenderPropertyAsAssetAttribute(AssetType assetType)
        {
            this.AssetType = assetType;
        }

        public AssetType AssetType { get; }
    }
}
